/// <summary>
/// Game request kind, gift or wish, numbered from 1.
/// </summary>
public enum GPGameRequestType {
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}

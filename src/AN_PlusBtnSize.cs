/// <summary>
/// Size choice for a plus button, with values 0 to 3 in order.
/// </summary>
public enum AN_PlusBtnSize
{
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}

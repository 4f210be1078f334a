/// <summary>
/// Game purchase state. This is a part of GooglePurchaseInfo.
/// </summary>
public enum GooglePurchaseState {
	/// <summary>
	/// PURCHASED is 0, the enum's default value.
	/// </summary>
	PURCHASED,
	CANCELED,
	REFUNDED
}

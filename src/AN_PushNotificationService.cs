/// <summary>
/// Android native common.
/// A simple enums and constants holder for android native code
/// </summary>

public enum AN_PushNotificationService {
	/// <summary>
	/// Members carry the implicit values 0, 1 and 2 in this order.
	/// </summary>
	Google,
	OneSignal,
	Parse
}

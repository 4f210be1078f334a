/// <summary>
/// Settings declares achievement type.
/// </summary>
public enum GPAchievementType {
	/// <summary>
	/// TYPE_STANDARD is 0, the default, and TYPE_INCREMENTAL is 1.
	/// </summary>
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}

/// <summary>
/// Game services declares achievement state.
/// </summary>
public enum GPAchievementState {
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}

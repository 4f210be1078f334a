/// <summary>
/// Defines types of public game's collections.
/// </summary>
public enum GPCollectionType {
	GLOBAL,
	FRIENDS
}

/// <summary>
/// Defines time span for filtering Leader Board entries.
/// </summary>
public enum GPBoardTimeSpan {
	/// <summary>
	/// Explicit values 0 to 2 keep each code fixed if the members are reordered.
	/// </summary>
	TODAY = 0, 
	WEEK = 1, 
	ALL_TIME = 2
}

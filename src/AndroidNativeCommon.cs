/// <summary>
/// Shared Android enums; ScreenPosition lists nine anchors row by row, upper, middle, lower, each
/// left to right.
/// </summary>
public enum ScreenPosition {
	UpperLeft,
	UpperMiddle,
	UpperRight,

	Left,
	Middle,
	Right,

	LowerLeft,
	LowerMiddle,
	LowerRight
}


/// <summary>
/// Soomla event type.
/// </summary>
public enum AN_SoomlaEventType
{
	SOOMLA_EVENT_STARTED = 1,
	SOOMLA_EVENT_FINISHED = 2,
	SOOMLA_EVENT_CNACELED = 3,
	SOOMLA_EVENT_FAILED = 4
}


/// <summary>
/// Activity result codes: OK is -1, canceled is 0, and user codes start at 1.
/// </summary>
public enum AdroidActivityResultCodes
{
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
}


public enum AndroidDialogResult
{
	YES = 0,
	NO = 1, 
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
	CLOSED = 5
}

public enum AndroidCameraImageFormat {
	JPG, PNG
}

/// <summary>
/// Banner sizes start at 1, so 0 matches no member.
/// </summary>
public enum GADBannerSize {
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
}

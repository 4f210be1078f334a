/// <summary>
/// Represents result code from AppState service
/// </summary>
public enum GP_AppStateStatusCodes {
	/** The operation was successful. */
	STATUS_OK,
	/** There was an unknown internal error. */
	STATUS_INTERNAL_ERROR,
	/** Operation could not be completed because app state reconnect is required. */
	STATUS_CLIENT_RECONNECT_REQUIRED,
	/** The network was unavailable, but cached data is returned. */
	STATUS_NETWORK_ERROR_STALE_DATA,
	/** The network was unavailable, and no cached data was returned. */
	STATUS_NETWORK_ERROR_NO_DATA,
	/** The version provided to update was out of date. */
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	/** The update data size was exceeded. */
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	/** The state key specified was not found. */
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	/** The state key limit was exceeded. */
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,
	/** The network was disconnected and the active operation is paused. */
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	/** The networking operation failed. */
	STATUS_NETWORK_ERROR_OPERATION_FAILED,
	/** The API client did not exist when making the request to load or update the app state. */
	STATUS_DEVELOPER_ERROR,
	/// <summary>
	/// DEFERRED = 5 restarts the count, so FAILED is 6 and DEVELOPER_ERROR is 7. Codes 8 to 13 are
	/// not defined.
	/// </summary>
	STATUS_INTERRUPTED = 14,
	/** The operation timed out. */
	STATUS_TIMEOUT = 15
}

/// <summary>
/// RESULT_OK is -1 and CANCELED is 0, as in Android activity results.
/// </summary>
public enum GP_GamesActivityResultCodes  {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	/// <summary>
	/// Codes from 10001 up run consecutively to 10008.
	/// </summary>
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008
}

/// <summary>
/// Defines the session connection states.
/// </summary>
public enum GPConnectionState {
	/// <summary>
	/// STATE_UNCONFIGURED is 0, the enum's default value.
	/// </summary>
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public enum GPLogLevel {
	VERBOSE, 
	INFO, 
	WARNING, 
	ERROR	
}

/// <summary>
/// Message types.
/// </summary>
public enum GP_RTM_MessageType {
	/// <summary>
	/// Explicit values 0 and 1 match the implicit RELIABLE and UNRELIABLE in GP_RTM_PackageType.
	/// </summary>
	Reliable = 0,
	Unreliable = 1
}

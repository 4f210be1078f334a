/// <summary>
/// Delivery kind for real-time packets: reliable or unreliable.
/// </summary>
public enum GP_RTM_PackageType
{
	RELIABLE,
	UNRELIABLE
}

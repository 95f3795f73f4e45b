namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Result of a save on Remote Desktop Manager Online.
	/// </summary>
	public enum RDMOSaveResult
	{
		Error = 0,
		Success = 1,
		AccessDenied = 2,
		AlreadyExists = 3,
		InvalidData = 4,
		LicenseExpired = 5,
		MaximumReached = 6,
		NotFound = 7
	}
}

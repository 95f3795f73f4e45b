namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Result of an account save on Remote Desktop Manager Online.
	/// </summary>
	public enum RDMOSaveAccountResult
	{
		UnableToSave = 0,
		Ok = 1
	}
}

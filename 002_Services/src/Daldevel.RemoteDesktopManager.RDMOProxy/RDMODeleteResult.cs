namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Result of a delete on Remote Desktop Manager Online.
	/// </summary>
	public enum RDMODeleteResult
	{
		UnableToDelete = 0,
		Deleted = 1,
		Ok = Deleted
	}
}

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Result of an online backup save on Remote Desktop Manager Online.
	/// </summary>
	public enum RDMOSaveBackupResult
	{
		Error = 0,
		Saved = 1,
		NotSaved = 2,
		UnableToSave = 3,
		UnableToSaveNotFound = 4
	}
}

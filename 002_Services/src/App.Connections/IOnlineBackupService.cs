namespace App.Connections
{
	/// <summary>
	/// The online backup service of Remote Desktop Manager Online, as offered to the program's components.
	/// </summary>
	public interface IOnlineBackupService
	{
	}
}

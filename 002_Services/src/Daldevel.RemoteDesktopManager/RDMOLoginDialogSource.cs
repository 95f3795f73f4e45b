namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The feature that asks for a Remote Desktop Manager Online login (shown in the login prompt).
	/// </summary>
	public enum RDMOLoginDialogSource
	{
		None = 0,
		Login = 1,
		DataSource = 2,
		Backup = 3,
		CustomInstaller = 4
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// When the program checks for a newer version (Default: at start-up).
	/// </summary>
	public enum AutoUpdateType
	{
		Default
	}
}

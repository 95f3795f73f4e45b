namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The release of ScreenConnect that the entries open (Default: the current one).
	/// </summary>
	public enum ScreenConnectVersion
	{
		Default
	}
}

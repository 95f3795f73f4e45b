namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a server data source checks that its server answers before going online.
	/// None skips the check.
	/// </summary>
	public enum PingOnlineMethod
	{
		Default = 0,
		None = 1,
		Ping = 2,
		Http = 3
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Operating system family of the client application.
	/// </summary>
	public enum ApplicationPlatform
	{
		Windows,
		Mac,
		Linux,
		IOS,
		Android
	}
}

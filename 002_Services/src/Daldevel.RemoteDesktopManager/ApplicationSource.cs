namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the client application was obtained.
	/// </summary>
	public enum ApplicationSource
	{
		Website,
		AppStore
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How an entry is shown when it opens.
	/// </summary>
	public enum ConnectionDisplayMode
	{
		Default,
		Embedded,
		ExternalBrowser,
		NewTabOrWindow
	}
}

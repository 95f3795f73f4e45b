namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Browser that opens a web entry (Default: the one the system chooses).
	/// </summary>
	public enum WebBrowserApplication
	{
		Default
	}
}

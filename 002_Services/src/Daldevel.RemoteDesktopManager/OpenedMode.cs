namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a session was opened.
	/// </summary>
	public enum OpenedMode
	{
		Launch = 0
	}
}

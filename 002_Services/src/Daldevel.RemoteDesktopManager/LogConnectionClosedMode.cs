namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a logged session was closed.
	/// </summary>
	public enum LogConnectionClosedMode
	{
		Normal = 0,
		Forced = 1
	}
}

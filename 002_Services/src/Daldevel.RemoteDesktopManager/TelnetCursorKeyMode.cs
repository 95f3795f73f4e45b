namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Cursor keys of a PuTTY entry.
	/// </summary>
	public enum TelnetCursorKeyMode
	{
		Normal,
		Application
	}
}

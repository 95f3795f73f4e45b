namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Cursor keys of a Daldevel Terminal entry.
	/// </summary>
	public enum TerminalCursorKeyMode
	{
		Default,
		Normal,
		Application
	}
}

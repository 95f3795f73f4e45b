namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Function keys of a Daldevel Terminal entry.
	/// </summary>
	public enum TerminalFunctionKeysMode
	{
		Default,
		Linux,
		XtermR6,
		Vt400,
		Vt100Plus,
		Sco
	}
}

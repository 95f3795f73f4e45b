namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Function keys of a PuTTY entry.
	/// </summary>
	public enum TelnetFunctionKeysMode
	{
		Tilde,
		Linux,
		XtermR6,
		Vt400,
		Vt100Plus,
		Sco
	}
}

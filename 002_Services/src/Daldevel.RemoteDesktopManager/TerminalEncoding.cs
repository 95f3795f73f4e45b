namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Character set of a Daldevel Terminal entry.
	/// </summary>
	public enum TerminalEncoding
	{
		Default,
		Utf8
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Home and End keys of a Daldevel Terminal entry.
	/// </summary>
	public enum TerminalHomeEndKeyMode
	{
		Default,
		Standard,
		Rxvt
	}
}

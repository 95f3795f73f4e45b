namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Local echo of a Daldevel Terminal entry.
	/// </summary>
	public enum TerminalLocalEcho
	{
		Default,
		ForceOn,
		ForceOff
	}
}

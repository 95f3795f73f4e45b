namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Auto wrap of a Daldevel Terminal entry.
	/// </summary>
	public enum TerminalAutoWrap
	{
		Default,
		Enabled,
		Disabled
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Font of a Daldevel Terminal entry: the default one or its own.
	/// </summary>
	public enum TerminalFontMode
	{
		Default,
		Custom
	}
}

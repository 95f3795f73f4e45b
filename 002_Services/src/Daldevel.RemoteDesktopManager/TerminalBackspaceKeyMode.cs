namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What the backspace key of a Daldevel Terminal entry sends.
	/// </summary>
	public enum TerminalBackspaceKeyMode
	{
		Default,
		ControlH,
		Delete
	}
}

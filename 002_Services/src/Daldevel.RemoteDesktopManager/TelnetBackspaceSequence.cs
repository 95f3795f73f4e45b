namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What the backspace key of a PuTTY entry sends.
	/// </summary>
	public enum TelnetBackspaceSequence
	{
		Delete,
		ControlH
	}
}

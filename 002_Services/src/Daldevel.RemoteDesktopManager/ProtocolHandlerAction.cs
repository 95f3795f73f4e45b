namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What a command line or a protocol URL asks to do with the entries it names.
	/// </summary>
	public enum ProtocolHandlerAction
	{
		None,
		Open,
		Launch,
		LaunchAndStayOpen,
		Edit,
		Add,
		Assisted,
		Interactive
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What a command line or a protocol URL asks to do with the entries it names.
	/// </summary>
	public enum ProtocolHandlerAction
	{
		None,
		Launch,

		/// <summary>The command line and the URL name it Open; the launcher opens the entries for it as for Launch.</summary>
		Open = Launch,
		LaunchAndStayOpen,
		Edit,
		Add,
		Assisted,
		Interactive
	}
}

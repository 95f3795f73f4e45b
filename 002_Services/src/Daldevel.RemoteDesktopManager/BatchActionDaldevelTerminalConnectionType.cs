namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Target of the conversion of PuTTY/Rebex entries to Daldevel Terminal entries.
	/// </summary>
	public enum BatchActionDaldevelTerminalConnectionType
	{
		No_Protocol,
		Terminal_Telnet,
		Terminal_SSH2,
		Terminal_RLogin
	}
}

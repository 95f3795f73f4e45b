namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Target of the conversion of Daldevel Terminal entries to PuTTY/Rebex entries.
	/// </summary>
	public enum BatchActionPuttyRebexConnectionType
	{
		Putty_SSH1,
		Putty_SSH2,
		Putty_SSH_Default,
		Rebex_SSH
	}
}

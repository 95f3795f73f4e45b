namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// When the VPN of an entry is closed.
	/// </summary>
	public enum VPNCloseMode
	{
		Default,
		AskBeforeClosing,
		CloseAllSessions
	}
}

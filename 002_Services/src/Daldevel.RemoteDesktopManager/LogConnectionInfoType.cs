namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of an activity-log event recorded while offline.
	/// </summary>
	public enum LogConnectionInfoType
	{
		Open = 0,
		Close,
		Info,
		MacroScript,
		CredentialsSentToPlugin,
		VpnConnect,
		VpnDisconnect
	}
}

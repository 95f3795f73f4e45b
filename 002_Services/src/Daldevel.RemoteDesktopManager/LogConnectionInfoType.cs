using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum LogConnectionInfoType
	{
		Close,
		CredentialsSentToPlugin,
		Info,
		MacroScript,
		Open,
		VpnConnect,
		VpnDisconnect
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum PrivateVaultConnectionType
	{
		DaldevelOnlineDrive,
		Password
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum TwoFactorUsageMode
	{
		Login
	}
}

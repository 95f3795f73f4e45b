using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum PingOnlineMethod
	{
		None
	}
}

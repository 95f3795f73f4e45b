using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ContactMode
	{
		Connection
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum OfflineSecurity
	{
		Password
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum AlternateHostMode
	{
		Always
	}
}

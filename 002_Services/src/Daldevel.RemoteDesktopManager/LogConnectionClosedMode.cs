using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum LogConnectionClosedMode
	{
		Forced
	}
}

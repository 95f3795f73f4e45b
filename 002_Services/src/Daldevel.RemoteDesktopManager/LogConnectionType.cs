using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum LogConnectionType
	{
		Activated
	}
}

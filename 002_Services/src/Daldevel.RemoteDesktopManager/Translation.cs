using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum Translation
	{
		CannotConnectModif,
		StateUpgrade_
	}
}

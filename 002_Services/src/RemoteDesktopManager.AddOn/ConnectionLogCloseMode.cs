using System;

namespace RemoteDesktopManager.AddOn
{
	public enum ConnectionLogCloseMode
	{
		None,
		SwitchOffLine
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum TabPageFocusType
	{
		Manager,
		RemoteConnection
	}
}

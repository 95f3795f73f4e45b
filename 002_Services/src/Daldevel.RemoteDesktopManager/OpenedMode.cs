using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum OpenedMode
	{
		Launch
	}
}

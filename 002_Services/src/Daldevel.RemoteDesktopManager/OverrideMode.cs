using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum OverrideMode
	{
		Open
	}
}

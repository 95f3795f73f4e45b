using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DataSourceUsage
	{
		Any
	}
}

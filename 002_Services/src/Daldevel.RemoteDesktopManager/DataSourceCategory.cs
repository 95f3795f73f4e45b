using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DataSourceCategory
	{
		Daldevel
	}
}

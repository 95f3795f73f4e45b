using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DataSourceCategoryDetail
	{
		DaldevelOnline
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SecurityRoleDataSourceRight
	{
		ConnectionEditAdd,
		ExportData,
		ImportData,
		TemporaryConnectionView
	}
}

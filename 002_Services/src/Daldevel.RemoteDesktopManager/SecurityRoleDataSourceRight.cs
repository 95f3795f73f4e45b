namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Rights set on the data source (root) level.
	/// </summary>
	public enum SecurityRoleDataSourceRight
	{
		ConnectionEditAdd,
		ExportData,
		ImportData,
		TemporaryConnectionView
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the data source configuration is kept: in the local or in the roaming application settings folder.
	/// </summary>
	public enum DataSourceLocation
	{
		Local,
		Roaming
	}
}

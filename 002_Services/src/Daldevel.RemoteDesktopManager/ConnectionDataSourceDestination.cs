namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which data source an entry is saved to.
	/// </summary>
	public enum ConnectionDataSourceDestination
	{
		Default = 0,
		Automatic,
		Main,
		Alternate,
		Remote,
		AllDataSource,
		Local_RDP4_Online,
		None,
		Undefined
	}
}

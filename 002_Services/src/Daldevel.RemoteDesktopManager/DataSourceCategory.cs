namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Group under which a data source type is offered.
	/// </summary>
	public enum DataSourceCategory
	{
		File,
		Advanced,
		Daldevel,
		Session,
		Connection,
		Server,
		FILE = File
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Finer grouping of a data source type inside its category.
	/// </summary>
	public enum DataSourceCategoryDetail
	{
		NONE,
		Sql,
		Server,
		Session,
		DaldevelOnline
	}
}

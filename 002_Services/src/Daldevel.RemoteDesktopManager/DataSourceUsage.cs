namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What a data source type can be used for.
	/// </summary>
	public enum DataSourceUsage
	{
		Any,
		Main,
		Shared,
		Partial,
		Import,
		Manual,
		Custom,
		OnlyConnect,
		LastChanged
	}
}

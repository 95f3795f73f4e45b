namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The data provider named in a connection string (its "Provider" or "Driver" keyword).
	/// </summary>
	public enum ConnectionStringDataProviderType
	{
		SqlClient,
		Oracle,
		Odbc,
		Custom,
		MsSqlCustom
	}
}

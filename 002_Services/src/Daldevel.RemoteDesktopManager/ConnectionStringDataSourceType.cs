namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The kind of database a connection string reaches.
	/// </summary>
	public enum ConnectionStringDataSourceType
	{
		TrustedSql,
		SqlFile,
		OracleDatabase,
		AccessDatabase,
		Odbc,
		Custom
	}
}

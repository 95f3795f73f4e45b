namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of storage behind a data source.
	/// </summary>
	public enum DataSourceType
	{
		Xml,
		SQLite,
		SqlServer,
		MySQL,
		MariaDB,
		S3,
		Dropbox,
		FtpList,
		SFTP,
		AddOn,
		Online,
		CloudConnection,
		RemoteDesktopManagerServer
	}
}

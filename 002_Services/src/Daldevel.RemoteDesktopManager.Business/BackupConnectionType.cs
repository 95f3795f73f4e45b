namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Where the automatic backups of a data source go.
	/// </summary>
	public enum BackupConnectionType
	{
		None = 0,
		Online = 1,
		FileExport = 2,
		HtmlExport = 3
	}
}

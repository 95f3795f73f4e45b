namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Names of the data source types as the user sees them.
	/// </summary>
	public static class RDMCore
	{
		public const string DataSourceTypeName_DropBox = "Dropbox";
	}
}

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Column names of the settings table of the SQL data sources.
	/// </summary>
	public static class DatabaseColumns
	{
		public const string ID = "ID";

		public const string Value = "Value";

		public const string SecurityGroupID = "SecurityGroupID";

		public const string Type = "Type";
	}
}

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Names of the MySQL client's schema collections (MySqlConnection.GetSchema).
	/// </summary>
	public static class MySqlConstants
	{
		public const string DatabasesCollection = "Databases";
	}
}

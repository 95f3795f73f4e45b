using System;

namespace App.Connections
{
	/// <summary>
	/// Part of the SQLite offline cache (the others are in Services/Services/OfflineBusinessServices/SQLDataProviderOffline.cs
	/// and OnlineBusinessServices/SQLDataProviderOnline.cs): the data source settings saved by InsertSyncRecord.
	/// </summary>
	public partial class SqliteOfflineCache
	{
		public override string GetSettings()
		{
			try
			{
				return ExecuteScalar<string>(ConnectionString, "SELECT OfflineContentData FROM OfflineContent WHERE OfflineContentID = 'Settings'", false);
			}
			catch (Exception exception)
			{
				ConnectionLogHelper.HandleThreadAbort(exception);
				return null;
			}
		}
	}
}

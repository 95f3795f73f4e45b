namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is deleted.
	/// </summary>
	public class ConnectionLogEntryDeleted : ConnectionClosedEvent
	{
		public ConnectionLogEntryDeleted(Connection connection, string dataSourceID)
			: base(connection, dataSourceID, "Entry deleted")
		{
		}
	}
}

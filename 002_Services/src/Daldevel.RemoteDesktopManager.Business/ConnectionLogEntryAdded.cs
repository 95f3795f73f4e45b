namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is added.
	/// </summary>
	public class ConnectionLogEntryAdded : ConnectionClosedEvent
	{
		public ConnectionLogEntryAdded(Connection connection, string dataSourceID)
			: base(connection, dataSourceID, "Entry added")
		{
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is edited.
	/// </summary>
	public class ConnectionLogEntryEdited : ConnectionClosedEvent
	{
		public ConnectionLogEntryEdited(Connection connection, string dataSourceID)
			: base(connection, dataSourceID, "Entry edited")
		{
		}
	}
}

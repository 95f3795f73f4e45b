namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is shortcut added.
	/// </summary>
	public class ConnectionLogEntryShortcutAdded : ConnectionClosedEvent
	{
		public ConnectionLogEntryShortcutAdded(Connection connection, string dataSourceID)
			: base(connection, dataSourceID, "Entry shortcut added")
		{
		}
	}
}

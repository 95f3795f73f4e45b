namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is shortcut deleted.
	/// </summary>
	public class ConnectionLogEntryShortcutDeleted : ConnectionClosedEvent
	{
		public ConnectionLogEntryShortcutDeleted(Connection connection, string dataSourceID)
			: base(connection, dataSourceID, "Entry shortcut deleted")
		{
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is credentials sent to a plug-in.
	/// </summary>
	public class ConnectionLogEntryCredentialsSent : ConnectionClosedEvent
	{
		public ConnectionLogEntryCredentialsSent(Connection connection, string dataSourceID)
			: base(connection, dataSourceID, "Entry credentials sent to a plug-in")
		{
		}
	}
}

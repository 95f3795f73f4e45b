namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An information message logged about an entry.
	/// </summary>
	public class ConnectionLogEntryInfo : ConnectionClosedEvent
	{
		public ConnectionLogEntryInfo(Connection connection, string dataSourceID, string info)
			: base(connection, dataSourceID, info)
		{
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An entry event written to the log in one step (no session to close afterwards).
	/// </summary>
	public class ConnectionClosedEvent : IConnectionEvent
	{
		public ConnectionClosedEvent(Connection connection, string dataSourceID, string message)
			: base(connection, dataSourceID, message, null)
		{
			EndDateTime = StartDateTime;
			EndDateTimeUtc = StartDateTimeUtc;
		}
	}
}

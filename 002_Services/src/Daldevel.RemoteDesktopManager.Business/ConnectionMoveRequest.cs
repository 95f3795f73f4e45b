namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A logged event about an entry carrying a message and a comment (a macro or script run, a comment on the entry).
	/// </summary>
	public class ConnectionMoveRequest : IConnectionEvent
	{
		public ConnectionMoveRequest(Connection connection, string dataSourceID, string message, string comment)
			: base(connection, dataSourceID, message, comment)
		{
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when a VPN of an entry is opened.
	/// </summary>
	public class IConnectionStopEvent : IConnectionEvent
	{
		public IConnectionStopEvent(Connection connection, string dataSourceID)
			: base(connection, dataSourceID)
		{
		}
	}
}

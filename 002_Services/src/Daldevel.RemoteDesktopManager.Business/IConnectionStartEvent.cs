namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when a VPN of an entry is closed (the entry's session starts without it).
	/// </summary>
	public class IConnectionStartEvent : IConnectionEvent
	{
		public IConnectionStartEvent(Connection connection, string dataSourceID)
			: base(connection, dataSourceID)
		{
		}
	}
}

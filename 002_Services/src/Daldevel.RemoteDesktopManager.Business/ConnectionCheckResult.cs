namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Result of refreshing entries: whether the data source was reloaded, and the entries as they are now.
	/// </summary>
	public class ConnectionCheckResult
	{
		public ConnectionCheckResult(bool hasRefreshed)
			: this(hasRefreshed, new Connection[0])
		{
		}

		public ConnectionCheckResult(bool hasRefreshed, Connection connection)
			: this(hasRefreshed, connection == null ? new Connection[0] : new[] { connection })
		{
		}

		public ConnectionCheckResult(bool hasRefreshed, Connection[] connections)
		{
			HasRefreshed = hasRefreshed;
			Connections = connections ?? new Connection[0];
		}

		public bool HasRefreshed { get; private set; }

		public Connection[] Connections { get; private set; }
	}
}

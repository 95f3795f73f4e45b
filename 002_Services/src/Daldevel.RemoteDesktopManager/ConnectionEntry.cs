using System;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// An entry in a list of sessions: which entry, of which type, from which data source.
	/// </summary>
	public class ConnectionEntry
	{
		public ConnectionEntry(Guid connectionID, ConnectionType connectionType, string connectionSubType, Guid dataSourceID)
		{
			ConnectionID = connectionID;
			ConnectionType = connectionType;
			ConnectionSubType = connectionSubType;
			DataSourceID = dataSourceID;
		}

		public Guid ConnectionID { get; private set; }

		public ConnectionType ConnectionType { get; private set; }

		public string ConnectionSubType { get; private set; }

		public Guid DataSourceID { get; private set; }
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A session that is open: the entry and the virtual (tab) ID of the session.
	/// </summary>
	public class OpenedConnectionEntry : ConnectionEntry
	{
		public OpenedConnectionEntry(Guid connectionID, ConnectionType connectionType, string connectionSubType, Guid virtualConnectionId, OpenedMode openedMode, Guid dataSourceID)
			: base(connectionID, connectionType, connectionSubType, dataSourceID)
		{
			VirtualConnectionId = virtualConnectionId;
			OpenedMode = openedMode;
		}

		public Guid VirtualConnectionId { get; private set; }

		public OpenedMode OpenedMode { get; private set; }
	}
}

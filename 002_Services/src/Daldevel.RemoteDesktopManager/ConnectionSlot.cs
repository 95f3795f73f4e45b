using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A place in the play list: the entry shown there, how it is opened, and whether it (and its VPN) is open.
	/// </summary>
	public class ConnectionSlot
	{
		public Connection Connection { get; set; }

		/// <summary>
		/// Position of the slot in the play list.
		/// </summary>
		public int Index { get; set; }

		public OpenConnectionMode OpenConnectionMode { get; set; }

		public Guid DataSourceGuid { get; set; }

		/// <summary>
		/// ID of the session shown in the slot (its tab).
		/// </summary>
		public Guid VirtualConnectionId { get; set; }

		public bool IsOpened { get; set; }

		public bool IsVpnOpened { get; set; }
	}
}

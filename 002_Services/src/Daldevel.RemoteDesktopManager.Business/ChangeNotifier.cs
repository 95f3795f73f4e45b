using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Tells the listeners (views, caches) that the entries of the data source changed.
	/// </summary>
	public static class ChangeNotifier
	{
		/// <summary>
		/// Raised with all the entries after the data source was refreshed.
		/// </summary>
		public static event Action<Connection[]> ConnectionsChanged;

		/// <summary>
		/// Raised with the entries that the overrides of the administrator leave active.
		/// </summary>
		public static event Action<Connection[]> ActiveConnectionsChanged;

		public static void NotifyConnectionsChanged(Connection[] connections)
		{
			Action<Connection[]> handler = ConnectionsChanged;
			if (handler != null)
			{
				handler(connections ?? new Connection[0]);
			}
		}

		public static void NotifyActiveConnectionsChanged(System.Collections.Generic.IEnumerable<Connection> connections)
		{
			Action<Connection[]> handler = ActiveConnectionsChanged;
			if (handler != null)
			{
				handler(connections == null ? new Connection[0] : connections.ToArray());
			}
		}
	}
}

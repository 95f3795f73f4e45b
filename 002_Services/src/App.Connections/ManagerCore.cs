using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Tells the listeners that the entries of a data source were loaded.
	/// </summary>
	public static class ManagerCore
	{
		/// <summary>
		/// Raised with the loaded entries, and whether they come from the offline cache.
		/// </summary>
		public static event Action<Connection[], bool> ConnectionsLoaded;

		public static void NotifyConnectionsLoaded(IEnumerable<Connection> connections, bool fromCache)
		{
			Action<Connection[], bool> handler = ConnectionsLoaded;
			if (handler != null)
			{
				handler(connections == null ? new Connection[0] : connections.ToArray(), fromCache);
			}
		}

		/// <summary>
		/// The loaded entries were put in the cache of the data source: tells the listeners.
		/// </summary>
		public static void ProcessLoadedConnections(IEnumerable<Connection> connections, bool fromCache)
		{
			NotifyConnectionsLoaded(connections, fromCache);
		}
	}
}

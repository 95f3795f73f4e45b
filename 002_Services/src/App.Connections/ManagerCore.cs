using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Tells the listeners that the entries of a data source were loaded; reaches the running instance; builds the
	/// keys of the values cached for a data source (a prefix and the data source's name).
	/// </summary>
	public static class ManagerCore
	{
		/// <summary>
		/// A proxy of the running instance of the program (over IPC).
		/// </summary>
		public static IRemoteDesktopManagerProxy Proxy
		{
			get { return ChannelSettings.CreateProxy(); }
		}

		/// <summary>
		/// The key of a value of the current data source.
		/// </summary>
		public static string Resolve(string prefix)
		{
			DataSource2 dataSource = AppSettings.CurrentDataSource;
			return ResolveWithContext(dataSource == null ? null : dataSource.Name, prefix);
		}

		/// <summary>
		/// The key of a value of a data source: the prefix followed by the data source's name.
		/// </summary>
		public static string ResolveWithContext(string dataSourceName, string prefix)
		{
			return string.IsNullOrEmpty(dataSourceName) ? prefix : MapValue(dataSourceName, prefix);
		}

		/// <summary>
		/// A value under a prefix ("prefix.value").
		/// </summary>
		public static string MapValue(string value, string prefix)
		{
			return string.IsNullOrEmpty(prefix) ? value : prefix + "." + value;
		}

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

using System.Collections.Generic;
using System.Linq;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A load of the entries of a data source (ConnectionHelper.RefreshSession): the entries changed offline are
	/// set aside before the data source is loaded, so that they can be synchronized once it is online.
	/// </summary>
	public class RefreshState
	{
		public RefreshContext sessionContext;

		/// <summary>
		/// Entries changed while offline, to synchronize after the load.
		/// </summary>
		public List<Connection> loadedConnections;

		/// <summary>
		/// There are offline changes to synchronize.
		/// </summary>
		public bool isEnabled;

		/// <summary>
		/// Loads the data source.
		/// </summary>
		public void Execute()
		{
			DataSource2 dataSource = sessionContext == null ? null : sessionContext.session;
			if (dataSource == null)
			{
				return;
			}

			if (OfflineManager.HasOfflineStorage(dataSource) && !dataSource.IsCustomOffline)
			{
				List<Connection> cached = OfflineManager.GetCachedConnections(dataSource);
				loadedConnections = cached == null ? new List<Connection>() : cached.Where(c => c.HasOfflineAction()).ToList();
				isEnabled = loadedConnections.Count > 0;
			}

			ConnectionHelper.LoadDataSource(dataSource);
		}
	}
}

using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Entry events of ConnectionEvents (the backup part is in Backup/Source/Backup.cs): handlers may cancel the
	/// opening of an entry, and hear when entries were opened or the entries of a data source changed.
	/// </summary>
	public static partial class ConnectionEvents
	{
		/// <summary>
		/// Raised before an entry is opened; a handler returning false cancels the opening.
		/// </summary>
		public static event Func<Connection, bool> BeforeOpen;

		/// <summary>
		/// Raised before the session of an entry connects; a handler returning false cancels it.
		/// </summary>
		public static event Func<Connection, bool> BeforeConnect;

		public static event Action<Connection> AfterOpen;

		/// <summary>
		/// Raised when the entries of a data source were added, changed or deleted (with the entries and their count).
		/// </summary>
		public static event Action<DataSource2, Connection[], int> ConnectionsChanged;

		/// <summary>
		/// The features of the licensed editions stay locked while the program is unlicensed (Edition).
		/// </summary>
		public static bool IsFeatureLocked
		{
			get { return !Edition.IsLicensed; }
		}

		public static bool OnBeforeOpen(Connection connection)
		{
			return Ask(BeforeOpen, connection);
		}

		public static bool OnBeforeConnect(Connection connection)
		{
			return Ask(BeforeConnect, connection);
		}

		public static void OnAfterOpen(Connection connection)
		{
			Action<Connection> handler = AfterOpen;
			if (handler != null && connection != null)
			{
				handler(connection);
			}
		}

		public static void RaiseConnectionsChanged(DataSource2 dataSource, Connection[] connections, int connectionCount)
		{
			Action<DataSource2, Connection[], int> handler = ConnectionsChanged;
			if (handler != null)
			{
				handler(dataSource, connections, connectionCount);
			}
		}

		/// <summary>
		/// After an entry was saved: starts the automatic backup of the data source and tells the listeners.
		/// </summary>
		public static void ExecuteRegistrationInvalidRemove(DataSource2 dataSource, Connection[] activeConnections, int connectionCount)
		{
			if (dataSource != null && activeConnections != null)
			{
				BackupDataSource(dataSource, activeConnections, connectionCount);
			}

			RaiseConnectionsChanged(dataSource, activeConnections, connectionCount);
		}

		/// <summary>
		/// At program exit: makes the backups still waiting and stops the backup timer.
		/// </summary>
		public static void Shutdown()
		{
			try
			{
				PerformBackupWaitingBackup();
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
			}
		}

		private static bool Ask(Func<Connection, bool> handlers, Connection connection)
		{
			if (handlers == null || connection == null)
			{
				return true;
			}

			return handlers.GetInvocationList().Cast<Func<Connection, bool>>().All(h => h(connection));
		}
	}
}

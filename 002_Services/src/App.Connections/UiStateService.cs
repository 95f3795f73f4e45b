using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The state the main window works on (AppServices.UiState).
	/// </summary>
	public class UiStateService
	{
		/// <summary>
		/// The data source the views show: the current data source.
		/// </summary>
		public DataSource2 UiUpdates
		{
			get { return ConnectionHelper.CurrentDataSource; }
		}

		/// <summary>
		/// The entries the connection list shows: those of the current data source.
		/// </summary>
		public Connection[] Connections
		{
			get { return ConnectionHelper.ActiveConnections; }
		}

		public Connection CloneConnection(Connection connection, bool keepIdentity, bool resolveCredentials, bool keepParent)
		{
			Connection copy = connection == null ? null : connection.Clone(keepIdentity);
			if (copy != null && resolveCredentials)
			{
				CredentialResolver.ResolveCredentials(copy, copy.CredentialConnectionID, CredentialRepositoryDestination.Default, null, CredentialResolveMode.FileSystem);
			}
			if (copy != null && !keepParent)
			{
				copy.Parent = null;
			}
			return copy;
		}

		public void SaveConnection(DataSource2 dataSource, Connection connection, ConnectionDataSourceDestination destination)
		{
			ConnectionHelper.SaveConnection(dataSource, connection, destination, true);
		}
	}
}

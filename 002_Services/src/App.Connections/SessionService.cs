using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The session commands of the main window in their console form (AppServices.SessionService).
	/// </summary>
	public class SessionService
	{
		public ConnectionLaunchInfo OpenConnection(Connection connection, OpenConnectionMode mode)
		{
			return ConnectionHelper.OpenConnection(connection, mode);
		}

		/// <summary>
		/// Shows an entry that is not a session (data entry, credential, folder, shortcut).
		/// </summary>
		public void OpenEntry(Connection connection, OpenConnectionMode mode)
		{
			if (connection == null)
			{
				return;
			}

			ConsoleInteraction.WriteMessage(string.Format("{0}: {1}", connection.ConnectionType, connection.Name));
		}

		/// <summary>
		/// The entry editor is a screen: the console writes which entry it would edit and asks whether to keep the edit (OK).
		/// </summary>
		public DialogResult EditConnection(Connection connection, bool isNew, bool showSidebar, ConnectionEditMode mode)
		{
			if (connection == null)
			{
				return DialogResult.Cancel;
			}

			ConsoleInteraction.WriteMessage(string.Format("Edit entry: {0} ({1})", connection.Name, connection.ConnectionType));
			return ConsoleInteraction.Ask("Save the entry?", false) ? DialogResult.OK : DialogResult.Cancel;
		}

		public bool CanConnect(Connection connection)
		{
			return ConnectionPermissions.CanConnect(connection);
		}

		/// <summary>
		/// Adds the entry to the current data source.
		/// </summary>
		public void AddConnection(Connection connection)
		{
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			if (connection == null || dataSource == null)
			{
				return;
			}

			ConnectionHelper.SaveConnection(dataSource, connection, ConnectionDataSourceDestination.Undefined, true);
		}

		/// <summary>
		/// Makes the data source with this id the current one.
		/// </summary>
		public void ChangeDataSource(Guid dataSourceId)
		{
			DataSource2 dataSource = AppSettings.FindDataSource(dataSourceId);
			if (dataSource == null)
			{
				AppServices.Dialogs.ShowError(ErrorMessages.InvalidOrDeletedDataSource, false);
				return;
			}

			ConnectionHelper.CurrentDataSource = dataSource;
		}

		/// <summary>
		/// Makes the data source current and loads its entries, as choosing it in the data source list does.
		/// </summary>
		public void SelectDataSource(Guid dataSourceId)
		{
			ChangeDataSource(dataSourceId);
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			if (dataSource != null && dataSource.ID == dataSourceId)
			{
				ConnectionHelper.RefreshSession(dataSource);
			}
		}

		/// <summary>
		/// Closes the opened session of the entry and opens it again.
		/// </summary>
		public void Reconnect(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			OpenedConnectionTracker.CloseConnection(connection.ID);
			ConnectionHelper.OpenConnection(connection, OpenConnectionMode.Tab);
		}

		/// <summary>
		/// A session tool runs inside the session of its parent entry, which the console does not host.
		/// </summary>
		public void ExecuteMacroScript(Connection parent, Connection connection, ExecuteMacroScriptMode mode)
		{
			if (connection == null)
			{
				return;
			}

			ConsoleInteraction.WriteMessage(string.Format("Session tool {0} on {1}: needs an opened session.", connection.Name, parent == null ? string.Empty : parent.Name));
		}
	}
}

/*
 * Holds the options of a quick-connect request in static properties and acts on them in Launch. A
 * caller sets the properties and calls Launch, and Done then resets most of them. Done leaves
 * Filter, Department, TabTitle, TabPage, Action and CloseOnDisconnnect as they were. Launch either
 * closes the listed connections or runs, in order, the filter, single-connection, data-source,
 * department, connection-ID, template and tab steps. LoadConnection applies the host, port, title
 * and credential overrides to a copy of each connection.
 */
namespace App.Connections 
{
    #region Using Directives

    using System;
    using System.Globalization;
    using System.Security;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.Utils;
	#endregion

	#region CommandLineHandler
	public static class QuickConnectLauncher
	{
		public static ProtocolHandlerAction Action { get; set; }
		public static bool Close { get; set; }
		public static bool CloseOnDisconnnect { get; set; }
		public static Connection Connection { get; set; }
		public static Guid[] ConnectionIDs { get; set; }
		public static Guid DataSourceID { get; set; }
		public static string Department { get; set; }
		public static string Domain { get; set; }
		public static string Filter { get; set; }
		public static string HostName { get; set; }
		public static Connection[] LinkedConnections { get; set; }
		public static SecureString Password { get; set; }
		public static int Port { get; set; }
		public static string PortText
		{
			get { return Port.ToString(CultureInfo.InvariantCulture); }
			set
			{
				// Null or empty text leaves Port unchanged. Text that does not parse, such as
				// "abc", sets 0, while "3389" sets 3389. Parsing uses the current culture.
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						Port = int.Parse(value);
					}
					catch
					{
						Port = 0;
					}
				}
			}
		}
		
		public static TabPageFocusType TabPage { get; set; }
		public static string TabPageName
		{
			get 
			{ 
				return TabPage.ToString();
			}
			set
			{
				// Null selects Manager, and a case-insensitive match on RemoteConnection selects
				// that tab. Any other text leaves TabPage as it was.
				if (value == null) 
				{
					TabPage = TabPageFocusType.Manager;
					return;
				}
				
				if (string.Equals(value, TabPageFocusType.RemoteConnection.ToString(), StringComparison.InvariantCultureIgnoreCase))
				{
					TabPage = TabPageFocusType.RemoteConnection;
				}
			}
		}

		public static string TabTitle { get; set; }
		public static string TemplateID { get; set; }
		public static string UserName { get; set; }

		public static void Launch() 
		{
			if (Close) 
			{
				CloseConnections();
			}
			else 
			{
				if (!String.IsNullOrEmpty(Filter))
				{
					AppServices.Dialogs.LocalFilter = Filter;
					AppServices.Dialogs.RefreshFilter();
				}
				
				if (Connection != null) 
				{
					var connection = LoadConnection(Connection);
					ConnectionHelper.OpenConnection(connection, OpenConnectionMode.FromLocal);
				}
				
				if (DataSourceID != Guid.Empty)
				{
					// The ID is compared as text with the default data source setting, and only a
					// different one is selected.
					if (DataSourceID.ToString() != AppSettings.DefaultDataStrPath)
					{
						if (AppServices.Dialogs.IsMainWindowLoaded)
						{
							AppServices.Dialogs.EnableSendCloudPrefsSetting();
						}
						AppServices.SessionService.SelectDataSource(DataSourceID);
					}
				}

				if (!string.IsNullOrEmpty(Department))
				{
					// The department is applied only when no command-line department filter exists
					// yet.
					if (ArrayUtils.IsNullOrEmpty(ConnectionHelper.CurrentDataSource.Filters.DepartmentCommandLine))
					{
						ConnectionHelper.CurrentDataSource.Filters.DepartmentCommandLine = new string[] { Department };
						if (AppServices.Dialogs.IsMainWindowLoaded)
						{
							AppServices.Dialogs.RefreshConnectionList(true, false);
							AppServices.Dialogs.RefreshFilter();
						}
					}
				}
				
				if (!ArrayUtils.IsNullOrEmpty(ConnectionIDs))
				{
					if (ConnectionHelper.IsAvailable2)
					{
						foreach (Guid id in ConnectionIDs)
						{
							if (id == Guid.Empty) continue;

							// Each ID is looked up and passed through LoadConnection. Action
							// values other than the four listed do nothing.
							var connection = LoadConnection(ConnectionHelper.FindConnectionById(id, null));
							switch (Action)
							{
								case ProtocolHandlerAction.Launch:
								case ProtocolHandlerAction.LaunchAndStayOpen:
									AppServices.SessionService.OpenConnection(connection, OpenConnectionMode.FromLocal);
									break;
								case ProtocolHandlerAction.Edit:
									AppServices.SessionService.EditConnection(connection, false, true, ConnectionEditMode.Default);
									break;
								case ProtocolHandlerAction.Add:
									AppServices.SessionService.AddConnection(connection);
									break;
							}
							// Empty IDs are skipped before this pause, so Sleep(300) follows only
							// the IDs that were handled.
							AppServices.Dialogs.Sleep(300);
						}
					}
				}

				if (!string.IsNullOrEmpty(TemplateID))
				{
					// A template needs a host name. Without one, an error is shown, the state is
					// reset and the tab step is skipped.
					if (string.IsNullOrEmpty(HostName))
					{
						AppServices.Dialogs.ShowErrorMessage(ErrorMessages.HostNameRequiredWithTemplate, false);
						Done();
						return;
					}
					
					AppServices.ConnectionOpener.EstablishConnectionFromWeb(HostName, UserName, StringUtils.FromSecureString(Password), TemplateID, OpenConnectionMode.FromLocal);
				}

				if (TabPage == TabPageFocusType.RemoteConnection)
				{
					AppServices.ActivePlayList.SelectRemoteTab();
				}

				Done();
			}
		}

		private static void CloseConnections()
		{
			if (ArrayUtils.IsNullOrEmpty(ConnectionIDs)) 
			{
				Done();
				return;
			}
			
			foreach (Guid id in ConnectionIDs) 
			{
				if (id == Guid.Empty) continue;
			    
				OpenedConnectionTracker.CloseConnection(id);

			    AppServices.Dialogs.Sleep(300);
			}

			Done();
		}

		private static Connection LoadConnection(Connection connection) 
		{
			if (connection == null) return null;
			// The overrides are applied to the object returned by CloneUnsafe, not to the one
			// passed in.
			connection = connection.CloneUnsafe(null);

			if (!string.IsNullOrEmpty(HostName))
			{
				connection.HostFull = HostName;
			}

			// Port 0, which is both the default and the result of a failed parse, keeps the
			// connection's own port.
			if (Port > 0)
			{
				connection.HostPort = Port;
			}

			if (!string.IsNullOrEmpty(TabTitle))
			{
				connection.TabTitle = TabTitle;
			}

			if (!string.IsNullOrEmpty(UserName)) 
			{
				// A user name or a password each clears CredentialConnectionID, so a password
				// given alone also removes the link.
				connection.CredentialConnectionID = String.Empty;
				connection.HostUserName = UserName;
			}

			if (!StringUtils.IsNullOrEmpty(Password)) 
			{
				connection.CredentialConnectionID = String.Empty;
				connection.HostPassword = StringUtils.FromSecureString(Password);
			}

			return connection;
		}

		private static void Done() 
		{
			Connection = null;
			// Reset to an empty array rather than null, so the ID checks in CloseConnections and
			// Launch see an empty list.
			ConnectionIDs = new Guid[0];
			LinkedConnections = null;
			DataSourceID = Guid.Empty;
			HostName = string.Empty;
			Port = 0;
			TemplateID = string.Empty;
			UserName = string.Empty;
			Domain = string.Empty;
			Password = null;
			Close = false;
		}
	}
	#endregion
}

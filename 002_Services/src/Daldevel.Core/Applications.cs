/*
 * Exposes the static ConnectionHelper through an instance that implements IConnectionSource3 and
 * INamed, so code holding those interfaces reaches the helper's shared connection and data-source
 * state. The class has no fields. Apart from DisplayName, which reads the string table, each
 * property, event accessor and method makes one call to a ConnectionHelper member and returns that
 * result unchanged. Because all state lives in the helper, every instance sees the same
 * connections, current data source and change notifications, and a write through one instance
 * shows through all others.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Connection = Daldevel.RemoteDesktopManager.Business.Connection;
using Daldevel.RemoteDesktopManager.Business;


namespace App.Connections
{
    public class ConnectionManagerProxy2 : IConnectionSource3,
        INamed
    {
        /// <summary>
        /// Nothing to set up because the proxy holds no state, so any number of instances can be
        /// created and all of them share the helper.
        /// </summary>
        public ConnectionManagerProxy2()
            : base()
        {

        }

        /// <summary>
        /// Handlers are attached directly to the static DataSourceChanged event, so the helper
        /// keeps subscribers alive until they are removed, and the sender argument is whatever the
        /// helper supplies. A handler added through one instance can be removed through another.
        /// </summary>
        public event EventHandler ConnectionsChanged
        {
            add { ConnectionHelper.DataSourceChanged += value; }
            remove { ConnectionHelper.DataSourceChanged -= value; }
        }

        public Connection[] AllConnections
        {
            get { return ConnectionHelper.ActiveConnections; }
        }

        public Connection[] FavoriteConnections
        {
            get { return ConnectionHelper.AllConnections; }
        }

        public Connection[] RecentConnections
        {
            get { return ConnectionHelper.LocalConnections; }
        }

        public Connection[] ActiveConnections
        {
            get { return ConnectionHelper.SelectableConnections; }
        }

        /// <summary>
        /// The setter writes the helper's shared CurrentDataSource, so changing it here changes the
        /// current folder for every other instance and caller of the helper.
        /// </summary>
        public DataSource2 CurrentFolder
        {
            get { return ConnectionHelper.CurrentDataSource; }
            set { ConnectionHelper.CurrentDataSource = value; }
        }

        /// <summary>
        /// Returns the helper's Settings object. SetDataSource below goes the other way, passing
        /// new settings to ApplySettings.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.DataSourceSettings DataSource
        {
            get { return ConnectionHelper.Settings; }
        }

        public DataSource2[] Folders
        {
            get { return ConnectionHelper.DataSources; }
        }

        public Connection[] DeletedConnections
        {
            get { return ConnectionHelper.VpnSessionConnections; }
        }

        
        /// <summary>
        /// Read from the helper on each access rather than cached, so a caller polling this sees
        /// IsReady change without creating a new proxy.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return ConnectionHelper.IsReady;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return ConnectionHelper.IsAvailable2;
            }
        }
        public string DisplayName
        {
            // Looked up in the string table on every read. The text is not stored in the instance.
            get { return StringTable.ReadString(56537); }
        }

        public Connection[] SelectedConnections
        {
            get { return ConnectionHelper.SafeConnections; }
        }

        public Connection[] PendingConnections
        {
            get { return ConnectionHelper.MatchingConnections; }
        }

        public Connection[] ArchivedConnections
        {
            get { return ConnectionHelper.PredicateConnections; }
        }

        /// <summary>
        /// Calls the three-argument SaveConnection overload with the caller's bool. SaveConnection
        /// further down calls a four-argument overload instead.
        /// </summary>
        public void MoveConnection(DataSource2 dataSource, Connection connection, bool flag)
        {
            ConnectionHelper.SaveConnection(dataSource, connection, flag);
        }

        public void RemoveConnection(Connection connection)
        {
            ConnectionHelper.RemoveConnection(connection);
        }

        public Connection[] GetAllConnections()
        {
            return ConnectionHelper.GetAllConnections();
        }

        /// <summary>
        /// Optional parameter defaults are bound at the call site. A call through the interface
        /// uses the interface's defaults, not these.
        /// </summary>
        public Connection CreateConnection(ConnectionType connectionType = ConnectionType.RDPConfigured, bool flag = false)
        {
            return ConnectionHelper.CreateConnection(connectionType, false);
        }

        public Connection FindConnection(ConnectionFilter filter)
        {
            return ConnectionHelper.CreateFromHolder(filter);
        }

        public Connection FindConnectionByName(string name)
        {
            return ConnectionHelper.CreateConnectionInGroup(name);
        }

        public Connection AddConnection(string name, string group, ConnectionType connectionType)
        {
            return ConnectionHelper.GetOrCreateConnection(name, group, connectionType);
        }

        public string ExportConnections(Connection[] connections)
        {
            return ConnectionHelper.BuildConnectionIdList(connections);
        }

        public Connection GetConnectionByPath(string name)
        {
            return ConnectionHelper.CreateVirtualGroup(name);
        }

        public void AssignConnections(DataSource2 dataSource, Connection[] connections)
        {
            ConnectionHelper.OpenConnections(dataSource, connections);
        }

        public bool ContainsConnection(Guid id)
        {
            return ConnectionHelper.ContainsConnection(id);
        }

        public ConnectionOpenResult OpenConnection(Connection connection, bool resolve, bool prompt)
        {
            return ConnectionHelper.GetCredentials(connection, resolve, prompt);
        }

        public String GetConnectionUri(Connection connection, bool resolve)
        {
            return ConnectionHelper.GetDomain(connection, resolve);
        }

        public string GetConnectionHostName(Connection connection, bool resolve)
        {
            return ConnectionHelper.GetPassword(connection, resolve);
        }

        public string GetConnectionDescription(Connection connection, bool resolve)
        {
            return ConnectionHelper.GetUserName(connection, resolve);
        }

        /// <summary>
        /// Passes the Guid with a null second argument. GetConnectionByKey below passes a string to
        /// a different FindConnectionById overload, and the argument type alone selects the
        /// overload.
        /// </summary>
        public Connection GetConnectionById(Guid id)
        {
            return ConnectionHelper.FindConnectionById(id, null);
        }

        public Connection GetConnectionByKey(String id)
        {
            return ConnectionHelper.FindConnectionById(id);
        }

        /// <summary>
        /// When search is the only argument, flag is true, so GetCachedConnection receives true
        /// unless the caller passes false.
        /// </summary>
        public Connection LoadConnection(String search, bool flag = true)
        {
            return ConnectionHelper.GetCachedConnection(search, flag);
        }

        public Connection[] GetConnectionsInFolder(String search)
        {
            return ConnectionHelper.GetConnectionsInGroup(search);
        }

        public Connection CloneConnection(Connection source)
        {
            return ConnectionHelper.GetParent(source);
        }

        public Connection[] GetChildConnections(Connection connection)
        {
            return ConnectionHelper.GetCredentialUsers(connection);
        }

        public Connection GetParentConnection(Connection connection)
        {
            return ConnectionHelper.GetAncestorFolder(connection);
        }

        public Connection[] GetLinkedConnections(Connection connection)
        {
            return ConnectionHelper.GetMatchingConnections(connection);
        }

        public bool CanEditConnection(Connection connection, bool flag)
        {
            return ConnectionHelper.IsType31Template(connection, flag);
        }

        public bool CanDeleteConnection(Connection connection, bool flag)
        {
            return ConnectionHelper.IsType26Template(connection, flag);
        }

        public bool CanMoveConnection(Connection connection, bool flag)
        {
            return ConnectionHelper.IsType32Template(connection, flag);
        }

        /// <summary>
        /// The silent argument goes through as the second parameter of IsType45Template, in the
        /// same position the other Can... checks use for their flag.
        /// </summary>
        public bool CanOpenConnection(Connection connection, bool silent)
        {
            return ConnectionHelper.IsType45Template(connection, silent);
        }

        public bool HasAccess(ConnectionAccessRight accessRight)
        {
            return ConnectionHelper.IsExcluded(accessRight);
        }


        public bool IsConnectionLocked(Connection connection, bool flag = false)
        {
            return ConnectionHelper.IsType25Template(connection, flag);
        }

        public bool CanShareConnection(Connection connection, bool flag)
        {
            return ConnectionHelper.IsType30Template(connection, flag);
        }

        public bool CanConnectConnection(Connection connection, bool flag)
        {
            return ConnectionHelper.IsSupportedConnection(connection, flag);
        }

        /// <summary>
        /// The mode argument goes unchanged to the helper's OpenConnection, and the
        /// ConnectionLaunchInfo it returns is handed back as is.
        /// </summary>
        public ConnectionLaunchInfo GetLaunchInfo(Connection connection, OpenConnectionMode mode)
        {
            return ConnectionHelper.OpenConnection(connection, mode);
        }

        /// <summary>
        /// The caller's three flags go first, followed by two fixed true arguments, so callers
        /// cannot change the last two values CloneConnection receives.
        /// </summary>
        public Connection ConnectWithOptions(Connection connection, bool resolve, bool option1, bool option2)
        {
            return ConnectionHelper.CloneConnection(connection, resolve, option1, option2, true, true);
        }

        /// <summary>
        /// With no destination given, AllDataSource is used. The fourth argument passed to the
        /// helper is always true.
        /// </summary>
        public void SaveConnection(DataSource2 dataSource, Connection connection, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.AllDataSource)
        {
            ConnectionHelper.SaveConnection(dataSource, connection, destination, true);
        }

        public void SetDataSource(Daldevel.RemoteDesktopManager.Business.DataSourceSettings settings)
        {
            ConnectionHelper.ApplySettings(settings);
        }

        /// <summary>
        /// The signature matches Comparison&lt;Connection&gt;, so the method group can be passed
        /// straight to Array.Sort or List&lt;T&gt;.Sort. Ordering then follows the helper's
        /// CompareConnections.
        /// </summary>
        public int CompareConnections(Connection first, Connection second)
        {
            return ConnectionHelper.CompareConnections(first, second);
        }
        /// <summary>
        /// Returns whatever bool RefreshDataSource returns. This method adds no check of its own.
        /// </summary>
        public bool CheckConnections()
        {
            return ConnectionHelper.RefreshDataSource();
        }

        public ConnectionCheckResult CheckConnection(Connection connection)
        {
            return ConnectionHelper.RefreshConnection2(connection);
        }

        /// <summary>
        /// The whole array goes to the helper in one call, and a single ConnectionCheckResult comes
        /// back for the list rather than one per connection.
        /// </summary>
        public ConnectionCheckResult CheckConnectionList(Connection[] connections)
        {
            return ConnectionHelper.RefreshConnections(connections);
        }

        /// <summary>
        /// Forwards to ReloadCurrent. Any change this makes to the shared state is seen by every
        /// instance.
        /// </summary>
        public void Refresh()
        {
            ConnectionHelper.ReloadCurrent();
        }

        /// <summary>
        /// Removal is by Guid only, so the caller does not need a Connection object.
        /// RemoveConnection above takes the object instead.
        /// </summary>
        public void DeleteConnection(Guid id)
        {
            ConnectionHelper.RemoveConnectionById(id);
        }

        /// <summary>
        /// Only calls ClearState on the helper. No other saving happens in this method.
        /// </summary>
        public void Save()
        {
            ConnectionHelper.ClearState();
        }
    }
}

using System;
using System.Linq;

namespace App.Connections
{
    public static partial class ConnectionHelper
    {
        #region Methods

        
        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="subType">Type of the sub.</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection FindConnection(string name, string subType)
        {
            var handlers = ConnectionLabels.Entries;
            foreach (var handler in handlers)
            {
                if (string.Equals(handler.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    var t = CreateConnection(handler.ConnectionType, true);
                    t.ConnectionSubType = subType;
                    return t;
                }
            }

            var groups = ConnectionTree.Entries;
            foreach (var group in groups)
            {
                if (!string.Equals(group.Name, name, StringComparison.OrdinalIgnoreCase))
                    continue;

                var t = CreateConnection(Daldevel.RemoteDesktopManager.ConnectionType.Group, true);
                t.GroupDetails.GroupType = group.GroupType;
                return t;
            }
            return null;
        }

        /// <summary>
        /// Creates a connection.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="checkTemplate">if set to <c>true</c> [check template].</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection CreateConnection(Daldevel.RemoteDesktopManager.ConnectionType type = Daldevel.RemoteDesktopManager.ConnectionType.RDPConfigured, bool checkTemplate = false)
        {
            if (checkTemplate)
            { 
                var conn2 = TemplateManager.OpenConnection(type, string.Empty, true, string.Empty);
                if (conn2 != null)
                {
                    return conn2;
                }
            }

            var conn = new Daldevel.RemoteDesktopManager.Business.Connection();
            conn.ConnectionType = type;

            ApplyDefaultApplications(conn, type);
            return conn;
        }


        /// <summary>
        /// Creates a link connection from the holder.
        /// </summary>
        /// <param name="holder">The holder.</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection CreateFromHolder(ConnectionFilter holder)
        {
            if (holder == null)
                return null;

            return GetOrCreateConnection(holder.GroupName, string.Empty, Daldevel.RemoteDesktopManager.ConnectionType.Link);
        }

        /// <summary>
        /// Creates the group.
        /// </summary>
        /// <param name="groupName">Name of the folder.</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection CreateConnectionInGroup(string groupName)
        {
            var newconn = CreateConnection(Daldevel.RemoteDesktopManager.ConnectionType.Group, false);
            newconn.Group = groupName;
            
            if (string.IsNullOrEmpty(newconn.Group))
            {
                newconn.Group = groupName;
            }

            return newconn;
        }

        /// <summary>
        /// Creates the connection.
        /// </summary>
        /// <param name="groupName">Group of the connection.</param>
        /// <param name="template">Name of the template.</param>
        /// <param name="connectionType">Type of the connection.</param>
        public static Daldevel.RemoteDesktopManager.Business.Connection GetOrCreateConnection(string groupName, string template, Daldevel.RemoteDesktopManager.ConnectionType connectionType)
        {
            /*
             * IF template not String.Empty ? not null find the template in templates folders and if not apply guid on top of it
             * 
             * ELSE IF and templates count = 0 create a new templates
             */
            if (IsReady == false)
            {
                if (OfflineManager.IsOnlineRequested == false)
                {
                    return null;
                }
            }


            Daldevel.RemoteDesktopManager.Business.Connection connection = null;

            if (template == string.Empty)
                connection = CreateConnection(connectionType, true);
            else if (template != null)
                connection = TemplateManager.CloneConnectionTemplate(template);
            else if (AppConfig.ActionQueueSettings.Templates.Count == 0)
                connection = CreateConnection(connectionType, true);
            // PURPOSELY NO ELSE STATEMENT !!! (fall through)

            if (connection == null)
            {
                connection = TemplateManager.SelectTemplate();
                if (connection == null)
                    return null;
            }

            if (string.IsNullOrEmpty(connection.Group))
            {
                connection.Group = groupName;
            }

            TemplateManager.InitializeTemplateCopy(connection);

            return connection;
        }

        /// <summary>
        /// Creates the local group connection.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection GetOrCreateGroupConnection(string groupName)
        {
            var group = GetOrCreateConnection(groupName, string.Empty, Daldevel.RemoteDesktopManager.ConnectionType.Group);
            return group;
        }

        /// <summary>
        /// Gets the unique connection id.
        /// </summary>
        /// <param name="conns">The conns.</param>
        /// <returns></returns>
        public static string BuildConnectionIdList(Daldevel.RemoteDesktopManager.Business.Connection[] conns)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(conns))
            {
                return string.Empty;
            }

            var sb = new System.Text.StringBuilder();
            foreach (var conn in conns)
            {
                if (conn.UpdateDateTime.HasValue)
                    sb.Append(conn.UpdateDateTime);
                else if (conn.CreationDateTime.HasValue)
                    sb.Append(conn.CreationDateTime);
                else
                    sb.Append(conn.ID);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Creates a VIRTUAL local group connection.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection CreateVirtualGroup(string groupName)
        {
            var group = CreateConnectionInGroup(groupName);
            if (group == null)
            {
                return null;
            }
            group.Name = AppPaths.GetFileExtension(groupName);
            group.Group = groupName;
            group.GroupDetails.IsVirtual = true;
            return group;
        }

        /// <summary>
        /// Saves the connection.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="destination">The destination.</param>
        /// <returns></returns>
        public static bool SaveConnection(DataSource2 dataSource, Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.ConnectionDataSourceDestination destination = Daldevel.RemoteDesktopManager.ConnectionDataSourceDestination.None)
        {
            if (OfflineManager.IsOnlineRequested == true)
            {
                if (OfflineManager.IsOfflineEnabled == false)
                {
                    return false;
                }
                connection.UpdatedBy = SecurityContext.WindowsUserName;
                connection.UpdateDateTime = DateTime.Now;        
                connection.OfflineAction = Daldevel.RemoteDesktopManager.OfflineAction.Delete;
                OfflineManager.StoreConnectionOffline(connection, dataSource, false);
                connectionCache2.RemoveConnection(connection);
                ConnectionLogHelper.LogEntryDeleted(connection);

                connection.Dispose();
                AppServices.Dialogs.Transactions.StartTimer(true);
                return false;
            }

            if (IsReady == false)
                return false;
            
            connectionCache2.RemoveConnection(connection);

            switch (destination)
            {
                // None
                case Daldevel.RemoteDesktopManager.ConnectionDataSourceDestination.None:
                    if (AdminOverrides.IsUsingLocalStore)
                        dataSource = AdminOverrides.LocalDataSource;
                    break;
                    // Remote
                case Daldevel.RemoteDesktopManager.ConnectionDataSourceDestination.Remote:
                    dataSource = CurrentDataSource;
                    break;
            }

            var wasSuccess = dataSource.DeleteConnection(connection);

            if (wasSuccess != true)
                return false;

            ConnectionLogHelper.LogEntryDeleted(connection);
            connection.Dispose();

            // Didn't work here with soft delete, when it is using only one file like SQL, XML, etc.
            if (dataSource.IsSingleFileStore == false)
                ResetConnectionCounts();
            
            ConnectionEvents.RaiseConnectionsChanged(CurrentDataSource, ActiveConnections, ConnectionCount);

            return true;
        }

        /// <summary>
        /// Removes the connection.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        /// <param name="connection">The connection.</param>
        public static bool RemoveConnection(DataSource2 dataSource, Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (IsReady == false)
            {
                if (OfflineManager.IsOnlineRequested == false || OfflineManager.IsOfflineEnabled == false)
                    return false;
            }

            connectionCache2.RemoveConnection(connection);
            ConnectionLogHelper.LogEntryShortcutDeleted(connection);
            ConnectionTree.RemoveFromGroup(connection, connection.GroupMain);
            SaveConnection(dataSource, connection, Daldevel.RemoteDesktopManager.ConnectionDataSourceDestination.None, true);
            connection.Dispose();
            return true;
        }

        /// <summary>
        /// Gets the sibling main group names.
        /// </summary>
        /// <param name="conns">The conns.</param>
        /// <returns></returns>
        public static string[] GetGroupNames(Daldevel.RemoteDesktopManager.Business.Connection[] conns)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(conns))
            {
                return new string[0];
            }

            var items = new System.Collections.Hashtable();

            foreach (var conn in conns)
            {
                var group = conn.GroupMain;
                if (!items.ContainsKey(group))
                    items.Add(group, group);
            }
            return System.Linq.Enumerable.ToArray(items.Keys.OfType<string>());
        }

        /// <summary>
        /// Checks the or update existing connection.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public static bool ContainsConnection(System.Guid id)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(ActiveConnections))
                return false;

            foreach (var connection in ActiveConnections)
            {
                if (connection.ID == id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static string GetConnectionString(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            var dataConnectionString = GetDataConnectionString(connection, decrypt);
            if (dataConnectionString == null)
                return null;

            return dataConnectionString.ConnectionString;
        }

        /// <summary>
        /// Creates the credential helper.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <param name="replaceVariable">if set to <c>true</c> [replace variable].</param>
        /// <returns></returns>
        public static ConnectionOpenResult GetCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt, bool replaceVariable)
        {
            if (connection == null)
                return new ConnectionOpenResult();

            if (connection.AllowPasswordVariable)
            {
                connection = connection.CloneLive(true, true);
                connection.AllowPasswordVariable = false;
            }

            if (decrypt)
            {
                connection = OpenConnection(connection, false, true);
                if (connection == null)
                    return new ConnectionOpenResult();
            }

            return new ConnectionOpenResult
            {
                UserName = ConnectionLabels.GetUserName(connection, replaceVariable),
                Domain = ConnectionLabels.GetDomain(connection, replaceVariable),
                Password = ConnectionLabels.GetPassword(connection, replaceVariable)
            };
        }
        /// <summary>
        /// Gets the connection string object.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.DataConnectionString GetDataConnectionString(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            if (connection == null)
                return null;

            if (decrypt)
            {
                connection = OpenConnection(connection, false, true);
                if (connection == null)
                    return null;
            }
            var connectionString = ConnectionLabels.GetDataConnectionString(connection, decrypt);
            return connectionString;
        }

        /// <summary>
        /// Gets the private key.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.DataPrivateKey GetPrivateKey(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            if (connection == null)
                return null;

            if (decrypt)
            {
                connection = OpenConnection(connection, false, true);
                if (connection == null)
                    return null;
            }
            
            return ConnectionLabels.GetPrivateKey(connection, decrypt);
        }

        /// <summary>
        /// Gets the domain.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static string GetDomain(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            if (connection == null)
                return null;

            if (decrypt)
            {
                connection = OpenConnection(connection, false, true);
                if (connection == null)
                    return null;
            }

            return ConnectionLabels.GetDomain(connection, decrypt);
        }

        /// <summary>
        /// Gets the encrypted password.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static string GetDecryptedPassword(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            if (connection == null)
                return null;

            if (decrypt)
            {
                connection = OpenConnection(connection, false, true);
                if (connection == null)
                    return null;
            }

            var encryptionKey = ConnectionLabels.GetEncryptedPassword(connection);
            return VariableExpander.ExpandVariablesNoEnvironment(encryptionKey, false, connection, 0);
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static string GetPassword(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            if (connection == null)
                return null;

            if (connection.AllowPasswordVariable)
            {
                connection = connection.CloneLive(true, true);
                connection.AllowPasswordVariable = false;
            }

            if (decrypt)
            {
                connection = OpenConnection(connection, false, true);
                if (connection == null)
                    return null;
            }

            return ConnectionLabels.GetPassword(connection, decrypt);
        }

        /// <summary>
        /// Gets the software serials.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <returns></returns>
        public static string GetSoftwareSerial(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
                return null;

            var value = GetSingleLine(connection.Name, connection.DataEntry.SoftwareSerials);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// Gets the host name.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static string GetHostName(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            if (connection == null)
                return null;

            if (decrypt)
            {
                connection = OpenConnection(connection, false, false);
                if (connection == null)
                    return null;
            }

            return ConnectionLabels.GetHostName(connection);
        }

        /// <summary>
        /// Gets the connection user.
        /// </summary>
        /// <param name="connection">The conn.</param>
        /// <param name="decrypt">if set to <c>true</c> [decrypt].</param>
        /// <returns></returns>
        public static string GetUserName(Daldevel.RemoteDesktopManager.Business.Connection connection, bool decrypt)
        {
            if (connection == null)
                return null;

            if (decrypt)
            {
                connection = OpenConnection(connection, false, true);
                if (connection == null)
                    return null;
            }

            return ConnectionLabels.GetUserName(connection, decrypt);
        }
        
        /// <summary>
        /// Gets the single connection by id.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection FindConnectionById(string guid)
        {
            System.Guid result;
            if (System.Guid.TryParse(guid, out result) == false)
                return null;

            return FindConnectionById(result);
        }

        /// <summary>
        /// Gets the single connection by id.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="mainGroupName">Group connection is should be in</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection FindConnectionById(System.Guid guid, string mainGroupName = null)
        {
            var conns = AllConnections;
            foreach (var conn in conns)
            {
                if (conn == null)
                    continue;
                if (conn.ID == guid && (mainGroupName == null || conn.GroupMain == mainGroupName))
                    return conn;

                foreach (var child in conn.Children)
                {
                    if (child == null)
                        continue;
                    if (child.ID == guid)
                    {
                        return child;
                    }
                }
            }
            
            if (AdminOverrides.HasOfflineData)
            {
                var connection = AdminOverrides.FindConnectionById(guid, mainGroupName);
                if (connection != null)
                {
                    return connection;
                }
            }

            if (QuickConnectLauncher.LinkedConnections != null)
            {
                foreach (var conn in QuickConnectLauncher.LinkedConnections)
                {
                    if (conn == null)
                        continue;
                    if (conn.ID == guid)
                    {
                        return conn;
                    }

                    foreach (var child in conn.Children)
                    {
                        if (child == null)
                            continue;
                        if (child.ID == guid)
                        {
                            return child;
                        }
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Resolve using a weak reference or get the value from the dictionary and reset the weak reference
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cacheOnly"></param>
        /// <returns></returns>
		public static Daldevel.RemoteDesktopManager.Business.Connection GetCachedConnection(string id, bool cacheOnly = true)
		{
			if (id == null)
			{
				if (cacheOnly)
					return null;

                if (cachedConnection == null)
                {
                    cachedConnection = CreateVirtualGroup(null);
                }
					
				return cachedConnection;
			}

			Daldevel.RemoteDesktopManager.Business.Connection conn = GetCachedConnection(connectionCache, id);

			if (conn != null)
				return conn;

			System.Collections.Generic.Dictionary<string, Daldevel.RemoteDesktopManager.Business.Connection> connectionsById;
			try
			{
				connectionsById = ConnectionsById;
			}
			catch (System.Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return null;
			}

			try
			{
				if (connectionsById.ContainsKey(id))
					conn = connectionsById[id];
			}
			catch (System.ArgumentNullException)
			{
				return null;
			}
			if (conn != null)
			{
				CacheConnectionReference(connectionCache, id, conn);
				return conn;
			}

			// If it reach here, it means that the cache is STALE and we need to find the object in the other way
			if (cacheOnly)
				return null;

			return GetOrCreateConnection(id);
		}

        /// <summary>
        /// Gets the connections in group.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public static Daldevel.RemoteDesktopManager.Business.Connection[] GetConnectionsInGroup(string groupName)
        {
            var conns = AllConnections;
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(conns))
                return new Daldevel.RemoteDesktopManager.Business.Connection[0];

            var connections = new System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Connection>();
            foreach (var conn in conns)
            {
				if (conn != null)
				{
					if (conn.ConnectionType == Daldevel.RemoteDesktopManager.ConnectionType.Group)
					{
						if (conn.GroupMain == groupName)
						{
							connections.Add(conn);
						}
					}
				}
            }

            return connections.ToArray();
        }
        #endregion
	}
}

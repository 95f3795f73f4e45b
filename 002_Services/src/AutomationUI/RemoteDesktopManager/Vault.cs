/*
 * Builds read-only views of the shared connection cache (connectionCache2) and of
 * ActiveConnections. Each view filters the list with a predicate and copies the result into a new
 * array, and the counters sit on static fields with private setters. SaveConnection takes one of
 * two routes. When OfflineManager.IsOnlineRequested is set, it stores the connection offline.
 * Otherwise, when the helper is ready and the current data source is not expired, it replaces any
 * cached entry with the same ID, stamps creator and time, and passes the connection to
 * ApplyDataSourceState and AddAttachment. The predicates return false for null or empty input, and
 * several ask OpenedConnectionTracker whether a connection has an open remote app.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

namespace App.Connections
{
    public static partial class ConnectionHelper
    {
        public static int DocumentCount
        {
            get
            {
                return connectionSerial;
            }
            private set
            {
                connectionSerial = value;
            }
        }

        /// <summary>
        /// Each read filters the cache again and returns a new array, so callers get a snapshot
        /// that later cache changes do not update.
        /// </summary>
        public static Connection[] FilteredConnections { get { return connectionCache2.ConnectionList.Where(CanDuplicateConnection).ToArray(); } }

        /// <summary>
        /// Adds six counters; ItemCount, GroupCount and SessionScriptToolCount are not part of the
        /// total.
        /// </summary>
        public static int ConnectionCount { get { return SessionCount + DataEntryCount + CredentialCount + SubConnectionCount + DocumentCount + ContactCount; } }

        public static Connection[] VpnSessionConnections
        {
            get
            {
                // Gathers the session connections that VPN-enabled connections point to, rather
                // than the VPN-enabled connections themselves.
                List<Connection> vpnConnections = new List<Connection>();
                foreach (Connection connection in connectionCache2.ConnectionList)
                {
                    // Shared templates, favorites, connections with VPN mode None and those
                    // without an ExistingSessionID are skipped before any lookup.
                    if (connection.SharedTemplate)
                        continue;
                    if (connection.ConnectionType == ConnectionType.Favorite)
                        continue;
                    if (connection.VPN.Mode == VPNMode.None)
                        continue;
                    if (string.IsNullOrEmpty(connection.VPN.ExistingSessionID))
                        continue;
                    Connection existingSession = FindConnectionById(connection.VPN.ExistingSessionID);
                    // An ID that resolves to nothing is skipped instead of adding a null entry.
                    if (existingSession == null)
                        continue;
                    // If connections A and B both name session "x", the session is added once, as
                    // judged by the list's equality check.
                    if (vpnConnections.IndexOf(existingSession) < 0)
                    {
                        vpnConnections.Add(existingSession);
                    }
                }

                return vpnConnections.ToArray();
            }
        }

        public static int GroupCount
        {
            get
            {
                return dataSourceSerial;
            }
            private set
            {
                dataSourceSerial = value;
            }
        }

        public static Connection[] ArrayPredicateConnections
        {
            get
            {
                return ActiveConnections.Where(CanExportConnection).ToArray();
            }
        }

        public static Dictionary<string, Connection> ConnectionsById
        {
            get 
            { 
                // Returns whatever dictionary the cache exposes as ConnectionsByGroup; no copy is
                // made here.
                return connectionCache2.ConnectionsByGroup; 
            }
        }
        
        public static bool HasAdvancedDataSource { 
            get 
            {
                // With no current data source this reports false instead of throwing.
                if (CurrentDataSource == null)
                    return false;

                return CurrentDataSource.IsAdvancedDataSource;
            } 
        }

        public static bool IsInLogOffState
        {
            get
            {
                return isRefreshing;
            }
            private set
            {
                isRefreshing = value;
            }
        }

        public static bool IsReady
        {
            get
            {
                return isLoaded;
            }
            set
            {
                isLoaded = value;
            }
        }

        public static bool IsAvailable2
        {
            get
            {
                // Once IsReady is true this is always true; before that it follows
                // OfflineManager.IsOnlineRequested.
                if (!IsReady)
                    return OfflineManager.IsOnlineRequested;

                return true;
            }
        }

        public static int ItemCount
        {
            get
            {
                return sharedTemplateCount;
            }
            private set
            {
                sharedTemplateCount = value;
            }
        }

        public static int SessionCount
        {
            get
            {
                return lockDepth;
            }
            private set
            {
                lockDepth = value;
            }
        }

        public static int SessionScriptToolCount
        {
            get
            {
                return revision;
            }
            private set
            {
                revision = value;
            }
        }

        public static Connection[] SafeConnections
        {
            get
            {
                try
                {
                    return connectionCache2.ConnectionList.Where(IsNonSharedWebTemplate).ToArray();
                }
                catch (NullReferenceException)
                {
                    // A NullReferenceException raised while filtering, such as when
                    // connectionCache2 or its list is null, yields an empty array instead of
                    // propagating.
                    return new Connection[0]; 
                }
            }
        }

        public static Connection[] ValidConnections
        {
            get
            {
                // The filters run in sequence, so CredentialService.IsAccessible only sees
                // connections that passed IsNotSharedTemplate; both checks must hold.
                return connectionCache2.ConnectionList.Where(IsNotSharedTemplate).Where(CredentialService.IsAccessible).ToArray();
            }
        }

        public static Connection[] ConnectionsMatching
        {
            get
            {
                return connectionCache2.ConnectionList.Where(IsNotSharedItem).Where(CredentialService.IsAllowed).ToArray();
            }
        }

        public static Connection[] DocumentConnections
        {
            get
            {
                List<Connection> documentConnections = new List<Connection>();
                foreach (Connection connection in ActiveConnections)
                {
                    if (connection.SharedTemplate)
                        continue;

                    // Keeps only Document connections whose document type is KeePassItem; shared
                    // templates were already dropped above.
                    if (connection.ConnectionType == ConnectionType.Document && connection.Document.DocumentType == DocumentConnectionType.KeePassItem)
                    {
                        documentConnections.Add(connection);
                    }
                }

                return documentConnections.ToArray();
            }
        }

        public static int SubConnectionCount
        {
            get
            {
                return version;
            }
            private set
            {
                version = value;
            }
        }

        public static Connection[] MatchingConnections
        {
            get
            {
                return ActiveConnections.Where(CanEditGroup).ToArray();
            }
        }

        public static Connection[] PredicateConnections
        {
            get
            {
                return connectionCache2.ConnectionList.Where(CanRefreshGroup).ToArray();
            }
        }

        public static void SaveConnection(DataSource2 dataSource, Connection connection, bool sharedTemplate)
        {
            // With admin overrides on, the caller's dataSource is replaced in both the offline and
            // the online paths.
            if (AdminOverrides.IsEnabled)
            {
                dataSource = AdminOverrides.OverrideDataSource;
            }

            // The offline branch always ends with a return, so when offline mode is disabled the
            // connection is not saved at all.
            if (OfflineManager.IsOnlineRequested)
            {
                if (OfflineManager.IsOfflineEnabled)
                {
                    connection.CreatedBy = SecurityContext.WindowsUserName;
                    connection.CreationDateTime = DateTime.Now;
                    connection.OfflineAction = OfflineAction.AddOrUpdate;

                    // With admin overrides, only ApplyDataSourceState runs; the offline store and
                    // the cache add are skipped, yet the tree is still refreshed.
                    if (AdminOverrides.IsEnabled)
                    {
                        ApplyDataSourceState(connection, dataSource);
                    }
                    else
                    {
                        OfflineManager.StoreConnectionOffline(connection, dataSource, false);
                        connectionCache2.AddConnection(connection);
                    }

                    ((ConnectionFilter)AppServices.Dialogs.MainForm).RefreshTree(false);
                }

                return;
            }

            // Before IsReady is set, the save is dropped silently.
            if (!IsReady) return;
            if (OfflineManager.IsOnlineRequested) return;
            // An expired data source shows a message and stops before the cache is touched.
            if (CurrentDataSource.IsExpired)
            { 
                AppServices.Dialogs.ShowExpiredMessage();

                return;
            }

            // The cached entry with the same ID is removed and disposed first, so the cache holds
            // the new object in place of the old one.
            Connection existingConnection = FindConnectionById(connection.ID, null);
            if (existingConnection != null)
            {
                connectionCache2.RemoveConnection(existingConnection);
                existingConnection.Dispose();
            }

            connection.SharedTemplate = sharedTemplate;
            connection.CreatedBy = SecurityContext.WindowsUserName;
            connection.CreationDateTime = DateTime.Now;
            if (!AdminOverrides.IsEnabled)
            {
                // Shared templates are not put in the cache but are still queued for update.
                if (!sharedTemplate)
                {
                    connectionCache2.AddConnection(connection);
                }
                OfflineManager.QueueConnectionUpdate(connection);
            }
            // Every save that reaches this point applies the data source state, with or without
            // admin overrides, and then adds attachments from EmbeddedDataInfo.
            ApplyDataSourceState(connection, dataSource);
            AddAttachment(connection, connection.EmbeddedDataInfo, dataSource);
        }

        /// <summary>
        /// Null on either side is never equal. The same reference is always equal. Otherwise
        /// DataSourceID and ID must both match. If each connection sits in exactly one group that
        /// suffices; if either is in several groups, GroupMain decides.
        /// </summary>
        public static bool IsSameConnection(Connection first, Connection second)
        {
            if (first == null || second == null)
                return false;

            if (first == second)
                return true;

            if (first.DataSourceID != second.DataSourceID || first.ID != second.ID)
            { 
                return false;
            }

            if (first.Groups.Length == 1 && second.Groups.Length == 1)
            {
                return true;
            }

            return first.GroupMain == second.GroupMain;
        }

        public static bool IsSessionConnection(Connection connection)
        {
            return IsSessionConnection(new Connection[] { connection });
        }

        public static bool IsSessionConnection(Connection[] connections)
        {
            if (connections == null || connections.Length < 1)
                return false;

            // Only the first element is examined; it counts if it has an open remote app or is a
            // Favorite.
            return OpenedConnectionTracker.HasOpenRemoteApp(connections[0]) || (connections[0].ConnectionType == ConnectionType.Favorite);
        }

        public static bool AnyIsSessionConnection(Connection[] connections)
        {
            if (connections == null || connections.Length < 1)
                return false;

            // Unlike IsSessionConnection, this checks every element, but it ignores the Favorite
            // type.
            foreach (Connection connection in connections)
            {
                if (OpenedConnectionTracker.HasOpenRemoteApp(connection))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasAnyMatch(Connection[] connections)
        {
            if (connections == null || connections.Length < 1)
                return false;

            return connections.Any(IsFolderConnection);
        }

        public static bool HasAnyTemplate(Connection[] connections)
        {
            if (connections == null || connections.Length < 1)
                return false;

            return connections.Any(IsFolderSupported);
        }
        public static bool HasAnyRecord(Connection[] connections)
        {
            if (connections == null || connections.Length < 1)
                return false;

            return connections.Any(IsSpecialSubMode);
        }

        public static bool IsStandaloneConnection(Connection connection)
        {
            if (connection == null)
                return false;

            return IsStandaloneConnection(new Connection[] { connection });
        }

        public static bool IsStandaloneConnection(Connection[] connections)
        {
            // True only for an array of exactly one element that has an open remote app and is not
            // a Group; two open connections give false.
            if (connections != null && connections.Length == 1 && OpenedConnectionTracker.HasOpenRemoteApp(connections[0]))
            {
                return connections[0].ConnectionType != ConnectionType.Group;
            }

            return false;
        }

        public static bool HasAnyConnection(Connection[] connections)
        {
            // ArrayUtils.IsNullOrEmpty serves as the same null-or-empty guard the other predicates
            // write out by hand.
            if (ArrayUtils.IsNullOrEmpty(connections))
                return false;

            return connections.Any(IsSubTypeSupported);
        }

        public static Connection CloneConnection(Connection connection, bool keepId)
        {
            // A null input gives null instead of a clone; keepId is passed through to Clone
            // unchanged.
            if (connection == null)
                return null;

            Connection clone = connection.Clone(keepId);

            return clone;
        }

        public static void RemoveConnection(Connection connection)
        {
            if (connection == null)
                return;

            // Only asks OpenedConnectionTracker to close the opened connection by ID; the cache is
            // not changed here.
            OpenedConnectionTracker.CloseConnection(connection.ID);
        }

        public static Connection[] GetAllConnections()
        {
            List<Connection> connections = new List<Connection>();
            // Copies the ActiveConnections that pass IsInMainGroup into a new list, so the
            // returned array does not follow later changes.
            connections.AddRange(ActiveConnections.Where(IsInMainGroup));

            return connections.ToArray();
        }
    }
}

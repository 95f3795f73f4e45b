/*
 * Loads, refreshes, clones, saves and opens connections for the current data source. These methods
 * act on shared static state: the connection cache, the current data source and lastConnectionId.
 * Opening goes through an optional confirmation and selection step, then opens each connection
 * with its own copy of the parameters. Cloning prepares a connection for launch by resolving VPN,
 * overrides, credentials and variables. The refresh methods reload the data source first and then
 * look connections up again by ID, so callers get the current instances. ClearState resets
 * lastConnectionId so that the next offline load is no longer skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
    public static partial class ConnectionHelper
    {
        public static ConnectionLaunchInfo OpenConnections(Connection[] connections, OpenConnectionParameter parameter)
        {
            // A null or empty array returns null before any dialog is shown.
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return null;
            }

            // The confirmation is asked only when the count is strictly greater than the
            // configured threshold and the warning setting is on. With a threshold of 10, eleven
            // connections prompt and ten do not.
            if (connections.Length > AppConfig.ActionQueueSettings.MultiOpenConnectionWarningCount)
            {
                if (AppConfig.ActionQueueSettings.MultiOpenConnectionWarning)
                {
                    if (!AppServices.Dialogs.Confirm(string.Format(ErrorMessages.ConfirmOpenMultiSessions, connections.Length), false))
                    {
                        return null;
                    }
                }
            }

            // After a selection is made, the mode is reset to Default so the copied parameters do
            // not prompt again for each connection. A null selection cancels the whole open.
            if (parameter.Mode == OpenConnectionMode.PromptForConnections)
            {
                Connection[] selectedConnections = GetNoConnections(connections);
                if (selectedConnections == null)
                {
                    return null;
                }

                parameter.Mode = OpenConnectionMode.Default;
                connections = selectedConnections;
            }

            ConnectionLaunchInfo launchInfo = null;
            foreach (var connection in connections)
            {
                // Each connection gets its own copy of the parameters, so changes made while
                // opening one do not carry over to the next.
                var connectionParameter = parameter.Copy();
                // Only the launch info of the last connection opened is returned.
                launchInfo = OpenConnection(connection, connectionParameter);
                if (connections.Length > 1)
                {
                    // The configured interval is scaled by 1000, and 500 is used when it is zero.
                    // A setting of 2 waits 2000 between launches. A single connection never waits.
                    int waitInterval = AppConfig.ActionQueueSettings.BatchOpenWaitInterval * 1000;
                    if (waitInterval == 0)
                    {
                        waitInterval = 500;
                    }

                    AppServices.Dialogs.Sleep(waitInterval);
                }

                // Pending Windows messages are processed between launches so the UI stays
                // responsive during a batch.
                Application.DoEvents();
            }

            return launchInfo;
        }

        public static bool LoadOfflineDataSource(DataSource2 dataSource, bool forceReload = false)
        {
            ConnectionScope context = new ConnectionScope();
            context.session = dataSource;
            UpdateSecurityProvider(context.session);

            // The load is skipped and false is returned only when this data source's ID matches
            // lastConnectionId and no reload is forced. Every other outcome, including the early
            // exits below, returns true.
            if (lastConnectionId != context.session.ID.ToString() || forceReload)
            {
                // With no offline file and no offline support, there is nothing to load, and the
                // load is still reported as done.
                if (!File.Exists(OfflineManager.GetOfflineFilePath(context.session)) && !context.session.SupportOfflineMode)
                {
                    return true;
                }

                if (!OfflineManager.IsOfflineModeAllowed(OfflineMode.OfflineData))
                {
                    return true;
                }

                using (Profiler.BeginProfile(StringTable.ReadString(6702), true, ProfilerLevel.Normal))
                {
                    var offlineConnections = OfflineManager.LoadOfflineConnections(context.session).ToList();

                    // Only connections that pass IsNotSharedNonGroup go into the cache. Shared
                    // templates are routed to TemplateManager, and the first shared folder becomes
                    // the current connection.
                    var openableConnections = offlineConnections.Where(IsNotSharedNonGroup).ToArray();
                    if (forceReload)
                    {
                        // On a forced reload the cache is emptied first, so the added connections
                        // replace the old ones instead of joining them.
                        connectionCache2.ClearConnections();
                    }

                    connectionCache2.AddConnections(FilterConnections(openableConnections, true));
                    // Every cached connection is added to the scope, including any that were
                    // already in the cache before this call when the reload is not forced.
                    connectionCache2.ConnectionList.ForEach(context.AddSession);
                    TemplateManager.SharedTemplates.AddRange(offlineConnections.Where(IsSharedTemplate));
                    CurrentConnectionState.CurrentConnection = offlineConnections.FirstOrDefault(IsSharedFolder);

                    ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(6763), connectionCache2.ConnectionCount), DebugLevel.DataSource, false);

                    if (context.session.SupportIntelligentCaching)
                    {
                        if (context.session.SessionCachingType == SessionCachingType.Deterministic)
                        {
                            ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(6792), StringUtils.ByteArrayToHexString(context.session.CachingKey)), DebugLevel.DataSource, false);
                        }
                    }
                }

                return true;
            }

            return false;
        }

        public static Connection[] CloneConnections(Connection[] connections, bool resolveCredentials, bool validateHosts, bool applyVpn, bool applyOverrides)
        {
            // Each connection is cloned with clone set to true. A null entry, or one that fails
            // host validation, comes back as null, so the result can hold null elements in the
            // same positions.
            List<Connection> clonedConnections = new List<Connection>();
            foreach (var connection in connections)
            {
                Connection clonedConnection = CloneConnection(connection,
                    resolveCredentials, validateHosts,
                    applyVpn, true, applyOverrides);
                clonedConnections.Add(clonedConnection);
            }

            return clonedConnections.ToArray();
        }

        public static Connection CloneConnection(Connection connection, bool resolveCredentials, bool validateHosts, bool applyVpn, bool clone = true, bool applyOverrides = true)
        {
            if (connection == null)
            {
                return null;
            }

            // With clone set to false, the caller's object is changed in place by the steps below.
            if (clone)
            {
                connection = connection.Duplicate(null);
            }

            if (applyVpn)
            {
                if (connection.VPN.Mode == VPNMode.Automatic)
                {
                    VpnHelper.PrepareVpn(connection);
                }
            }

            OverrideApplier.ApplyOverrides(connection, OverrideMode.Open, applyOverrides);

            if (resolveCredentials)
            {
                // Credentials are resolved for the main, gateway, data entry and PuTTY proxy
                // destinations. VPN credentials are resolved only when the VPN application is
                // neither Existing nor Custom.
                CredentialResolver.ResolveCredentials(connection, connection.CredentialConnectionID,
                    CredentialRepositoryDestination.Default, null, CredentialResolveMode.FileSystem);
                if (connection.VPN.Application != VPNApplication.Existing && connection.VPN.Application != VPNApplication.Custom)
                {
                    CredentialResolver.ResolveCredentials(connection, connection.VPN.VPNCredentialConnectionID,
                        CredentialRepositoryDestination.Vpn, connection.VPN.PrivateVaultSearchString, CredentialResolveMode.FileSystem);
                }

                CredentialResolver.ResolveCredentials(connection, connection.RDP.GatewayCredentialConnectionID,
                    CredentialRepositoryDestination.Gateway, null, CredentialResolveMode.FileSystem);
                CredentialResolver.ResolveCredentials(connection, connection.DataEntry.CredentialConnectionID,
                    CredentialRepositoryDestination.DataEntry, null, CredentialResolveMode.FileSystem);
                CredentialResolver.ResolveCredentials(connection, connection.Putty.ProxyCredentialConnectionID,
                    CredentialRepositoryDestination.PuttyProxy, null, CredentialResolveMode.FileSystem);
            }

            if (validateHosts)
            {
                // A failed check of the alternate hosts makes the whole clone return null, after
                // overrides and credentials have already been applied to the copy.
                if (!ValidateAlternateHosts(connection))
                {
                    return null;
                }
            }

            ApplyRdpDisplaySettings(connection);
            ProcessPrivateKeyConnection(connection);
            ApplyDomainOverride(connection);
            NormalizeHostUserName(connection);

            // The after-connection typing macro is saved before expansion and written back
            // afterwards, so the macro reaches the returned connection without variable expansion.
            var typingMacro = connection.Events.AfterConnectionTypingMacro;
            var expandedConnection = VariableExpander.ExpandConnection(false, false, connection, 0);
            expandedConnection.Events.AfterConnectionTypingMacro = typingMacro;
            return expandedConnection;
        }

        public static bool RefreshDataSource()
        {
            // In the log-off state the connections are refreshed and true is returned, without
            // refreshing the session or assigning data source IDs.
            if (IsInLogOffState)
            {
                RefreshConnections(true);
                return true;
            }

            var hasRefreshed = RefreshSession(CurrentDataSource);

            // When the upgrader reports work done, the session is refreshed a second time so the
            // cache reflects the upgraded data. hasRefreshed then takes the result of that second
            // refresh.
            if (ConnectionUpgrader.UpgradeWithProgress(AppSettings.CurrentDataSource, CurrentConnectionState.CurrentConnection, ActiveConnections))
            {
                hasRefreshed = RefreshSession(CurrentDataSource);
            }

            if (hasRefreshed)
            {
                ChangeNotifier.NotifyConnectionsChanged(connectionCache2.GetCachedArray());

                if (AdminOverrides.IsLoaded)
                {
                    ChangeNotifier.NotifyActiveConnectionsChanged(AdminOverrides.ActiveConnections);
                }
            }

            // IDs are stamped on all connections even when nothing was refreshed.
            AssignDataSourceId();

            // A pending offline sync is also reported as a refresh, so callers update while
            // changes are being synced.
            return hasRefreshed || OfflineManager.IsSyncingChanges;
        }

        public static ConnectionCheckResult RefreshConnection2(Connection connection)
        {
            if (connection == null)
            {
                var hasRefreshed = RefreshDataSource();
                return new ConnectionCheckResult(hasRefreshed);
            }
            else if (connection.Parent != null)
            {
                ConnectionCheckResult parentResult = RefreshConnections(new[] { connection.Parent });
                bool hasRefreshed = parentResult.HasRefreshed;
                return new ConnectionCheckResult(hasRefreshed, FindConnectionById(connection.ID, connection.GroupMain));
            }
            else
            {
                return RefreshConnections(new[] { connection });
            }
        }

        public static ConnectionCheckResult RefreshConnections(Connection[] connections)
        {
            bool hasRefreshed = RefreshDataSource();

            var refreshedConnections = new List<Connection>();
            foreach (var connection in connections)
            {
                // Virtual groups are passed through unchanged instead of being looked up by ID.
                // Any other connection not found after the refresh is dropped, so the result can
                // be shorter than the input.
                if (connection.ConnectionType == ConnectionType.Group && connection.GroupDetails.IsVirtual)
                {
                    refreshedConnections.Add(connection);
                }
                else
                {
                    var refreshedConnection = FindConnectionById(connection.ID, connection.GroupMain);
                    if (refreshedConnection != null)
                    {
                        refreshedConnections.Add(refreshedConnection);
                    }
                }
            }

            return new ConnectionCheckResult(hasRefreshed, refreshedConnections.ToArray());
        }

        public static void ResetState()
        {
            ResetConnectionCounts();
        }

        public static void ReloadCurrent()
        {
            ConnectDataSource(CurrentDataSource);
            AppSettings.Reload();
        }

        public static void AssignDataSourceId()
        {
            // Every connection gets the current data source's ID, including those loaded from an
            // offline file.
            foreach (var connection in AllConnections)
            {
                connection.DataSourceID = CurrentDataSource.ID;
            }
        }

        public static void ClearState()
        {
            // Clearing lastConnectionId means the next LoadOfflineDataSource call no longer
            // matches it, so the offline data loads again.
            lastConnectionId = null;
            CurrentDataSource.ClearCache();
            SecurityContext.ClearCachedTables();
        }

        public static void ReloadConnection(ref Connection connection)
        {
            // The connection is serialized, its variables are expanded in the serialized text, and
            // the text is deserialized back. Through ref, the caller's variable is replaced with
            // the resulting object.
            var serializedConnection = Serializer.Serialize(connection);
            serializedConnection = VariableExpander.ExpandVariables(serializedConnection, false, false, connection, 0, false, true);
            connection = Serializer.Deserialize<Connection>(serializedConnection, false);
        }

        public static void ApplyConnections(Connection[] connections)
        {
            // Connections are refreshed and loaded into the current data source before the data
            // source itself applies them.
            RefreshConnections(true);
            LoadConnections(CurrentDataSource, connections);
            CurrentDataSource.ApplyConnections(connections);
        }

        public static void SaveConnection(DataSource2 dataSource, Connection connection, ConnectionDataSourceDestination destination = ConnectionDataSourceDestination.Default, bool refresh = true)
        {
            // With the Default destination, the alternate data source is used only when the admin
            // overrides request it. With Alternate, it is always used. Any other destination keeps
            // the dataSource passed in.
            if (destination == ConnectionDataSourceDestination.Default)
            {
                if (AdminOverrides.UseAlternateDataSource)
                {
                    dataSource = AdminOverrides.AlternateDataSource;
                }
            }

            if (destination == ConnectionDataSourceDestination.Alternate)
            {
                dataSource = AdminOverrides.AlternateDataSource;
            }

            // When online is requested, the connection is synced and the method returns before the
            // expiry check and the audit fields below.
            if (OfflineManager.IsOnlineRequested)
            {
                SyncOfflineConnection(dataSource, connection, refresh);
                return;
            }

            if (CurrentDataSource.IsExpired)
            {
                AppServices.Dialogs.ShowExpiredMessage();
                return;
            }

            // A connection with no CreatedBy is stamped as created only if no connection with its
            // ID exists yet. A connection with CreatedBy set is stamped as updated instead.
            if (string.IsNullOrEmpty(connection.CreatedBy))
            {
                var existingConnection = FindConnectionById(connection.ID, null);
                if (existingConnection == null)
                {
                    connection.CreatedBy = SecurityContext.WindowsUserName;
                    connection.CreationDateTime = DateTime.Now;
                }
            }
            else
            {
                connection.UpdatedBy = SecurityContext.WindowsUserName;
                connection.UpdateDateTime = DateTime.Now;
            }

            ApplyDataSourceState(connection, dataSource);

            AddAttachment(connection,
                connection.EmbeddedDataInfo, dataSource);

            OpenedConnectionTracker.UpdateConnectionDetails(connection);

            RunPendingRefresh();
        }

        public static void ApplySettings(DataSourceSettings settings)
        {
            CurrentDataSource.ApplySettings(settings);
            ReloadCurrent();
        }

        public static string GetSingleLine(string name, string text)
        {
            // Lines that are empty or hold only whitespace are skipped, and the kept line is
            // returned untrimmed. For "\n  abc \n", the result is "  abc ". No text lines, or two
            // or more, return null.
            var lines = StringUtils.SplitLines(text);
            List<string> nonEmptyLines = new List<string>();
            foreach (var line in lines)
            {
                if (string.IsNullOrEmpty(line.Trim()))
                {
                    continue;
                }

                nonEmptyLines.Add(line);
            }

            if (nonEmptyLines.Count == 0)
            {
                return null;
            }
            else if (nonEmptyLines.Count == 1)
            {
                return nonEmptyLines[0];
            }

            return null;
        }

        public static void ApplyDefaultApplications(Connection connection, ConnectionType connectionType)
        {
            // A null connection is a no-op.
            if (connection == null)
            {
                return;
            }

            // Application choices come from configuration, while the remaining fields get fixed
            // values, overwriting whatever the connection held.
            connection.Ftp.Application = AppConfig.ActionQueueSettings.DefaultFtpApplication;
            connection.LogMeIn.WebBrowserApplication = AppConfig.ActionQueueSettings.DefaultLogMeInApplication;
            connection.VNC.VNCType = AppConfig.ActionQueueSettings.DefaultVNCApplication;
            connection.WebBrowserApplication = AppConfig.ActionQueueSettings.DefaultWebBrowserApplication;
            connection.OpenEmbedded = AppConfig.ActionQueueSettings.DefaultOpenEmbedded;
            connection.UsesSerialPorts = false;
            connection.RDP.RedirectDirectX = false;
            connection.RDP.NetworkLevelAuthentication = true;
            connection.RDP.VideoPlaybackMode = RDPVideoPlaybackMode.Default;
            connection.VNC.VNCEmbeddedType = VNCEmbeddedType.Integrated;

            // VNC, WebBrowser and RDPConfigured connections open embedded. TeamViewer does so only
            // in a licensed edition, and then SubMode is also set to 2.
            if (connectionType == ConnectionType.VNC || connectionType == ConnectionType.WebBrowser || connectionType == ConnectionType.RDPConfigured)
            {
                connection.DisplayMode = ConnectionDisplayMode.Embedded;
            }

            if (connectionType == ConnectionType.TeamViewer)
            {
                if (Edition.IsLicensed)
                {
                    connection.SubMode = 2;
                    connection.DisplayMode = ConnectionDisplayMode.Embedded;
                }
            }

            // Desktop composition is switched off for every connection type, after the
            // type-specific display settings.
            connection.DesktopComposition = false;

            // Only IntelAMT connections have the IntelAMT tool flag set. The flag is not cleared
            // for other types.
            if (connectionType == ConnectionType.IntelAMT)
            {
                connection.Tools.IntelAMTIsSupported = true;
            }
        }
    }
}

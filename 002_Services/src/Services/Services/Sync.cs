/*
 * Keeps the shared connection cache, its per-type counters and the offline store in step with a
 * data source. ValidateAccessAndLicense rejects clients by platform and version before refreshing
 * settings and adopting the data source's serial. ExpandConnectionGroups turns multi-group entries
 * into per-group clones, and SyncOfflineConnection reuses it to swap an edited entry's cached
 * copies after storing the entry offline. SortConnections and RunPendingRefresh act on the shared
 * connectionCache2, and StartAutoRefreshTimer wires OnAutoRefreshElapsed to the shared
 * refreshTimer. The remaining helpers resolve private-key handlers, normalize user names, log
 * edits and choose how a launched session's log is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
    public static partial class ConnectionHelper
    {
        /// <summary>
        /// Raises the handler's private-key event only when a handler exists for the connection and
        /// reports SupportPrivateKey; otherwise it does nothing.
        /// </summary>
        private static void ProcessPrivateKeyConnection(Connection con)
        {
            ConnectionAddOnEntry ncon = ConnectionLabels.GetHandler(con);
            if (ncon == null || !ncon.SupportPrivateKey)
                return;

            ncon.RaiseSupportPrivateKeyEvent(con);
        }

        /// <summary>
        /// A null or empty HostUserName is left as is; any other name is rewritten by
        /// UserNameHelper using the entry's HostDomain and UserNameFormat.
        /// </summary>
        private static void NormalizeHostUserName(Connection con)
        {
            var name = con.HostUserName;

            if (string.IsNullOrEmpty(name))
                return;

            con.HostUserName = UserNameHelper.FormatUserNameForDomain(name, con.HostDomain, con.UserNameFormat);
        }

        /// <summary>
        /// Returns false after the first failed platform or version check, showing an error for
        /// platform refusals. Settings refresh and serial adoption happen only once every check has
        /// passed.
        /// </summary>
        private static bool ValidateAccessAndLicense(DataSource2 ds)
        {
            // With no Settings loaded, access is granted and no refresh or serial handling takes
            // place.
            if (Settings == null)
                return true;

            if (AppServices.ErrorReporter.IsMac)
            {
                if (!Settings.AllowAccessMacRDM)
                {
                    AppServices.Dialogs.ShowError(ErrorMessages.ConnectionRefusedTheDataSourceRefusesConnectionsFromTheWindowsRDMClient, false);
                    return false;
                }
            }
            // The IsMac and IsMacPVM checks are independent, so a client reporting both must pass
            // both.
            if (AppServices.ErrorReporter.IsMacPVM)
            {
                if (!Settings.AllowAccessMacPVM)
                {
                    AppServices.Dialogs.ShowError(ErrorMessages.ConnectionRefusedTheDataSourceRefusesConnectionsFromTheWindowsPVMClient, false);
                    return false;
                }
            }
            if (Settings.CheckMinimalVersionMac)
            {
                // Minimum and maximum version checks are skipped entirely when running under the
                // PowerShell host.
                if (!ScriptHost.IsPowerShell)
                {
                    if (AppServices.ErrorReporter.IsMac)
                    {
                        if (!ValidateMinimumVersion(Settings.RDMMinimalVersionMac, Settings.RDMInstallerPathMac))
                        {
                            return false;
                        }
                    }
                    if (AppServices.ErrorReporter.IsMacPVM)
                    {
                        if (!ValidateMinimumVersion(Settings.PVMMinimalVersionMac, Settings.PVMInstallerPathMac))
                            return false;
                    }
                }
            }

            if (Settings.CheckMaximalVersionMac)
            {
                if (!ScriptHost.IsPowerShell)
                {
                    if (AppServices.ErrorReporter.IsMac)
                    {
                        if (!ValidateMaximumVersion(Settings.RDMMaximalVersionMac, Settings.RDMInstallerPathMac))
                        {
                            return false;
                        }
                    }
                    if (AppServices.ErrorReporter.IsMacPVM)
                    {
                        if (!ValidateMaximumVersion(Settings.PVMMaximalVersionMac, Settings.PVMInstallerPathMac))
                        {
                            return false;
                        }
                    }
                }
            }

            AppSettings.Refresh();
            AppSettings.RefreshDataEntrySynchronizableSettings(Settings, ds);

            // An empty Settings.Serial leaves the current registration untouched.
            if (!String.IsNullOrEmpty(Settings.Serial))
            {
                DateTime? currentSerial = Edition.GetSerialDate(AppConfig.ActionQueueSettings.RegistrationSerial, true);
                DateTime? serial = Edition.GetSerialDate(Settings.Serial, false);

                // A trial edition always tries the data source's serial. The previous serial is
                // kept only to restore it when auto-registration reports LicenseCountExceeded;
                // every other result leaves the new serial in place.
                if (Edition.IsTrial)
                {
                    string old = AppConfig.ActionQueueSettings.RegistrationSerial;
                    AppConfig.ActionQueueSettings.RegistrationSerial = Settings.Serial;
                    AppConfig.ActionQueueSettings.RegistrationName = String.Empty;

                    switch (Edition.GetAutoSerial(false))
                    {
                        case RegistrationError.RegistrationApiLicenseCountExceeded:
                            AppConfig.ActionQueueSettings.RegistrationSerial = Settings.Serial;
                            break;
                        case RegistrationError.LicenseCountExceeded:
                            AppConfig.ActionQueueSettings.RegistrationSerial = old;
                            break;
                    }

                    AppConfig.ActionQueueSettings.RegistrationName = String.Empty;

                    var error = Edition.GetAutoSerial(true);
                }
                else
                {
                    // Outside trial, the data source's serial replaces the current one only when
                    // its date is newer or the current date can't be read. For example, a current
                    // serial dated earlier than the data source's serial is replaced, while an
                    // equal or later one is kept.
                    if (serial != null)
                    {
                        if (currentSerial == null || currentSerial.Value < serial.Value)
                        {
                            AppConfig.ActionQueueSettings.RegistrationSerial = Settings.Serial;

                            if (AppConfig.ActionQueueSettings.RegistrationName == StringTable.ReadString(8094))
                            {
                                AppConfig.ActionQueueSettings.RegistrationName = String.Empty;
                            }

                            var error = Edition.GetAutoSerial(true);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null for a null input; null items in the sequence are skipped.
        /// </summary>
        private static Connection[] ExpandConnectionGroups(IEnumerable<Connection> connections)
        {
            ExpandedConnections virtuals = new ExpandedConnections();
            if (connections == null)
                return null;

            virtuals.connections = new List<Connection>();

            foreach (Connection connection in connections)
            {
                if (connection == null) continue;

                // A non-template entry in several groups is replaced by one clone per group, each
                // with GroupMain set to that group. For Groups {"A","B"} the list gets two clones
                // and not the original. Shared templates and single-group entries are added
                // unchanged.
                if (connection.Groups.Length > 1)
                {
                    if (connection.SharedTemplate == false)
                    {
                        CloneOptions option = new CloneOptions { ResetGroupName = true };

                        foreach (string g in connection.Groups)
                        {
                            Connection virt = connection.Clone(option);
                            virt.GroupMain = g;
                            virtuals.connections.Add(virt);
                        }
                        continue;
                    }
                }

                virtuals.connections.Add(connection);
            }

            // Among entries accepted by IsLegacyType, grouped by GetGroupName, whatever
            // SkipLatestByUpdate yields for each group is collected here and then removed from the
            // result.
            List<Connection> temp = virtuals.connections.Where(IsLegacyType).GroupBy(GetGroupName).Select(SkipLatestByUpdate).SelectMany(x => x.ToArray()).ToList();

            if (temp.Count > 0)
            {
                if (AppConfig.ActionQueueSettings.DebugOptionsEnabled(DebugLevel.LibraryAdvanced))
                {
                    temp.ForEach(LogGroupDetails);
                }

                temp.ForEach(virtuals.RemoveItem);
            }
            return virtuals.connections.ToArray();
        }

        /// <summary>
        /// A null edited flag means nothing to log and skips the event call; true logs an edit,
        /// false logs an addition.
        /// </summary>
        private static void ApplyConnectionState(bool? edited, Connection connection)
        {
            if (edited == null)
                return;

            if (edited.Value)
            {
                ConnectionLogHelper.LogEntryEdited(connection);
            }
            else
            {
                ConnectionLogHelper.LogEntryAdded(connection);
            }

            ConnectionEvents.ExecuteRegistrationInvalidRemove(CurrentDataSource, ActiveConnections, ConnectionCount);
        }

        /// <summary>
        /// Marks the cache dirty only for a single-user data source whose cache is not already
        /// dirty.
        /// </summary>
        private static void RunPendingRefresh()
        {
            if (CurrentDataSource.IsMultiUser || connectionCache2.IsDirty) return;
            connectionCache2.MarkDirty();
        }

        private static void OnAutoRefreshElapsed(object sender, EventArgs e)
        {
            refreshTimer.Enabled = false;
            if (AppServices.Dialogs.AlertWindow != null)
            {
                ((ConnectionFilter)AppServices.Dialogs.AlertWindow).SetFlashing(false);
            }
        }

        /// <summary>
        /// Passes the recursive flag through and marks the collection dirty only when
        /// RemoveGroupConnections reports that it removed something.
        /// </summary>
        private static void CollectConnectionsRecursive(Connection group, ConnectionCollection connections, bool recursive = false)
        {
            if (RemoveGroupConnections(group, connections.ConnectionList, recursive))
                connections.MarkDirty();
        }

        /// <summary>
        /// Returns without side effects when offline mode is disabled. The comparer is set up first
        /// because the cache replacement step below filters on it.
        /// </summary>
        private static void SyncOfflineConnection(DataSource2 dataSource, Connection connection, bool refreshView)
        {
            ConnectionIdComparer comparer = new ConnectionIdComparer();
            comparer.target = connection;
            if (!OfflineManager.IsOfflineEnabled)
                return;

            // Entries already marked Added keep that state instead of becoming Updated; all others
            // are stamped with the current Windows user and local time.
            if (connection.OfflineAction != OfflineAction.Added)
            {
                connection.UpdatedBy = SecurityContext.WindowsUserName;
                connection.UpdateDateTime = DateTime.Now;
                connection.OfflineAction = OfflineAction.Updated;
            }

            OfflineManager.StoreConnectionOffline(connection, dataSource, false);
            OpenedConnectionTracker.UpdateConnectionDetails(connection);

            // Only an entry that expands into more than one clone replaces its cache entries here:
            // matches found with IsSameConnection are disposed, matches for IsSameConnectionAlt
            // are removed, and the clones are added.
            Connection[] expanded = ExpandConnectionGroups(new Connection[] { connection });
            if (expanded != null && expanded.Length > 1)
            {
                Connection[] existing = connectionCache2.ConnectionList.Where(comparer.IsSameConnection).ToArray();
                connectionCache2.RemoveWhere(comparer.IsSameConnectionAlt);
                existing.ForEach(DisposeItem);
                connectionCache2.AddConnections(expanded);
            }

            RunPendingRefresh();

            // A deleted entry triggers offline reinitialization and a full reload of the current
            // data source.
            if (connection.OfflineAction == OfflineAction.Deleted)
            {
                OfflineManager.OnOfflineInitialized();
                LoadOfflineDataSource(AppSettings.CurrentDataSource, true);
            }

            if (refreshView && AppServices.Dialogs.AlertWindow != null)
            {
                AppServices.Dialogs.AlertWindow.Refresh(true);
            }
        }

        /// <summary>
        /// Stores a weak reference so the cache does not keep the connection alive. An existing key
        /// is replaced rather than causing Add to throw, and the lock on the dictionary itself
        /// serializes the remove-then-add pair. A null cache is ignored.
        /// </summary>
        private static void CacheConnectionReference(Dictionary<string, WeakReference> cache, string key, Connection connection)
        {
            if (cache == null)
                return;

            lock (cache)
            {
                if (cache.ContainsKey(key))
                {
                    cache.Remove(key);
                }

                cache.Add(key, new WeakReference(connection));
            }
        }

        /// <summary>
        /// Recomputes every counter from the cached array. Shortcuts add their children to
        /// SubConnectionCount but are excluded from every other count. Shared templates are left
        /// out of ItemCount but still classified.
        /// </summary>
        private static void ResetConnectionCounts()
        {
            SessionCount = 0;
            GroupCount = 0;
            CredentialCount = 0;
            DataEntryCount = 0;
            DocumentCount = 0;
            ContactCount = 0;
            SessionScriptToolCount = 0;
            SubConnectionCount = 0;
            ItemCount = 0;

            foreach (Connection connection in connectionCache2.GetCachedArray())
            {
                if (connection == null) continue;

                SubConnectionCount += connection.Children.Length;

                if (connection.ConnectionType == ConnectionType.Shortcut) continue;

                if (!connection.SharedTemplate)
                    ItemCount++;

                // The first matching test wins, so an entry that satisfies IsSupportedConnection
                // and a later template test counts only as a session.
                if (IsType25Template(connection, true))
                    GroupCount++;
                else if (IsType26Template(connection, true))
                    CredentialCount++;
                else if (IsType32Template(connection, true))
                    DataEntryCount++;
                else if (IsSupportedConnection(connection, true))
                    SessionCount++;
                else if (IsType30Template(connection, true))
                    SessionScriptToolCount++;
                else if (IsType45Template(connection, true))
                    DocumentCount++;
                else if (IsType31Template(connection, true))
                    ContactCount++;
            }
        }

        /// <summary>
        /// DefaultSort, when set, overrides CompareConnections. Counters are recomputed after
        /// sorting; if the sort throws, the exception goes to HandleThreadAbort and the counters
        /// are not refreshed.
        /// </summary>
        private static void SortConnections(List<Connection> connections)
        {
            Comparison<Connection> comparison = DefaultSort ?? CompareConnections;

            try
            {
                connections.Sort(comparison);
                ResetConnectionCounts();
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
            }
        }

        private static void StartAutoRefreshTimer()
        {
            // Intervals below 30 are raised to 30 before being converted to milliseconds. For
            // example, 10 becomes 30000 ms, while 60 becomes 60000 ms.
            if (!CurrentDataSource.IsAutoRefreshSupported) return;
            int actualRefreshFrequency = CurrentDataSource.AutoRefreshInterval;
            if (actualRefreshFrequency < 30) actualRefreshFrequency = 30;
            refreshTimer.Interval = actualRefreshFrequency * 1000;
            // Removing the handler before adding it keeps repeated calls from subscribing
            // OnAutoRefreshElapsed more than once.
            refreshTimer.Elapsed -= OnAutoRefreshElapsed;
            refreshTimer.Elapsed += OnAutoRefreshElapsed;
            MainThreadDispatcher.RunOnMainThread(EnableStartupTimer, false);
        }

        private static RemoteDesktopManager.AddOn.ConnectionLogCloseMode GetConnectionLogCloseMode(Connection connection, ConnectionLaunchInfo args)
        {
            // Returns the enum's zero value when there is nothing to track. A web result that does
            // not wait for page close uses the web close mode.
            if (connection == null || args == null | connection.ExludeFromOpenedSession) return 0;
            var webArgs = args as ExternalConnectionResult;
            if (webArgs != null)
            {
                if (!webArgs.WaitForPageClose)
                {
                    return ConnectionLabels.GetWebCloseMode(connection.ConnectionType, connection.ConnectionSubType);
                }
            }

            try
            {
                // The process close mode applies only when the launched process has no child
                // processes and is not this application's own process. Failures while inspecting
                // the process are handled and fall through to zero.
                if (args.Process != null)
                {
                    if (!PathUtils.HasChildProcesses(args.Process))
                    {
                        if (args.Process.Id != ProcessProvider.CurrentProcess.Id)
                        {
                            return ConnectionLabels.GetProcessCloseMode(connection.ConnectionType, connection.ConnectionSubType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
            }

            return 0;
        }

        /// <summary>
        /// Looks up the handler by type and subtype; without a handler the connection itself is
        /// returned, otherwise the handler supplies the private-key connection.
        /// </summary>
        private static Connection ResolveConnectionHandler(Connection con)
        {
            var ncon = ConnectionLabels.GetHandler(con.ConnectionType, con.ConnectionSubType);

            if (ncon == null)
                return con;

            return ncon.GetPrivateKeyConnection(con);
        }
    }
}

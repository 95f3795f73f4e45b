/*
 * Keeps the in-memory set of connection entries in step with their data source: it loads, filters
 * by security, saves, attaches embedded data, opens entries and resolves jump hosts. Loading
 * clears the cache through RefreshConnections, then resets the offline cache, shared templates and
 * current connection before it upgrades and adds each incoming entry. Visibility runs two security
 * passes in turn, and administrators skip both; a flag picks either offline-cached or live group
 * ids. The data source helpers pass cancellation and cache exceptions up to the caller but turn
 * every other failure into a fixed boolean. State is shared through connectionCache2,
 * SecurityContext and CurrentConnectionState.
 */
using System.Linq;
namespace App.Connections
{
    public static partial class ConnectionHelper
    {
        /// <summary>
        /// Runs inside a profiling scope. Disposal walks ConnectionList before ClearConnections
        /// empties it, so passing false drops the entries from the cache without disposing them;
        /// ClearCaches then clears the remaining caches.
        /// </summary>
        private static void RefreshConnections(bool disposeConnections = true)
        {
            using (Profiler.BeginProfile(StringTable.ReadString(0x1B91), true, Daldevel.RemoteDesktopManager.ProfilerLevel.Normal))
            {
                if (disposeConnections)
                {
                    connectionCache2.ConnectionList.ForEach(DisposeConnection);
                }
                connectionCache2.ClearConnections();
                ClearCaches();
            }
        }
        /// <summary>
        /// A null connection does nothing. With no data source given, it logs an error and looks
        /// one up by the connection's DataSourceID. saved stays null when no data source can be
        /// found, so ApplyConnectionState can tell "not saved" apart from a true or false save
        /// result.
        /// </summary>
        private static void ApplyDataSourceState(Daldevel.RemoteDesktopManager.Business.Connection connection, DataSource2 dataSource)
        {
            if (connection == null)
            {
                return;
            }
            if (dataSource == null)
            {
                ConnectionLogHelper.LogError(StringTable.ReadString(0x1BC6));
                dataSource = AppSettings.GetDataSource(connection.DataSourceID);
            }
            ApplyClearTextPassword(dataSource, connection);
            bool? saved = null;
            if (dataSource != null)
            {
                // Child entries are saved through their parent, not on their own.
                saved = dataSource.Save(connection.IsChild ? connection.Parent : connection);
            }
            ApplyConnectionState(saved, connection);
        }
        /// <summary>
        /// Returns false only for a null connection or null embedded data. It returns true even
        /// when no data source can be resolved, in which case nothing is deleted or inserted,
        /// although the connection is still marked as modified.
        /// </summary>
        private static bool AddAttachment(Daldevel.RemoteDesktopManager.Business.Connection connection, RemoteDesktopManager.AddOn.EmbeddedDataInfo embeddedData, DataSource2 dataSource)
        {
            if (connection == null)
            {
                return false;
            }
            if (embeddedData == null)
            {
                return false;
            }
            if (dataSource == null)
            {
                ConnectionLogHelper.LogError(StringTable.ReadString(0x1C0D));
                dataSource = AppSettings.GetDataSource(connection.DataSourceID);
            }
            // Any attachment already stored for this connection ID and subtype is deleted before
            // the new one is inserted, so the new data replaces it.
            var existingAttachment = TempFileStore.FindAttachment(connection.ID.ToString(), embeddedData.SubType);
            if (existingAttachment != null && dataSource != null)
            {
                dataSource.Attachment.Delete(existingAttachment);
            }
            var attachment = new Daldevel.RemoteDesktopManager.Business.AttachmentItem();
            attachment.IsPrivate = true;
            string filePath;
            // tmp starts empty so the File.Exists cleanup at the end finds nothing when the
            // embedded data already has a path.
            string tmp = string.Empty;
            // Raw bytes with no path are written to a temporary file under the documents folder
            // and stored with an empty Filename. Otherwise the given file is used where it is, and
            // only its file name is recorded.
            if (string.IsNullOrEmpty(embeddedData.Path) && embeddedData.Data != null)
            {
                tmp = Daldevel.Utils.FileUtils.Combine(AppPaths.DocumentsFolderPath, StringTable.ReadString(0x1C76));
                System.IO.File.WriteAllBytes(tmp, embeddedData.Data);
                filePath = tmp;
                attachment.Filename = string.Empty;
            }
            else
            {
                filePath = embeddedData.Path;
                attachment.Filename = System.IO.Path.GetFileName(filePath);
            }
            attachment.PrivateSubType = Daldevel.Utils.StringUtils.NullToEmpty(embeddedData.SubType);
            attachment.ConnectionID = connection.ID;
            ConnectionTree.MarkAsModified(connection);
            if (dataSource != null)
            {
                dataSource.Attachment.Insert(attachment, filePath);
            }
            // The temporary file is only needed for the Insert call above, so it is removed once
            // the insert returns.
            if (System.IO.File.Exists(tmp))
            {
                System.IO.File.Delete(tmp);
            }
            return true;
        }
        private static void LoadConnections(DataSource2 dataSource, Daldevel.RemoteDesktopManager.Business.Connection[] connections)
        {
            // Clears and disposes the current cache first, so the loop below starts from an empty
            // set.
            RefreshConnections();
            connections = FilterConnections(connections, false);
            // FilterConnections may return null; an empty array keeps the loop and
            // ProcessLoadedConnections free of null checks.
            if (connections == null)
            {
                connections = new Daldevel.RemoteDesktopManager.Business.Connection[0];
            }
            // The offline cache, shared templates and current connection are reset before the loop
            // because the loop refills the last two.
            OfflineManager.ResetOfflineCache(dataSource, false);
            TemplateManager.SharedTemplates.Clear();
            CurrentConnectionState.ResetCurrent();
            foreach (var connection in connections)
            {
                if (connection == null)
                {
                    continue;
                }
                // Null entries and entries marked for removal by the intelligent cache are skipped
                // entirely.
                if (connection.IntelligentCacheAction == Daldevel.RemoteDesktopManager.IntelligentCacheAction.Remove)
                {
                    continue;
                }
                // Upgrading and filling defaults happen before any field below is read, so the
                // checks see the upgraded values.
                ConnectionUpgrader.UpgradeConnectionTree(dataSource, connection);
                connection.EnsureDefaults();
                // A temporary representative becomes the current connection and is not added to
                // the tree; if several arrive, the last one wins.
                if (connection.ConnectionType == Daldevel.RemoteDesktopManager.ConnectionType.TemporaryConnectionRepresentative)
                {
                    CurrentConnectionState.CurrentConnection = connection;
                }
                else
                {
                    // Expired entries get the status text only when ExpirationPolicy agrees; the
                    // rest keep their status.
                    if (connection.MetaInformation.IsExpired)
                    {
                        if (ExpirationPolicy.ShouldFlagExpired(connection))
                        {
                            connection.Status = StringTable.ReadString(0x1AEC);
                        }
                    }
                    if (string.IsNullOrEmpty(connection.CreatedBy))
                    {
                        connection.CreatedBy = CountryCodes.CreatedByUnknown;
                    }
                    if (connection.SharedTemplate)
                    {
                        TemplateManager.AddSharedTemplate(connection, false);
                    }
                    else
                    {
                        // With several groups, the flag passed is true only when GroupMain equals
                        // the first group. For example, Groups ["A","B"] with GroupMain "B" passes
                        // false. One group, or none, always passes true.
                        if (connection.Groups.Length > 1)
                        {
                            string firstGroup = connection.Groups[0];
                            AddAndSaveConnection(connection, connection.GroupMain == firstGroup);
                        }
                        else
                        {
                            AddAndSaveConnection(connection, true);
                        }
                    }
                }
            }
            // Receives the whole filtered array, including entries skipped above.
            ManagerCore.ProcessLoadedConnections(connections, false);
        }
        /// <summary>
        /// Shows the startup wait dialog, running PauseAtStartup, only when caching is enabled, the
        /// configured startup delay is positive, and the app is not in console mode.
        /// </summary>
        private static void ShowStartupProgress()
        {
            if (!isCachingEnabled)
            {
                return;
            }
            if (AppConfig.ActionQueueSettings
                .StartupDelay <= 0)
            {
                return;
            }
            if (CommandLineHandler.ConsoleMode)
            {
                return;
            }
            AppServices.Dialogs
                .ShowWaitProgress(ErrorMessages
                    .InitialStartupDelay, PauseAtStartup, null);
        }
        /// <summary>
        /// Returns null for a null connection, for a type/subtype with no add-on, or when the
        /// already-opened check is requested and fails. Otherwise it returns a clone, with
        /// keepIdentity passed through.
        /// </summary>
        private static Daldevel.RemoteDesktopManager.Business.Connection OpenConnection(Daldevel.RemoteDesktopManager.Business.Connection connection, bool checkAlreadyOpened, bool keepIdentity)
        {
            if (connection == null)
            {
                return null;
            }
            if (ConnectionLabels.FindAddOn(connection.ConnectionType, connection.ConnectionSubType) == null)
            {
                return null;
            }
            if (checkAlreadyOpened)
            {
                if (!CheckAlreadyOpened(connection))
                {
                    return null;
                }
            }
            return CloneConnection(connection, keepIdentity, false, false, true, true);
        }
        /// <summary>
        /// Null or empty input gives a new empty array. In unrestricted mode the same array
        /// instance comes back; otherwise a new array holds only the entries for which
        /// IsAvailableInVault is true.
        /// </summary>
        private static Daldevel.RemoteDesktopManager.Business.Connection[] FilterAccessible(Daldevel.RemoteDesktopManager.Business.Connection[] connections)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Daldevel.RemoteDesktopManager.Business.Connection[0];
            }
            if (AppServices.ErrorReporter.IsUnrestricted)
            {
                return connections;
            }
            return connections.Where(IsAvailableInVault).ToArray();
        }
        /// <summary>
        /// Administrators get the input unchanged. Other users keep only the entries that
        /// SecurityFilter.IsInSecurityGroup accepts, using group ids from the offline cache or
        /// looked up live by user id.
        /// </summary>
        private static Daldevel.RemoteDesktopManager.Business.Connection[] FilterByUserGroups(Daldevel.RemoteDesktopManager.Business.Connection[] connections, bool useOfflineCache)
        {
            var filter = new SecurityFilter();
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Daldevel.RemoteDesktopManager.Business.Connection[0];
            }
            if (SecurityContext.IsAdministrator)
            {
                return connections;
            }
            // Defaults to no groups, so a user without a UserInfoID is filtered against an empty
            // group list.
            filter.securityGroups = new System.Guid[0];
            if (SecurityContext.UserInfoID.HasValue)
            {
                if (useOfflineCache)
                {
                    filter.securityGroups = SecurityContext.GetGroupIdArray();
                }
                else
                {
                    filter.securityGroups = SecurityContext.GetUserGroupIds(SecurityContext.UserInfoID.Value);
                }
            }
            return connections.Where(filter.IsInSecurityGroup).ToArray();
        }
        /// <summary>
        /// Fetches the secure connections from the offline cache, or from the current data source
        /// and falls back to the offline cache if that returns none. When none are found at all,
        /// the input is returned unchanged.
        /// </summary>
        private static Daldevel.RemoteDesktopManager.Business.Connection[] FilterBySecurityGroups(Daldevel.RemoteDesktopManager.Business.Connection[] connections, bool useOfflineCache)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connections))
            {
                return new Daldevel.RemoteDesktopManager.Business.Connection[0];
            }
            if (SecurityContext.IsAdministrator)
            {
                return connections;
            }
            // Removals act on this list copy, so the caller's array is not modified.
            var result = connections.ToList();
            Daldevel.RemoteDesktopManager.Business.Connection[] tmp;
            if (useOfflineCache)
            {
                tmp = OfflineManager.GetSecureConnections();
            }
            else
            {
                tmp = CurrentDataSource.GetSecureConnections();
                if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(tmp))
                {
                    tmp = OfflineManager.GetSecureConnections();
                }
            }
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(tmp))
            {
                return connections;
            }
            System.Guid[] tmp2 = new System.Guid[0];
            if (SecurityContext.UserInfoID.HasValue)
            {
                if (useOfflineCache)
                {
                    tmp2 = SecurityContext.GetGroupIdArray();
                }
                else
                {
                    tmp2 = SecurityContext.GetUserGroupIds(SecurityContext.UserInfoID.Value);
                }
            }
            foreach (var connection in tmp)
            {
                // An entry is left alone unless its security group is inherited and the user is
                // not in that group. For example, inherited group G with user groups [H] sends its
                // connections to RemoveGroupConnections.
                if (!connection.SecurityGroupInherited || SecurityContext.IsInGroup(connection.SecurityGroup, tmp2))
                {
                    continue;
                }
                var removed = RemoveGroupConnections(connection, result, false);
            }
            return result.ToArray();
        }
        private static Daldevel.RemoteDesktopManager.Business.Connection[] GetVisibleConnections(Daldevel.RemoteDesktopManager.Business.Connection[] connections, bool useOfflineCache = false
            )
        {
            // A request to be online while reading without the offline cache is only logged;
            // filtering still goes ahead.
            if (OfflineManager.IsOnlineRequested)
            {
                if (!useOfflineCache)
                {
                    ConnectionLogHelper.LogError(StringTable.ReadString(0x1C8F));
                }
            }
            // Any exception, including the NullReferenceException that a null array raises on
            // Length, is logged and turned into an empty array.
            try
            {
                if (connections.Length == 0)
                {
                    return new Daldevel.RemoteDesktopManager.Business.Connection[0];
                }
                // The security-group removal runs before the user-group filter, so the second pass
                // sees only what the first kept.
                connections = FilterBySecurityGroups(connections, useOfflineCache);
                return FilterByUserGroups(connections, useOfflineCache);
            }
            catch (System.Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return new Daldevel.RemoteDesktopManager.Business.Connection[0];
            }
        }
        private static Daldevel.RemoteDesktopManager.Business.Connection ResolveJumpHost(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // Existing-session mode switches VPN.Mode to Connection as a side effect, whether or
            // not the session is found. It returns that session only while it has an open remote
            // app, and null otherwise.
            if (connection.VPN.Application == Daldevel.RemoteDesktopManager.VPNApplication.ExistingSession)
            {
                var existingSession = FindConnectionById(connection.VPN.ExistingSessionID);
                connection.VPN.Mode = Daldevel.RemoteDesktopManager.VPNMode.Connection;
                if (existingSession != null)
                {
                    if (OpenedConnectionTracker.HasOpenRemoteApp(existingSession))
                    {
                        return existingSession;
                    }
                }
                return null;
            }
            switch (connection.Jump.JumpType)
            {
                case Daldevel.RemoteDesktopManager.JumpType.Chain:
                    {
                        // Walks the parent chain in the reverse of the order GetParentChain
                        // returns it. The first jump-host entry found wins.
                        var chain = Enumerable.Reverse(ConnectionTree.GetParentChain(connection, true)).ToArray();
                        foreach (var i in chain)
                        {
                            if (i.MetaInformation.IsJumpHost)
                            {
                                return i;
                            }
                            // Chain entries are passed over. A Mapping entry ends the walk with
                            // its mapped connection, or with null when it maps back to this
                            // connection. Any other jump type ends the walk with null.
                            switch (i.Jump.JumpType)
                            {
                                case Daldevel.RemoteDesktopManager.JumpType.Mapping:
                                    if (i.Jump.ConnectionID == connection.ID)
                                    {
                                        return null;
                                    }
                                    return FindConnectionById(i.Jump.ConnectionID, null);
                                case Daldevel.RemoteDesktopManager.JumpType.Chain:
                                    continue;
                                default:
                                    return null;
                            }
                        }
                        return null;
                    }
                case Daldevel.RemoteDesktopManager.JumpType.Mapping:
                    return FindConnectionById(connection.Jump.ConnectionID, null);
            }
            return null;
        }

        /// <summary>
        /// Returns the part before the first ordinal match of the separator, so with separator S,
        /// "abcSdef" gives "abc". Null, empty, or text without the separator is returned unchanged.
        /// </summary>
        private static string TrimAfterSeparator(string value
            )
        {
            if (!string.IsNullOrEmpty(value) && value.Contains(StringTable.ReadString(0x63)))
            {
                int idx = value.IndexOf(StringTable.ReadString(0x63), System.StringComparison.Ordinal);
                return value.Substring(0x0, idx);
            }
            return value;
        }

        /// <summary>
        /// Empty when there is no instance name; otherwise the table prefix followed by the
        /// instance name.
        /// </summary>
        private static string BuildDataSourceTag()
        {
            string tmp;
            if (string.IsNullOrEmpty(ProcessProvider.InstanceName))
            {
                tmp = string.Empty;
            }
            else
            {
                tmp = StringTable.ReadString(0x1CE6) +
                      ProcessProvider.InstanceName;
            }
            return tmp;
        }

        /// <summary>
        /// A null cache gives null. Lookups hold a lock on the dictionary. A live reference returns
        /// its target, or null if that target is not a Connection. A dead or null reference removes
        /// its key and falls through to null.
        /// </summary>
        private static Daldevel.RemoteDesktopManager.Business.Connection GetCachedConnection(System.Collections.Generic.Dictionary<string, System.WeakReference
                > cache,                                                           string key)
        {
            if (cache == null)
            {
                return null;
            }
            lock (cache)
            {
                try
                {
                    System.WeakReference weakRef;
                    if (cache.TryGetValue(key, out weakRef))
                    {
                        if (weakRef != null && weakRef.IsAlive)
                        {
                            return weakRef.Target as Daldevel.RemoteDesktopManager.Business.Connection;
                        }
                        var removed = cache.Remove(key);
                    }
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Cancellation and cache exceptions pass up to the caller. Any other exception, including
        /// one from a null data source, counts as valid and returns true.
        /// </summary>
        private static bool CanOpen(DataSource2 dataSource
            )
        {
            try
            {
                return dataSource.Validate();
            }
            catch (CancelledException)
            {
                throw;
            }
            catch (CacheException)
            {
                throw;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Null or disabled sources are unavailable. Exceptions other than cancellation and cache
        /// ones go to HandleThreadAbort and then count as unavailable.
        /// </summary>
        private static bool IsAvailable(DataSource2 dataSource
            )
        {
            if (dataSource == null)
            {
                return false;
            }
            if (dataSource.IsDisabled)
            {
                return false;
            }

            try
            {
                return dataSource.IsAvailable();
            }
            catch (CancelledException)
            {
                throw;
            }
            catch (CacheException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
                return false;
            }
        }

        /// <summary>
        /// Only a successful TryConnect sets State to ConnectedState. A false result or a caught
        /// exception leaves State as it was and returns false.
        /// </summary>
        private static bool TryConnect(DataSource2 dataSource
            )
        {
            try
            {
                if (dataSource.TryConnect())
                {
                    dataSource.State =
                        DataSource2.ConnectedState;
                    return true;
                }
                return false;
            }
            catch (CancelledException)
            {
                throw;
            }
            catch (CacheException)
            {
                throw;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Handlers run only when at least one is subscribed, but AppSettings.NotifyChanged runs
        /// every time.
        /// </summary>
        private static void RaiseChanged(DataSource2 sender
            , System.EventArgs e)
        {
            if (Changed != null)
            {
                Changed(sender, e);
            }
            AppSettings.NotifyChanged();
        }

        /// <summary>
        /// True for ExecuteQuiet, ExecuteBatch and OpenFileTransferBrowse, and false for every
        /// other mode.
        /// </summary>
        private static bool IsEmbeddedMode(Daldevel.RemoteDesktopManager.OpenConnectionMode mode
            )
        {
            return mode == Daldevel.RemoteDesktopManager.OpenConnectionMode
                       .ExecuteQuiet || mode == Daldevel.RemoteDesktopManager
                .OpenConnectionMode.ExecuteBatch || mode == Daldevel.RemoteDesktopManager
                .OpenConnectionMode.OpenFileTransferBrowse;
        }

        private static void PrepareOpenParameters(Daldevel.RemoteDesktopManager.Business.OpenConnectionParameter parameter
            , ConnectionLaunchInfo launchInfo)
        {
        }
    }
}

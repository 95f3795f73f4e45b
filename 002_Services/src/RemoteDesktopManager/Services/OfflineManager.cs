/*
 * Manages a per-data-source offline cache: it decides whether a data source may work offline,
 * keeps its cached connections, and reconciles offline edits when it goes back online. Connection
 * changes go from QueueConnectionUpdate into a shared work queue, which a thread-pool worker
 * started by the static constructor drains in batches grouped by data source. Connection events
 * are written as encrypted log files while offline, and ProcessOfflineLogs replays them into the
 * error logger. GoOnline hands the cached connections to SyncOfflineChanges, which refreshes from
 * the server, lets the user review the changes, applies or reverts each one, and then settles
 * user-override and private-vault conflicts. Shared state includes the cache-entry dictionary
 * (under a lock), the IsSyncingChanges re-entry flag, the _isApplyingSecurity flag and a log-file
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;
using System.Security;
using System.IO;
using System.Threading;

namespace App.Connections
{
    public static partial class OfflineManager
    {
        /// <summary>
        /// One cache entry per data source ID, read and written only inside the lock on _cacheLock
        /// in GetOrCreateCache. A later DataSource2 instance with the same ID reuses the existing
        /// entry.
        /// </summary>
        private static readonly Dictionary<Guid, DataSourceCacheEntry> _cacheEntries = new Dictionary<Guid, DataSourceCacheEntry>();
        private static readonly object _cacheLock = new object();
        /// <summary>
        /// Pending cached-connection writes, filled by QueueConnectionUpdate. It is drained by the
        /// background worker started below, or by SaveOfflineFileWithProgress, which stops the
        /// queue once it is empty.
        /// </summary>
        private static readonly WorkQueue<OfflineWorkItem> DataSourcesTheadChanges = new WorkQueue<OfflineWorkItem>();
        /// <summary>
        /// True only while SecurityContext.ApplySecurityInfo runs in IsOfflineDataValid.
        /// UpdateOfflineOverride ignores every call made while it is set.
        /// </summary>
        private static bool _isApplyingSecurity;
        /// <summary>
        /// Sequence number placed in each offline log file name by SaveOfflineLog. It starts at 1
        /// for each process and only grows.
        /// </summary>
        private static int _logFileCounter = 1;

        static OfflineManager()
        {
            // Runs once, on first use of the class. ChangesQueueProcess keeps restarting
            // ProcessWorkQueue after exceptions until the queue is stopped.
            ThreadPool.QueueUserWorkItem(ChangesQueueProcess, DataSourcesTheadChanges);
        }

        public static event OfflineDataSavedHandler OfflineDataSaved;

        public delegate void OfflineDataSavedHandler(DataSource2 dataSource);

        public static bool IsOnlineOnly
        {
            get
            {
                return false;
            }
        }

        public static bool IsOfflineEnabled
        {
            get
            {
                // Without a current data source there are no mode flags to test, so offline counts
                // as disabled.
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }
                return IsInOfflineMode(OfflineMode.Enabled);
            }
        }

        public static DataSourceCacheEntry CurrentDataSource
        {
            get
            {
                DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
                if (dataSource == null)
                {
                    return null;
                }

                return dataSource.CachedOfflineData;
            }
        }

        /// <summary>
        /// Returns true if the Offline Cache is valid for the current data source
        /// </summary>
        public static bool IsOfflineAvailable
        {
            get
            {
                using (Profiler.BeginProfile(StringTable.ReadString(8169), true, ProfilerLevel.Performance))
                {
                    DataSourceCacheEntry offline = CurrentDataSource;

                    if (offline == null) return false;

                    // Reports false for the whole span of SyncOfflineChanges, because
                    // IsSyncingChanges is set there.
                    if (IsSyncingChanges) return false;

                    //DataSource must have an offline cache file.
                    if (!OfflineFileExists(offline)) return false;

                    //DataSource must be in offline mode
                    if (!IsInOfflineMode(offline.DataSource, OfflineMode.ReadOnly)) return false;

                    // An existing file is not enough by itself. At least one of cached data, a
                    // version or pending changes must be present.
                    return offline.HasCachedData || offline.HasVersion || offline.HasPendingChanges;
                }
            }
        }

        public static bool UsesLocalOfflineEngine
        {
            get
            {
                OfflineEngineType type = OfflineEngine;
                // OfflineEngine maps an unset (None) engine to Standard, so an unconfigured engine
                // also counts as local here.
                return type == OfflineEngineType.EntitlementCheck || type == OfflineEngineType.Standard;
            }
        }

        public static bool IsOnlineRequested
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }

                // Returns the data source's IsOffline flag, the same flag RequestOnlineTransition
                // sets and GoOnline clears. Most members below read it as "currently working from
                // the cache".
                return ConnectionHelper.CurrentDataSource.IsOffline;
            }
        }

        public static bool IsOfflineWriteAllowed
        {
            get
            {
                // When the data source is flagged offline, writing needs the Enabled bit. When it
                // is not flagged, this property always allows writing.
                if (IsOnlineRequested)
                {
                    return IsInOfflineMode(OfflineMode.Enabled);
                }

                return true;
            }
        }

        public static bool HasOfflineData
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }

                return HasOfflineStorage(ConnectionHelper.CurrentDataSource);
            }
        }

        public static bool IsSyncingChanges { get; private set; }

        public static OfflineEngineType OfflineEngine
        {
            get
            {
                OfflineEngineType type = AppConfig.ActionQueueSettings.OfflineEngineType;
                // A configured None falls back to Standard, so GetOrCreateCache never receives
                // None through this property.
                if (type == OfflineEngineType.None)
                {
                    return OfflineEngineType.Standard;
                }
                return type;
            }
        }

        /// <summary>
        /// Return the current data source OfflineMode modes
        /// </summary>
        public static OfflineMode OfflineModeFlags
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return OfflineMode.None;
                }

                if (ConnectionHelper.CurrentDataSource.HasCustomOfflineMode)
                {
                    // Every factor can only remove bits: the data source's own mode, the global
                    // settings mode, the custom security mode, and a mask that is Enabled when the
                    // data source supports offline and None otherwise. A data source without
                    // offline support therefore always yields None.
                    return ConnectionHelper.CurrentDataSource.OfflineMode & ConnectionHelper.Settings.OfflineMode & SecurityContext.CustomSecurity.OfflineMode
                        & (ConnectionHelper.CurrentDataSource.SupportOfflineMode ? OfflineMode.Enabled : OfflineMode.None);
                }

                // Same intersection as above, without the custom security factor.
                return ConnectionHelper.CurrentDataSource.OfflineMode & ConnectionHelper.Settings.OfflineMode
                    & (ConnectionHelper.CurrentDataSource.SupportOfflineMode ? OfflineMode.Enabled : OfflineMode.None);
            }
        }

        public static SecureString EffectiveOfflinePassword
        {
            get
            {
                // In password mode this returns the stored value, which ConfigureOfflineSecurity
                // saves as a hash. Every other security mode returns an empty secure string.
                if (AppConfig.ActionQueueSettings.OfflineSecurity == OfflineSecurity.Password)
                {
                    return AppConfig.ActionQueueSettings.OfflinePassword;
                }
                else
                {
                    return StringUtils.EmptySecureString;
                }
            }
        }

        public static string CacheIdText
        {
            get
            {
                DataSourceCacheEntry offline = CurrentDataSource;
                return offline != null ? offline.CacheIdText : null;
            }
        }

        public static string CacheLabel
        {
            get
            {
                DataSourceCacheEntry offline = CurrentDataSource;
                return offline != null ? offline.CacheLabel : null;
            }
        }

        public static void StoreConnectionOffline(Connection conn, DataSource2 dataSource, bool includeParents = false)
        {
            if (conn == null)
            {
                return;
            }

            if (dataSource == null)
            {
                return;
            }

            // This call uses the internal DataSource2 overload, whose default mode is ReadOnly.
            // Data sources without at least that mode store nothing.
            if (!IsInOfflineMode(dataSource))
            {
                return;
            }

            // Custom offline data sources save through their own SaveConnection and create no
            // offline change record.
            if (dataSource.IsCustomOffline)
            {
                dataSource.SaveConnection(conn);
                return;
            }

            if (includeParents)
            {
                // With includeParents, the result of CloneWithoutParent replaces conn before it is
                // serialized and recorded.
                conn = conn.CloneWithoutParent(null);
            }

            dataSource.CachedOfflineData.EnsureInitialized(false);
            // The previous offline action is recorded only when CanOfflineAction allows it, and is
            // null otherwise. It is passed along with the serialized form to InsertOfflineChange.
            OfflineAction? offlineActionPrevious = conn.CanOfflineAction() ? (OfflineAction?)conn.OfflineAction : null;

            string security2 = dataSource.CachedOfflineData.SerializeConnection(conn);

            dataSource.CachedOfflineData.InsertOfflineChange(conn, offlineActionPrevious, security2);
        }

        public static bool IsInOfflineMode(OfflineMode mode = OfflineMode.ReadWrite)
        {
            // Every bit in mode must be present in the flags. A mode made of two bits fails when
            // the flags carry only one of them.
            return (OfflineModeFlags & mode) == mode;
        }

        #region "Actions"

        public static void ConfigureOfflineSecurity(OfflineSecurity offlineSecurity, string strPassword, bool offlineAccess)
        {
            string offlinePassword = strPassword;

            // All of the work runs inside a wait-progress dialog. The list of offline data sources
            // is captured with each cache key and current offline password before those passwords
            // are cleared below, so VerifyPassword still receives the old values.
            Action d = delegate
            {
                var offlineDataSources = ConnectionHelper.DataSources
                    .Where(w => IsInOfflineMode(w, OfflineMode.ReadOnly))
                    .Select(s => new
                    {
                        DataSource = s,
                        ConnectionString = GetCacheKey(s),
                        OfflinePassword = s.OfflinePassword
                    })
                    .ToList();

                // The new password is hashed before it is compared and stored. The config
                // therefore holds a hash, which RequestOnlineTransition later compares against the
                // hash of the typed password.
                offlinePassword = SecurityContext.HashString(offlinePassword);
                AppConfig.ActionQueueSettings.PromptForOfflineAccess = offlineAccess;

                // The security settings are rewritten only when the mode or the hashed password
                // differs. Non-password modes store an empty secure string.
                if (AppConfig.ActionQueueSettings.OfflineSecurity != offlineSecurity
                    || StringUtils.FromSecureString(AppConfig.ActionQueueSettings.OfflinePassword) != offlinePassword)
                {
                    AppConfig.ActionQueueSettings.OfflineSecurity = offlineSecurity;
                    AppConfig.ActionQueueSettings.OfflinePassword = offlineSecurity == OfflineSecurity.Password
                        ? StringUtils.ToSecureString(offlinePassword)
                        : StringUtils.EmptySecureString;
                }

                // The config is saved unconditionally, because PromptForOfflineAccess was assigned
                // above even when nothing else changed.
                AppConfig.Save(false);

                // Every data source's cached password is cleared. Only the offline-capable ones
                // captured earlier are then re-verified, using their cache key and previous
                // password.
                ConnectionHelper.DataSources.ForEach(f => f.ClearOfflinePassword());

                offlineDataSources.ForEach(f =>
                {
                    f.DataSource.CachedOfflineData.VerifyPassword(f.ConnectionString, f.OfflinePassword);
                });
            };

            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.ConfiguringOfflineDataSecuritySettings, d, null);
        }

        public static void ResetOfflineCache(DataSource2 dataSource = null, bool updateConnection = true)
        {
            if (dataSource == null)
            {
                // A null argument means the current data source.
                dataSource = ConnectionHelper.CurrentDataSource;
            }
            if (!IsInOfflineMode(dataSource, OfflineMode.ReadOnly))
            {
                return;
            }

            // Drops the entry's version and cache ID. With updateConnection, the data source's own
            // OfflineCacheId is cleared and CacheVersion is set to a new eight-byte array.
            dataSource.CachedOfflineData.Version = null;
            dataSource.CachedOfflineData.CacheID = Guid.Empty;
            if (updateConnection)
            {
                dataSource.OfflineCacheId = null;
                dataSource.CacheVersion = new byte[8];
            }
        }

        public static void ClearOfflineDataWithProgress()
        {
            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.ClearingOfflineData, delegate
            {
                // Releases the cache file of every data source with at least ReadOnly offline
                // mode.
                ConnectionHelper.DataSources
                    .Where(w => IsInOfflineMode(w, OfflineMode.ReadOnly))
                    .ToList()
                    .ForEach(ReleaseOfflineFile);
            }, null);
        }

        public static bool TryDeleteOfflineFile(DataSource2 dataSource, Action<string> errorMessageMethod = null)
        {
            if (dataSource == null)
            {
                // A null data source counts as success, because there is nothing to delete.
                return true;
            }

            string cachedOfflineFile = GetCacheFilePath(dataSource.CachedOfflineData);

            // A missing file also counts as success, after a debug message.
            if (!File.Exists(cachedOfflineFile))
            {
                OnDebugMessage(String.Format(StringTable.ReadString(8204), cachedOfflineFile), errorMessageMethod);
                return true;
            }

            // Two attempts in total. An IOException uses up one attempt and retries; any other
            // exception is reported and rethrown at once.
            int tryCount = 2;
            bool deleted = false;
            while (tryCount > 0)
            {
                try
                {
                    // Connections are released, then two short sleeps surround a forced collection
                    // that waits for finalizers. This gives file handles still held by objects
                    // awaiting finalization a chance to close before ResetCache works on the file.
                    dataSource.CachedOfflineData.ReleaseConnections();

                    Thread.Sleep(100);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Thread.Sleep(100);

                    dataSource.CachedOfflineData.ResetCache();

                    OnDebugMessage(StringTable.ReadString(8281), errorMessageMethod);
                    tryCount = 0;
                    deleted = true;
                    // After a successful reset, the entry is initialized again with true.
                    dataSource.CachedOfflineData.EnsureInitialized(true);
                }
                catch (IOException ex)
                {
                    OnDebugMessage(String.Format(StringTable.ReadString(8408), cachedOfflineFile), errorMessageMethod);
                    OnDebugMessage(ex, errorMessageMethod);
                    tryCount--;
                }
                catch (Exception ex)
                {
                    OnDebugMessage(String.Format(StringTable.ReadString(8408), cachedOfflineFile), errorMessageMethod);
                    OnDebugMessage(ex, errorMessageMethod);
                    throw;
                }
            }

            if (deleted)
            {
                return true;
            }

            // After both attempts fail, the path is added to DeleteOnStartUp once, and only the
            // first time is the config saved. Returning false tells the caller the file is still
            // on disk.
            if (!AppConfig.ActionQueueSettings.DeleteOnStartUp.Contains(cachedOfflineFile))
            {
                AppConfig.ActionQueueSettings.DeleteOnStartUp.Add(cachedOfflineFile);
                AppConfig.Save(false);
            }
            return false;
        }

        public static void ReleaseOfflineFile(DataSource2 dataSource = null)
        {
            if (dataSource == null)
            {
                dataSource = ConnectionHelper.CurrentDataSource;
            }

            // Initialized before the reset. Custom offline data sources keep their data and are
            // only initialized.
            dataSource.CachedOfflineData.EnsureInitialized(false);

            if (!dataSource.IsCustomOffline)
                dataSource.CachedOfflineData.ResetCache();
        }

        public static void SaveOfflineFileWithProgress()
        {
            // Drains the shared queue inside the progress dialog with stopWhenEmpty set. That call
            // stops the queue when it empties, and the background worker's loop, which also checks
            // IsStopped, then ends too.
            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.SavingOfflineFile, () => ProcessWorkQueue(DataSourcesTheadChanges, true), null);
        }

        public static bool AreStringsEqual(string value1, string value2)
        {
            // Ordinal and case-insensitive. Two nulls compare equal, but null and an empty string
            // do not, which matters for the hash comparisons in SyncOfflineChanges.
            return String.Equals(value1, value2, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        public static bool TryQueueOfflineSave(DataSource2 dataSource)
        {
            // Only the Standard engine asks the dialog layer to save. The result is true for every
            // engine.
            if (OfflineEngine == OfflineEngineType.Standard)
            {
                AppServices.Dialogs.SaveOfflineCache(dataSource, true);
            }

            return true;
        }

        public static DataSourceSettings LoadDataSourceSettings(DataSource2 dataSource)
        {
            // Returns null when there is no cache file or no ReadWrite offline storage.
            if (!OfflineFileExists(dataSource.CachedOfflineData))
            {
                return null;
            }

            if (!HasOfflineStorage(dataSource))
            {
                return null;
            }

            using (Profiler.BeginProfile(StringTable.ReadString(8441), true, ProfilerLevel.Performance))
            {
                dataSource.CachedOfflineData.EnsureInitialized(false);
                string settingsData = dataSource.CachedOfflineData.GetSettings();
                // Null also means the cache holds no settings text.
                if (string.IsNullOrEmpty(settingsData))
                {
                    return null;
                }

                try
                {
                    return Serializer.Deserialize<DataSourceSettings>(settingsData, false);
                }
                catch (Exception ex)
                {
                    ConnectionLogHelper.LogException(ex);
                    // Unreadable settings are logged and return a default object rather than null.
                    // Callers can therefore tell "no settings" (null) apart from "unreadable"
                    // (empty settings).
                    return new DataSourceSettings();
                }
            }
        }

        public static DataSourceCacheEntry GetOrCreateCache(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            lock (_cacheLock)
            {
                DataSourceCacheEntry entry;
                // An existing entry is reused. If a different DataSource2 instance with the same
                // ID is passed, the entry is re-pointed to it.
                if (_cacheEntries.ContainsKey(dataSource.ID))
                {
                    entry = _cacheEntries[dataSource.ID];
                    if (entry.DataSource != dataSource)
                    {
                        entry.DataSource = dataSource;
                    }
                    return entry;
                }

                // The engine is read only when the entry is created, so a later engine change does
                // not replace an existing entry. Standard maps to SqliteOfflineCache and Legacy to
                // LegacyOfflineCache; EntitlementCheck and any other value map to
                // FileOfflineCache.
                switch (OfflineEngine)
                {
                    case OfflineEngineType.Standard:
                        entry = new SqliteOfflineCache(dataSource);
                        break;
                    case OfflineEngineType.Legacy:
                        entry = new LegacyOfflineCache(dataSource);
                        break;
                    default:
                        entry = new FileOfflineCache(dataSource);
                        break;
                }

                _cacheEntries.Add(dataSource.ID, entry);
                return entry;
            }
        }

        public static Connection[] GetSecureConnections()
        {
            return ConnectionHelper.ActiveConnections.Where(c => c.IsSecureGroup).ToArray();
        }

        public static void RequestOnlineTransition(DataSource2 dataSource, bool refreshView = true)
        {
            // These early returns happen before the try, so no view refresh takes place for
            // unlicensed, null or non-ReadWrite data sources.
            if (!Edition.IsLicensed)
            {
                return;
            }

            if (dataSource == null)
            {
                return;
            }

            if (!IsInOfflineMode(dataSource, OfflineMode.ReadWrite))
            {
                return;
            }

            try
            {
                // While GoOnline is running, the data source is only flagged offline again.
                // refreshView is forced to true here so the finally block refreshes.
                if (dataSource.IsGoingOnline)
                {
                    dataSource.IsOffline = true;
                    refreshView = true;
                    return;
                }

                int attempts = 0;
                // The password prompt appears only when password security and
                // PromptForOfflineAccess are both on. A cancel logs off at once. Three wrong
                // entries also log off: the attempts count goes 1, 2, 3 and stops. In both cases
                // IsOffline is left unchanged.
                if (AppConfig.ActionQueueSettings.OfflineSecurity == OfflineSecurity.Password
                    && AppConfig.ActionQueueSettings.PromptForOfflineAccess)
                {
                    while (true)
                    {
                        PasswordPromptResult result = AppServices.Dialogs.PromptForPassword(string.Empty, false);
                        if (result.Canceled)
                        {
                            LogOff();
                            return;
                        }

                        string passwordHash = SecurityContext.HashString(result.Password);
                        // Compares the hash of the typed text with the stored value, which
                        // ConfigureOfflineSecurity saved as a hash.
                        if (passwordHash == StringUtils.FromSecureString(AppConfig.ActionQueueSettings.OfflinePassword))
                        {
                            break;
                        }

                        attempts++;
                        if (attempts >= 3)
                        {
                            LogOff();
                            return;
                        }
                    }
                }

                // When the data source requires an offline login, the security info read from the
                // cache must pass ValidateOffline. Otherwise the data source is not switched.
                if (dataSource.Security.RequiresOfflineLogin
                    && !dataSource.Security.ValidateOffline(GetOfflineSecurityInfo(dataSource)))
                {
                    return;
                }

                dataSource.IsOffline = true;
            }
            finally
            {
                // Runs after every path past the early guards, including the LogOff returns.
                if (refreshView)
                {
                    AppServices.Dialogs.RefreshDataSourceStatus();
                    AppServices.Dialogs.RefreshTree(false);
                }
            }
        }

        public static bool ShouldUseOffline()
        {
            // Asks the question only when the data source is not already flagged offline, has
            // ReadWrite offline storage, and either cannot be pinged or fails the ping. A yes
            // answer requests offline mode and returns true.
            if (!IsOnlineRequested && ConnectionHelper.CurrentDataSource != null && HasOfflineData)
            {
                if (!ConnectionHelper.CurrentDataSource.SupportPingOnline || !ConnectionHelper.CurrentDataSource.PingOnline())
                {
                    if (AppServices.Dialogs.AskQuestion(ErrorMessages.UnableToConnectGoOffline, false))
                    {
                        RequestOnlineTransition(ConnectionHelper.CurrentDataSource, true);
                        return true;
                    }
                }
            }

            // Otherwise reports the current offline flag unchanged.
            return IsOnlineRequested;
        }

        public static void GoOnline()
        {
            DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
            if (dataSource == null)
            {
                return;
            }

            // Only data sources currently flagged offline, tested through their cache entry, are
            // brought back.
            if (!dataSource.CachedOfflineData.DataSource.IsOffline)
            {
                return;
            }

            // The availability check comes first, so a data source that cannot be reached stays
            // offline and unchanged.
            if (!AppSettings.IsDataSourceAvailable(dataSource))
            {
                AppServices.Dialogs.ShowWarning(ErrorMessages.TheDataSourceIsOffline, false);
                return;
            }

            try
            {
                // IsGoingOnline stays set for the whole sync and is cleared in finally, even when
                // the sync throws. IsOffline is cleared first, so IsOnlineRequested is false when
                // SyncOfflineChanges checks it.
                dataSource.IsGoingOnline = true;
                dataSource.CachedOfflineData.DataSource.IsOffline = false;
                List<Connection> connections = dataSource.CachedOfflineData.GetAllConnections();
                // Every cached connection is passed in, with continueOnError false, so the sync
                // starts with a server refresh.
                SyncOfflineChanges(connections, false);
            }
            finally
            {
                dataSource.IsGoingOnline = false;
            }
        }

        public static bool IsOfflineDataValid(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return false;
            }

            if (dataSource.IsCustomOffline)
            {
                // Custom offline data sources count as valid without any security or expiration
                // check.
                return true;
            }

            SecurityInfo securityInfo = GetOfflineSecurityInfo(dataSource);
            // Without stored security info the data is invalid. This is also logged when security
            // debugging is on.
            if (securityInfo == null)
            {
                if (AppConfig.ActionQueueSettings.HasDebugLevel(DebugLevel.Security))
                {
                    AppServices.AutoUpdater.WriteDebugLog(StringTable.ReadString(8514), ProfilerLevel.Performance);
                }
                return false;
            }

            // Dumps every field of the security info to the debug log, but only at the Security
            // debug level.
            if (AppConfig.ActionQueueSettings.HasDebugLevel(DebugLevel.Security))
            {
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8603)), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8646)), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8689), securityInfo.CanAdd), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8712), securityInfo.CanDelete), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8741), securityInfo.CanEdit), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8766)), ProfilerLevel.Performance);
                securityInfo.GroupInfos.ForEach(g => AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(9410), g), ProfilerLevel.Performance));
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8797), securityInfo.IsAdministrator), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8838), securityInfo.OfflineHash), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8871), securityInfo.OfflineUser), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8904)), ProfilerLevel.Performance);
                securityInfo.SecurityValues.ForEach(v => AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(9410), v), ProfilerLevel.Performance));
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8943), securityInfo.UserInfoID), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8974), securityInfo.UserOverrideString), ProfilerLevel.Performance);
                AppServices.AutoUpdater.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(8646)), ProfilerLevel.Performance);
            }

            // The flag makes UpdateOfflineOverride ignore calls while the stored security info is
            // being applied. It is reset in finally, even if the apply throws.
            _isApplyingSecurity = true;
            try
            {
                SecurityContext.ApplySecurityInfo(securityInfo);
            }
            finally
            {
                _isApplyingSecurity = false;
            }

            DateTime? expiration = dataSource.CachedOfflineData.GetExpirationDate();
            // A missing expiration date never expires the data. A past date shows an error,
            // releases the cache file and reports the data as invalid.
            if (expiration.HasValue && expiration.Value < DateTime.Now)
            {
                AppServices.Dialogs.ShowError(ErrorMessages.UnableToReadTheOldOfflineData, false);
                ReleaseOfflineFile(dataSource);
                return false;
            }

            return true;
        }

        #region "Events"

        public static void LogConnectionActivity(ILogEndEvent endEvent)
        {
            // Each logging method follows the same pattern. It does nothing without ReadWrite
            // mode; otherwise it converts the event to OfflineData and writes it as an encrypted
            // file for ProcessOfflineLogs to replay later.
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            OfflineData offlineData = ToOfflineData(endEvent);
            SaveOfflineLog(offlineData);
        }

        public static void LogConnectionMessage(Connection conn, string message, string comment)
        {
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            // Messages are stored with log type Info, and replay sends them to LogInfo.
            OfflineData offlineData = ToOfflineData(LogConnectionInfoType.Info, conn, message, comment);
            SaveOfflineLog(offlineData);
        }

        public static void LogConnectionPrompt(IConnectionResultEvent resultEvent)
        {
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            OfflineData offlineData = ToOfflineData(resultEvent);
            SaveOfflineLog(offlineData);
        }

        public static void LogConnectionClosed(ConnectionClosedEvent closedEvent)
        {
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            // Closed events are stored with log type CredentialsSentToPlugin.
            // ProcessOfflineLogFile replays that type through LogCredentialsSentToPlugin using the
            // stored connection.
            OfflineData offlineData = ToOfflineData(closedEvent);
            SaveOfflineLog(offlineData);
        }

        public static void LogConnectionComment(ConnectionMoveRequest moveRequest)
        {
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            OfflineData offlineData = ToOfflineData(moveRequest);
            SaveOfflineLog(offlineData);
        }

        public static void LogDataSourceEvent(IConnectionStartEvent startEvent)
        {
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            OfflineData offlineData = ToOfflineData(startEvent);
            SaveOfflineLog(offlineData);
        }

        public static void LogConnectionStart(IConnectionStopEvent stopEvent)
        {
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            OfflineData offlineData = ToOfflineData(stopEvent);
            SaveOfflineLog(offlineData);
        }

        public static void QueueConnectionUpdate(Connection conn)
        {
            // Uses the current data source without a null check.
            DataSource2 dataSource = ConnectionHelper.CurrentDataSource;

            if (dataSource.IsCustomOffline)
            {
                return;
            }

            // Custom offline data sources and data sources without ReadOnly mode queue nothing.
            if (!IsInOfflineMode(dataSource, OfflineMode.ReadOnly))
            {
                return;
            }

            dataSource.CachedOfflineData.EnsureInitialized(false);

            // The queued item holds the result of CloneWithoutParent. ProcessWorkItems disposes
            // the queued connection once it has been written.
            conn = conn.CloneWithoutParent(null);

            var job = new OfflineWorkItem()
            {
                Connection = conn,
                DataSource = dataSource
            };

            // The write is only queued, so the cache is updated later on the worker thread or by
            // SaveOfflineFileWithProgress.
            DataSourcesTheadChanges.Enqueue(job);
        }

        #endregion

        public static bool OfflineFileExists(DataSourceCacheEntry data)
        {
            return File.Exists(GetCacheFilePath(data));
        }

        public static long GetOfflineFileSize(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                // Returns 0 for a null data source or one without ReadOnly mode. Otherwise returns
                // the size of the cache file at the entry's CacheFilePath.
                return 0L;
            }

            if (!IsInOfflineMode(dataSource, OfflineMode.ReadOnly))
            {
                return 0L;
            }

            return FileUtils.GetFileSize(GetCacheFilePath(dataSource.CachedOfflineData));
        }

        public static bool HasOfflineStorage(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return false;
            }

            if (!IsInOfflineMode(dataSource, OfflineMode.ReadWrite))
            {
                return false;
            }

            if (!IsInOfflineMode(dataSource, OfflineMode.ReadWrite))
            {
                return false;
            }

            // With ReadWrite mode, storage exists if the cache file exists, or if the data source
            // is custom offline and reports custom data.
            return OfflineFileExists(dataSource.CachedOfflineData)
                || (dataSource.IsCustomOffline && dataSource.HasCustomOfflineData);
        }

        public static IEnumerable<Connection> LoadOfflineConnections(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return new Connection[0];
            }

            if (!IsInOfflineMode(dataSource, OfflineMode.ReadOnly))
            {
                return new Connection[0];
            }

            // A cache file is required, except for custom offline data sources.
            if (!OfflineFileExists(dataSource.CachedOfflineData) && !dataSource.IsCustomOffline)
            {
                return new Connection[0];
            }

            // The version and cache IDs are cleared on both the entry and the data source before
            // loading. Afterwards, the entry's values are copied back to the data source, so it
            // reflects whatever the load left in them.
            ResetOfflineCache(dataSource, true);

            // If security cannot be switched to offline, no connections are returned.
            if (!SecurityContext.ResetToOffline())
            {
                return new Connection[0];
            }

            dataSource.CachedOfflineData.EnsureInitialized(false);
            IEnumerable<Connection> connections = dataSource.CachedOfflineData.LoadConnections();
            dataSource.CacheVersion = dataSource.CachedOfflineData.Version;
            dataSource.OfflineCacheId = dataSource.CachedOfflineData.CacheID.ToString();
            return connections;
        }

        public static void ProcessOfflineLogs()
        {
            if (!IsInOfflineMode(OfflineMode.ReadWrite))
            {
                return;
            }

            // Each file is replayed and then deleted by ProcessOfflineLogFile. A file that throws
            // is logged and deleted as well, so it is not replayed on the next run.
            foreach (string fileName in AppPaths.GetOfflineFiles())
            {
                try
                {
                    ProcessOfflineLogFile(fileName);
                }
                catch (Exception ex)
                {
                    ConnectionLogHelper.LogError(ex, true);
                    ConnectionLogHelper.LogError(string.Format(StringTable.ReadString(9021), fileName));
                    File.Delete(fileName);
                }
            }
        }

        public static void AddOfflineConnection(DataSource2 dataSource, Connection conn)
        {
            if (dataSource == null)
            {
                return;
            }

            // Stores directly into the cache entry, with no mode check and without going through
            // the work queue.
            dataSource.CachedOfflineData.StoreConnection(conn);
        }

        public static void OnOfflineInitialized()
        {
        }

        public static void QueueOfflineSync(DataSource2 dataSource)
        {
            if (!Edition.IsLicensed)
            {
                return;
            }

            // Returns at once. The save runs on a thread-pool thread, which gives up if the
            // current data source changes in the meantime.
            ThreadPool.QueueUserWorkItem(SaveOfflineCacheWorker, dataSource);
        }

        public static void UpdateOfflineHash(string data, string hash)
        {
            DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
            if (dataSource == null)
            {
                return;
            }

            // With ReadOnly mode, the label is always stored. While flagged offline, a new random
            // ID replaces CacheIdText while OnlineCacheIdText keeps the last online hash.
            // SyncOfflineChanges then sees the two differ and treats the private vault as changed
            // offline.
            if (IsInOfflineMode(OfflineMode.ReadOnly))
            {
                dataSource.CachedOfflineData.CacheLabel = data;
                if (IsOnlineRequested)
                {
                    dataSource.CachedOfflineData.CacheIdText = Guid.NewGuid().ToString();
                }
                else
                {
                    // While online, both IDs get the same hash, which marks the vault as
                    // unchanged.
                    dataSource.CachedOfflineData.CacheIdText = hash;
                    dataSource.CachedOfflineData.OnlineCacheIdText = hash;
                }
            }
        }

        public static void UpdateOfflineOverride(string overrides)
        {
            // Ignored while IsOfflineDataValid is applying the stored security info.
            if (_isApplyingSecurity)
            {
                return;
            }

            DataSourceCacheEntry offline = CurrentDataSource;
            if (offline == null)
            {
                return;
            }

            // While online with unsynced offline changes, the stored override values are left as
            // they are for SyncOfflineChanges to compare.
            if (!IsOnlineRequested && offline.HasPendingChanges)
            {
                return;
            }

            if (IsInOfflineMode(OfflineMode.ReadOnly))
            {
                offline.UserOverrides = overrides;
                // Empty overrides clear the hashes. The online hash is cleared only when the data
                // source is not flagged offline.
                if (string.IsNullOrEmpty(overrides))
                {
                    offline.UserOverridesHash = string.Empty;
                    if (!IsOnlineRequested)
                    {
                        offline.OnlineUserOverridesHash = string.Empty;
                    }
                    return;
                }

                // The stored hash is the decimal text of a 32-bit hash. Offline, only
                // UserOverridesHash changes, so it differs from OnlineUserOverridesHash and the
                // sync reconciliation branch runs.
                string hash = StringUtils.GetHashCode32(overrides).ToString();
                offline.UserOverridesHash = hash;
                if (!IsOnlineRequested)
                {
                    offline.OnlineUserOverridesHash = hash;
                }
            }
        }

        internal static bool IsInOfflineMode(DataSource2 dataSource, OfflineMode mode = OfflineMode.ReadOnly)
        {
            if (dataSource == null)
            {
                return false;
            }

            // The current data source goes through the global flags, which also include the
            // settings and the custom security mode. Other data sources use their own check. This
            // overload defaults to ReadOnly, while the public one defaults to ReadWrite.
            if (dataSource == ConnectionHelper.CurrentDataSource)
            {
                return IsInOfflineMode(mode);
            }

            return dataSource.IsInOfflineMode(mode);
        }

        internal static string GetCacheKey(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            // The cache key is the entry's ConnectionString. ConfigureOfflineSecurity passes it to
            // VerifyPassword.
            return dataSource.CachedOfflineData.ConnectionString;
        }

        internal static List<Connection> GetCachedConnections(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            using (Profiler.BeginProfile(StringTable.ReadString(9040), true, ProfilerLevel.Performance))
            {
                return dataSource.CachedOfflineData.GetAllConnections();
            }
        }

        internal static void OnDebugMessage(Exception ex, Action<string> errorMessageMethod = null)
        {
            if (ex == null)
            {
                return;
            }

            // Without a callback the exception is logged. With one, only its message is passed on.
            if (errorMessageMethod == null)
            {
                ConnectionLogHelper.LogError(ex, true);
                return;
            }

            errorMessageMethod(ex.Message);
        }

        internal static void OnDebugMessage(string message, Action<string> errorMessageMethod = null)
        {
            // Empty messages are dropped. Other messages go to the callback if one is given,
            // otherwise to the log.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            if (errorMessageMethod == null)
            {
                ConnectionLogHelper.LogMessage(message);
                return;
            }

            errorMessageMethod(message);
        }

        internal static string GetCacheFilePath(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            return GetCacheFilePath(dataSource.CachedOfflineData);
        }

        internal static string GetCacheFilePath(DataSourceCacheEntry data)
        {
            return data.CacheFilePath;
        }

        internal static bool SyncOfflineChanges(List<Connection> connections, bool continueOnError = false)
        {
            // A null list becomes empty, so only the override and vault reconciliation can do
            // work.
            if (connections == null)
            {
                connections = new List<Connection>();
            }

            // A nested call returns true at once. The flag is set below and cleared in finally.
            if (IsSyncingChanges)
            {
                return true;
            }

            DataSourceCacheEntry offline = CurrentDataSource;

            // Without Enabled offline mode, the method only refreshes. If the refresh throws a
            // cache or cancel exception, the data source is flagged offline again and refreshed
            // once more. Every path here returns true.
            if (!IsOfflineEnabled)
            {
                try
                {
                    AppServices.Dialogs.RefreshDataSourceStatus();
                    AppServices.Dialogs.RefreshTree(true);
                }
                catch (Exception ex)
                {
                    if (ex is CacheException || ex is CancelledException)
                    {
                        ConnectionHelper.IsReady = true;
                        offline.DataSource.IsOffline = true;
                        AppServices.Dialogs.RefreshDataSourceStatus();
                        AppServices.Dialogs.RefreshTree(true);
                        return true;
                    }
                    throw;
                }
                return true;
            }

            IsSyncingChanges = true;
            bool refreshTree = true;
            try
            {
                // The serialized form of each connection is captured before the server refresh.
                // ReviewOfflineChanges and RestoreChanges both work from these items.
                List<OfflineSyncItem> syncItems = connections.Select(c => new OfflineSyncItem()
                {
                    Offline = c,
                    OfflineData = offline.SerializeConnection(c)
                }).ToList();

                // Snapshots of the version, cache IDs and overrides, taken before the refresh. The
                // rejection branches below use them to put the entry back as it was.
                byte[] version = offline.Version;
                string cacheLabel = offline.CacheLabel;
                string cacheIdText = offline.CacheIdText;
                string onlineCacheIdText = offline.OnlineCacheIdText;
                string userOverrides = offline.UserOverrides;
                string userOverridesHash = offline.UserOverridesHash;
                string onlineUserOverridesHash = offline.OnlineUserOverridesHash;

                // With continueOnError false, the data source is refreshed from the server first.
                // A cache or cancel exception flags it offline again and ends the sync with true.
                if (!continueOnError)
                {
                    try
                    {
                        ConnectionHelper.RefreshDataSource();
                    }
                    catch (Exception ex)
                    {
                        if (ex is CacheException || ex is CancelledException)
                        {
                            ConnectionHelper.IsReady = true;
                            offline.DataSource.IsOffline = true;
                            return true;
                        }
                        throw;
                    }
                }

                // If the data source is flagged offline after the refresh, nothing is reconciled.
                if (IsOnlineRequested)
                {
                    return true;
                }

                Connection[] liveConnections = ConnectionHelper.ActiveConnections;
                // Pairs each offline connection with the live connection that has the same ID.
                // Live stays null when the server has none.
                syncItems.Where(s => s.Offline != null)
                    .ForEach(s => s.Live = liveConnections.FirstOrDefault(c => c.ID == s.Offline.ID));

                if (syncItems.Count != 0)
                {
                    // If the user rejects the review with continueOnError, an offline switch is
                    // requested. If it does not take effect, a CancelledException is thrown;
                    // otherwise the snapshots are restored. Without continueOnError, the data
                    // source goes offline and the changes are restored as well. Both branches
                    // return false.
                    if (!AppServices.Dialogs.ReviewOfflineChanges(syncItems, continueOnError))
                    {
                        if (continueOnError)
                        {
                            RequestOnlineTransition(offline.DataSource, true);
                            if (!IsOnlineRequested)
                            {
                                throw new CancelledException();
                            }

                            offline.RestoreVersion(version);
                            offline.RestoreCacheIds(cacheLabel, cacheIdText, onlineCacheIdText);
                            offline.SetUserOverrides(userOverrides, userOverridesHash, onlineUserOverridesHash);
                            return false;
                        }

                        //Switch to offline mode and restore the cached data for the next call
                        offline.DataSource.IsOffline = true;
                        offline.RestoreChanges(syncItems);
                        offline.RestoreVersion(version);
                        offline.RestoreCacheIds(cacheLabel, cacheIdText, onlineCacheIdText);
                        offline.SetUserOverrides(userOverrides, userOverridesHash, onlineUserOverridesHash);
                        return false;
                    }

                    // Failures from applying and reverting are added together and shown in one
                    // warning. For example, 2 failed applies plus 1 failed revert show 3.
                    int failedCount = ApplyAcceptedChanges(syncItems);
                    failedCount += RevertRejectedChanges(syncItems);

                    if (failedCount > 0)
                    {
                        AppServices.Dialogs.ShowWarning(string.Format(ErrorMessages.XOfflineEditsFailedToSyncViewTheApplicationLogForMoreInformation, failedCount), false);
                    }
                }

                // Without ReadWrite mode, the override and vault reconciliation is skipped.
                if (!IsInOfflineMode(offline.DataSource, OfflineMode.ReadWrite))
                {
                    return true;
                }

                // A differing offline hash means the overrides changed offline. The server's
                // current hash is then compared with the one recorded when last online. Example:
                // recorded A, offline B, server A keeps the offline value without asking; server C
                // asks the user.
                if (!AreStringsEqual(onlineUserOverridesHash, userOverridesHash))
                {
                    UserEntity currentUser = offline.DataSource.Security.GetUser();
                    UserEntity onlineUser = offline.DataSource.Security.GetUser(currentUser.UserSecurity.ID);
                    string onlineOverrides = onlineUser == null ? null : onlineUser.UserAccount.ConnectionOverrides;
                    string onlineOverridesHash = string.IsNullOrEmpty(onlineOverrides) ? null : StringUtils.GetHashCode32(onlineOverrides).ToString();

                    bool useOfflineOverrides = true;
                    if (!AreStringsEqual(onlineOverridesHash, onlineUserOverridesHash))
                    {
                        useOfflineOverrides = AppServices.Dialogs.Confirm(ErrorMessages.YouHaveUserOverridesChangesInBothOfflineAndOnlineWouldYouLikeToOverrideYourOnlineChangesWithTheOfflineChanges, false);
                    }

                    // The chosen overrides are applied. Choosing offline also saves them to the
                    // data source and makes all three stored hashes equal.
                    OverrideApplier.CurrentOverrides = useOfflineOverrides ? userOverrides : onlineOverrides;

                    if (useOfflineOverrides)
                    {
                        offline.SetUserOverrides(userOverrides, userOverridesHash, userOverridesHash);
                        offline.DataSource.SaveUserOverrides(userOverrides);
                    }
                    else
                    {
                        offline.SetUserOverrides(onlineOverrides, onlineOverridesHash, onlineOverridesHash);
                    }
                }

                // The vault was changed offline when CacheIdText no longer matches the last online
                // ID. If the server's vault hash has also moved since then, the user decides;
                // otherwise the offline label is saved.
                if (!AreStringsEqual(onlineCacheIdText, cacheIdText))
                {
                    string currentVaultHash = AppServices.VaultService.GetPrivateVaultHash();
                    bool useOfflineVault = true;
                    if (!AreStringsEqual(currentVaultHash, onlineCacheIdText))
                    {
                        useOfflineVault = AppServices.Dialogs.Confirm(ErrorMessages.YouHavePrivateVaultChangesInBothOfflineAndOnlineWouldYouLikeToOverrideYourOnlineChangesWithTheOfflineChanges, false);
                    }

                    if (useOfflineVault)
                    {
                        AdminOverrides.SavePrivateVault(cacheLabel);
                    }
                }

                // The entry's version and cache ID are copied to the data source only when they
                // are set.
                if (offline.Version != null)
                {
                    offline.DataSource.CacheVersion = offline.Version;
                }

                if (offline.CacheID != Guid.Empty)
                {
                    offline.DataSource.OfflineCacheId = offline.CacheID.ToString();
                }

                return true;
            }
            catch (CancelledException)
            {
                // On cancel, the current data source's cache IDs are cleared and the tree refresh
                // is skipped before rethrowing.
                ResetOfflineCache(null, true);
                refreshTree = false;
                throw;
            }
            finally
            {
                // The status is always refreshed, and the re-entry flag is always cleared.
                AppServices.Dialogs.RefreshDataSourceStatus();
                if (refreshTree)
                {
                    AppServices.Dialogs.RefreshTree(true);
                }
                IsSyncingChanges = false;
            }
        }

        private static void SaveOfflineCacheWorker(object state)
        {
            DataSource2 dataSource = state as DataSource2;
            if (dataSource == null)
            {
                return;
            }

            // Data sources that cannot save, lack ReadOnly mode or have no cache file are skipped.
            if (!dataSource.CanSaveOffline)
            {
                return;
            }

            if (!IsInOfflineMode(dataSource, OfflineMode.ReadOnly))
            {
                return;
            }

            using (Profiler.BeginProfile(StringTable.ReadString(9071), true, ProfilerLevel.Performance))
            {
                if (!OfflineFileExists(dataSource.CachedOfflineData))
                {
                    return;
                }

                // This runs on a thread-pool thread while the user may switch data sources. It
                // checks between steps and gives up if the current data source has changed. The
                // finally block still ends the transaction on those early returns.
                if (IsDataSourceChanged(dataSource))
                {
                    return;
                }

                dataSource.CachedOfflineData.EnsureInitialized(false);
                try
                {
                    dataSource.CachedOfflineData.BeginTransaction();

                    using (Profiler.BeginProfile(StringTable.ReadString(9118), true, ProfilerLevel.Performance))
                    {
                        if (IsDataSourceChanged(dataSource))
                        {
                            return;
                        }

                        SecurityInfo securityInfo = SecurityContext.CreateSecurityInfo();
                        // The security snapshot is stored with user overrides blanked.
                        // GetOfflineSecurityInfo puts the entry's separately stored UserOverrides
                        // back in when it reads the snapshot.
                        securityInfo.UserOverrideString = string.Empty;
                        dataSource.CachedOfflineData.SecurityData = Serializer.Serialize(securityInfo);
                    }

                    using (Profiler.BeginProfile(StringTable.ReadString(9149), true, ProfilerLevel.Performance))
                    {
                        if (IsDataSourceChanged(dataSource))
                        {
                            return;
                        }

                        int expirationDays = ConnectionHelper.Settings.OfflineModeExpiration;
                        // An expiration below 1 day means one year from now. For example, 0 gives
                        // now plus one year, and 30 gives now plus 30 days.
                        DateTime expiration = expirationDays < 1
                            ? DateTime.Now.AddYears(1)
                            : DateTime.Now.AddDays(expirationDays);
                        // Records the data source's current cache ID and version along with the
                        // expiration.
                        InsertSyncRecord(dataSource, dataSource.OfflineCacheId, dataSource.CacheVersion, expiration);
                    }

                    if (IsDataSourceChanged(dataSource))
                    {
                        return;
                    }

                    // The handler is copied to a local before the null test, and it is raised on
                    // the worker thread inside the open transaction.
                    OfflineDataSavedHandler handler = OfflineDataSaved;
                    if (handler != null)
                    {
                        handler(dataSource);
                    }
                }
                finally
                {
                    dataSource.CachedOfflineData.EndTransaction();
                }
            }
        }

        private static Connection BuildOfflineConnection(Connection conn, DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            if (conn == null)
            {
                return null;
            }

            // Serializes the connection and loads it back through a CacheRecord, so the result is
            // built from the cached form. Empty serialized data yields null.
            string data = dataSource.CachedOfflineData.SerializeConnection(conn);
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            CacheRecord record = new CacheRecord() { Data = data };
            record.Load(false);
            return record.Connection;
        }

        private static bool IsDataSourceChanged(DataSource2 dataSource)
        {
            // Compares references with the current data source and logs a debug line when they
            // differ.
            if (dataSource != ConnectionHelper.CurrentDataSource)
            {
                ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(9176)), DebugLevel.Offline, false);
                return true;
            }

            return false;
        }

        private static SecurityInfo GetOfflineSecurityInfo(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            try
            {
                DataSourceCacheEntry offline = dataSource.CachedOfflineData;
                string securityData = offline.SecurityData;
                // The security data stored in the cache comes first. When it deserializes, any
                // entity data file is deleted and the cached info is used, with the entry's user
                // overrides restored.
                SecurityInfo securityInfo = Serializer.Deserialize<SecurityInfo>(securityData, false);
                string securityFile = AppPaths.GetEntityDataFolder(dataSource);

                if (securityInfo != null)
                {
                    if (File.Exists(securityFile))
                    {
                        File.Delete(securityFile);
                    }

                    // Both sources of security info switch off drag and drop and import in the
                    // custom security.
                    if (securityInfo.CustomSecurity != null)
                    {
                        ((CustomSecurityBase)securityInfo.CustomSecurity).AllowDragAndDrop = false;
                        ((CustomSecurityBase)securityInfo.CustomSecurity).CanImport = false;
                    }

                    securityInfo.UserOverrideString = offline.UserOverrides;
                    return securityInfo;
                }

                // Otherwise the encrypted entity data file is the fallback. Its overrides are not
                // replaced.
                if (!File.Exists(securityFile))
                {
                    return null;
                }

                securityInfo = SecurityContext.LoadEncrypted<SecurityInfo>(securityFile, false, null);
                if (securityInfo == null)
                {
                    return null;
                }

                if (securityInfo.CustomSecurity != null)
                {
                    ((CustomSecurityBase)securityInfo.CustomSecurity).AllowDragAndDrop = false;
                    ((CustomSecurityBase)securityInfo.CustomSecurity).CanImport = false;
                }

                return securityInfo;
            }
            catch (Exception ex)
            {
                // Any failure is passed to HandleThreadAbort and yields null, which callers treat
                // as missing security.
                ConnectionLogHelper.HandleThreadAbort(ex);
                return null;
            }
        }

        private static void LogOff()
        {
            DataSourceCacheEntry offline = CurrentDataSource;
            if (offline == null)
            {
                return;
            }

            // Empties the data source's version and cache ID, clears the entry, resets the current
            // cache and then logs off the connection layer.
            if (offline.DataSource != null)
            {
                offline.DataSource.CacheVersion = DataSource2.EmptyVersion;
                offline.DataSource.OfflineCacheId = null;
            }

            offline.Clear();
            ResetOfflineCache(null, true);
            ConnectionHelper.LogOff();
        }

        private static void ChangesQueueProcess(object state)
        {
            bool completed = false;
            // Loops until ProcessWorkQueue returns normally, which with stopWhenEmpty false
            // happens only once the queue is stopped. After an exception, the items held in that
            // call's local pending list are lost and a new call starts with an empty list.
            while (!completed)
            {
                try
                {
                    Thread.CurrentThread.Priority = ThreadPriority.Lowest;
                    ProcessWorkQueue(state as WorkQueue<OfflineWorkItem>, false);
                    completed = true;
                }
                catch (Exception ex)
                {
                    ConnectionLogHelper.LogException(ex);
                }
            }
        }

        private static int ApplyAcceptedChanges(IEnumerable<OfflineSyncItem> syncItems)
        {
            int failedCount = 0;
            if (syncItems == null)
            {
                return 0;
            }

            DataSourceCacheEntry offline = CurrentDataSource;
            if (offline == null)
            {
                return 0;
            }

            // Only items with Accept equal to true are applied. Actions other than Delete, Add and
            // Update are ignored, and each exception counts as one failure.
            syncItems.Where(s => s.Accept == true).ToList().ForEach(item =>
            {
                Connection conn = item.Offline;
                try
                {
                    switch (conn.OfflineAction)
                    {
                        case OfflineAction.Delete:
                            ConnectionHelper.SaveConnection(offline.DataSource, conn, ConnectionDataSourceDestination.Default);
                            break;
                        case OfflineAction.Add:
                            ConnectionHelper.SaveConnection(offline.DataSource, conn, false);
                            break;
                        case OfflineAction.Update:
                            ConnectionHelper.SaveConnection(offline.DataSource, conn, ConnectionDataSourceDestination.Default, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    failedCount++;
                    ConnectionLogHelper.LogMessage(string.Format(StringTable.ReadString(592554), conn.ID, conn.OfflineAction, conn));
                    ConnectionLogHelper.LogError(ex, true);
                }
            });

            return failedCount;
        }

        private static int RevertRejectedChanges(IEnumerable<OfflineSyncItem> syncItems)
        {
            int failedCount = 0;
            if (syncItems == null)
            {
                return 0;
            }

            DataSourceCacheEntry offline = CurrentDataSource;
            if (offline == null)
            {
                return 0;
            }

            // Every item not explicitly accepted, whether false or null, is reverted. Delete and
            // Update reopen a connection rebuilt from the cached form. Add removes the live
            // connection and keeps it in the cache.
            syncItems.Where(s => s.Accept != true).ToList().ForEach(item =>
            {
                Connection conn = item.Offline;
                try
                {
                    switch (conn.OfflineAction)
                    {
                        case OfflineAction.Delete:
                            ConnectionHelper.OpenConnections(offline.DataSource, new Connection[] { BuildOfflineConnection(conn, offline.DataSource) });
                            break;
                        case OfflineAction.Add:
                            ConnectionHelper.RemoveConnectionById(conn.ID);
                            offline.StoreConnection(conn);
                            break;
                        case OfflineAction.Update:
                            ConnectionHelper.OpenConnections(offline.DataSource, new Connection[] { BuildOfflineConnection(conn, offline.DataSource) });
                            break;
                    }
                }
                catch (Exception ex)
                {
                    failedCount++;
                    ConnectionLogHelper.LogMessage(string.Format(StringTable.ReadString(592704), conn.ID, conn.OfflineAction, conn));
                    ConnectionLogHelper.LogError(ex, true);
                }
            });

            return failedCount;
        }

        private static void ProcessOfflineLogFile(string fileName)
        {
            OfflineData offlineData = SecurityContext.LoadEncrypted<OfflineData>(fileName, false, null);
            // An unreadable file returns without being deleted, so it is tried again on the next
            // run.
            if (offlineData == null)
            {
                return;
            }

            // Each log type is replayed through its matching logger call. The file is deleted
            // after the switch, including for types the switch does not handle.
            switch (offlineData.LogType)
            {
                case LogConnectionInfoType.Close:
                    AppServices.ErrorLogger.LogDisconnected(CreateEndEvent(offlineData));
                    break;
                case LogConnectionInfoType.Open:
                    AppServices.ErrorLogger.LogConnecting(CreateResultEvent(offlineData));
                    break;
                case LogConnectionInfoType.VpnDisconnect:
                    AppServices.ErrorLogger.LogVpnDisconnected(CreateStartEvent(offlineData));
                    break;
                case LogConnectionInfoType.VpnConnect:
                    AppServices.ErrorLogger.LogVpnConnecting(CreateStopEvent(offlineData));
                    break;
                case LogConnectionInfoType.MacroScript:
                    AppServices.ErrorLogger.LogMacroScript(CreateMoveRequest(offlineData));
                    break;
                case LogConnectionInfoType.CredentialsSentToPlugin:
                    AppServices.ErrorLogger.LogCredentialsSentToPlugin(offlineData.Connection);
                    break;
                case LogConnectionInfoType.Info:
                    AppServices.ErrorLogger.LogInfo(offlineData.Connection, offlineData.Message);
                    break;
            }

            File.Delete(fileName);
        }

        private static void ProcessWorkQueue(WorkQueue<OfflineWorkItem> queue, bool stopWhenEmpty = false)
        {
            if (queue == null)
            {
                return;
            }

            List<OfflineWorkItem> pending = new List<OfflineWorkItem>();
            // Batches items. Once at least one item is pending and the queue looks empty, it waits
            // 10 ms. A new arrival is added and waiting starts again; otherwise the batch is
            // flushed. Example: items arriving 5 ms apart land in one batch, which is written
            // after 10 ms of quiet.
            while (!queue.IsStopped)
            {
                if (pending.Count > 0 && !queue.HasItems)
                {
                    Thread.Sleep(10);
                    if (queue.HasItems)
                    {
                        pending.Add(queue.Dequeue());
                        continue;
                    }

                    // Items missing a connection or data source are dropped. The rest are grouped
                    // by data source ID, so each group is written to a single cache entry.
                    List<IGrouping<Guid, OfflineWorkItem>> groups = pending
                        .Where(w => w != null && w.Connection != null && w.DataSource != null)
                        .GroupBy(w => w.DataSource.ID)
                        .ToList();

                    // When multithreading is disabled in the config, the groups are written on the
                    // main thread.
                    if (AppConfig.ActionQueueSettings.DisableOfflineMultiThread)
                    {
                        MainThreadDispatcher.RunOnMainThread(() => groups.ForEach(ProcessWorkItems), true);
                    }
                    else
                    {
                        groups.ForEach(ProcessWorkItems);
                    }

                    pending.Clear();
                }

                // With stopWhenEmpty, the queue is stopped only after any pending batch has been
                // flushed by the branch above. The background worker then ends too.
                if (stopWhenEmpty && !queue.HasItems)
                {
                    queue.Stop();
                    return;
                }

                pending.Add(queue.Dequeue());
            }
        }

        private static void SaveOfflineLog(OfflineData offlineData)
        {
            if (offlineData == null)
            {
                return;
            }

            string fileNameFormat = StringTable.ReadString(9283);
            // The name combines a formatted timestamp, the counter and a suffix from the string
            // table. The counter keeps names distinct when two logs share the same timestamp.
            string fileName = string.Format(fileNameFormat,
                DateTime.Now.ToString(StringTable.ReadString(9314)).Replace(StringTable.ReadString(9317), StringTable.ReadString(9320)),
                _logFileCounter,
                StringTable.ReadString(9323));
            fileName = Path.Combine(AppPaths.OfflineFolder, fileName);
            _logFileCounter++;

            // The folder is created on first use.
            if (!Directory.Exists(AppPaths.OfflineFolder))
            {
                Directory.CreateDirectory(AppPaths.OfflineFolder);
            }

            SecurityContext.SaveEncryptedFile(fileName, offlineData, Path.GetFileName(fileName), false);
        }

        private static void CopyDates(OfflineData source, IConnectionEvent target)
        {
            // DateTime.MinValue marks an unset date in OfflineData, so such dates are not copied
            // onto the event.
            if (source.EndDateTime != DateTime.MinValue)
            {
                target.EndDateTime = source.EndDateTime;
            }

            if (source.EndDateTimeUtc != DateTime.MinValue)
            {
                target.EndDateTimeUtc = source.EndDateTimeUtc;
            }

            if (source.StartDateTime != DateTime.MinValue)
            {
                target.StartDateTime = source.StartDateTime;
            }

            if (source.StartDateTimeUtc != DateTime.MinValue)
            {
                target.StartDateTimeUtc = source.StartDateTimeUtc;
            }
        }

        private static void CopyDates(IConnectionEvent source, OfflineData target)
        {
            if (source.StartDateTime != DateTime.MinValue)
            {
                target.StartDateTime = source.StartDateTime;
            }

            if (source.StartDateTimeUtc != DateTime.MinValue)
            {
                target.StartDateTimeUtc = source.StartDateTimeUtc;
            }

            // On the event side the end dates are nullable, so they are copied only when present.
            if (source.EndDateTime.HasValue)
            {
                target.EndDateTime = source.EndDateTime.Value;
            }

            if (source.EndDateTimeUtc.HasValue)
            {
                target.EndDateTimeUtc = source.EndDateTimeUtc.Value;
            }
        }

        private static void ProcessWorkItems(IEnumerable<OfflineWorkItem> workItems)
        {
            if (workItems == null)
            {
                return;
            }

            using (IConnectionLoadSink profiler = Profiler.BeginProfile(StringTable.ReadString(9332), true, ProfilerLevel.Performance))
            {
                workItems = workItems.ToArray();
                // ProcessWorkQueue grouped these items by data source ID, so the first item's data
                // source stands for the whole group.
                DataSource2 dataSource = workItems.First().DataSource;
                DataSourceCacheEntry offline = dataSource.CachedOfflineData;
                offline.EnsureInitialized(false);

                // An update of a secure-group connection counts as a removal. Connections with any
                // other cache action are neither stored nor removed.
                List<OfflineWorkItem> updates = workItems
                    .Where(w => w.Connection.IntelligentCacheAction == IntelligentCacheAction.Update && !w.Connection.IsSecureGroup)
                    .ToList();
                List<OfflineWorkItem> removals = workItems
                    .Where(w => w.Connection.IntelligentCacheAction == IntelligentCacheAction.Remove || w.Connection.IsSecureGroup)
                    .ToList();

                try
                {
                    // Stores and removals share one transaction. The transaction is ended and the
                    // entry flushed even when a write throws.
                    offline.BeginTransaction();
                    updates.ForEach(w => offline.StoreConnection(w.Connection));
                    offline.RemoveConnections(removals.Select(w => w.Connection).ToList());
                }
                finally
                {
                    offline.EndTransaction();
                    offline.Flush();
                }

                ConnectionLogHelper.WriteDebugLog(Profiler.FormatMessage(string.Format(StringTable.ReadString(9369), removals.Count, updates.Count)), DebugLevel.Cache, false);
                profiler.Count = removals.Count;

                // Every connection in the group is disposed after writing, including those in
                // neither list.
                workItems.ForEach(w => w.Connection.Dispose());
            }
        }

        private static ILogEndEvent CreateEndEvent(OfflineData offlineData)
        {
            ILogEndEvent endEvent = new ILogEndEvent(offlineData.ResultID, offlineData.DataSourceID, offlineData.Connection, offlineData.ClosePrompt, offlineData.ActiveTime);
            CopyDates(offlineData, endEvent);
            // ActiveTime is passed to the constructor and also assigned afterwards when it has a
            // value.
            if (offlineData.ActiveTime.HasValue)
            {
                endEvent.ActiveTime = offlineData.ActiveTime.Value;
            }
            return endEvent;
        }

        private static IConnectionResultEvent CreateResultEvent(OfflineData offlineData)
        {
            // A missing connection gives an empty host user name. The prompt is set only when it
            // is non-empty.
            string hostUserName = offlineData.Connection == null ? string.Empty : offlineData.Connection.HostUserName;
            IConnectionResultEvent resultEvent = new IConnectionResultEvent(offlineData.Connection, offlineData.DataSourceID, offlineData.Message, hostUserName, offlineData.ResultIDAsGuid);
            if (!string.IsNullOrEmpty(offlineData.Prompt))
            {
                resultEvent.Prompt = offlineData.Prompt;
            }
            CopyDates(offlineData, resultEvent);
            return resultEvent;
        }

        private static ConnectionMoveRequest CreateMoveRequest(OfflineData offlineData)
        {
            ConnectionMoveRequest moveRequest = new ConnectionMoveRequest(offlineData.Connection, offlineData.DataSourceID, offlineData.Message, offlineData.Comment);
            CopyDates(offlineData, moveRequest);
            return moveRequest;
        }

        private static IConnectionStartEvent CreateStartEvent(OfflineData offlineData)
        {
            IConnectionStartEvent startEvent = new IConnectionStartEvent(offlineData.Connection, offlineData.DataSourceID);
            CopyDates(offlineData, startEvent);
            return startEvent;
        }

        private static IConnectionStopEvent CreateStopEvent(OfflineData offlineData)
        {
            IConnectionStopEvent stopEvent = new IConnectionStopEvent(offlineData.Connection, offlineData.DataSourceID);
            CopyDates(offlineData, stopEvent);
            return stopEvent;
        }

        private static OfflineData ToOfflineData(ConnectionClosedEvent closedEvent)
        {
            return CreateOfflineData(closedEvent, LogConnectionInfoType.CredentialsSentToPlugin);
        }

        private static OfflineData ToOfflineData(IConnectionStopEvent stopEvent)
        {
            // Log types map back one to one on replay: stop events become VpnConnect and return
            // through CreateStopEvent, start events become VpnDisconnect, and move requests become
            // MacroScript.
            return CreateOfflineData(stopEvent, LogConnectionInfoType.VpnConnect);
        }

        private static OfflineData ToOfflineData(ConnectionMoveRequest moveRequest)
        {
            return CreateOfflineData(moveRequest, LogConnectionInfoType.MacroScript);
        }

        private static OfflineData ToOfflineData(LogConnectionInfoType logType, Connection conn, string message, string comment)
        {
            IConnectionEvent connectionEvent = new IConnectionEvent(conn, message, comment);
            return CreateOfflineData(connectionEvent, logType);
        }

        private static OfflineData ToOfflineData(IConnectionStartEvent startEvent)
        {
            return CreateOfflineData(startEvent, LogConnectionInfoType.VpnDisconnect);
        }

        private static OfflineData ToOfflineData(IConnectionResultEvent resultEvent)
        {
            OfflineData offlineData = CreateOfflineData(resultEvent, LogConnectionInfoType.Open);
            if (offlineData == null)
            {
                return null;
            }

            offlineData.IsEmbedded = resultEvent.IsEmbedded;
            offlineData.OpenConnectionMode = resultEvent.OpenConnectionMode;
            offlineData.Prompt = resultEvent.Prompt;
            // The result ID is kept as text and is null when absent. Replay reads it back through
            // ResultIDAsGuid.
            offlineData.ResultID = resultEvent.ResultID.HasValue ? resultEvent.ResultID.Value.ToString() : null;
            offlineData.SupportClose = resultEvent.SupportClose;
            return offlineData;
        }

        private static OfflineData ToOfflineData(ILogEndEvent endEvent)
        {
            OfflineData offlineData = CreateOfflineData(endEvent, LogConnectionInfoType.Close);
            if (offlineData == null)
            {
                return null;
            }

            // Besides the close details, the start and end dates are assigned directly. This
            // overwrites whatever CopyDates copied in CreateOfflineData.
            offlineData.ActiveTime = endEvent.ActiveTime;
            offlineData.CloseMode = endEvent.CloseMode;
            offlineData.ClosePrompt = endEvent.ClosePrompt;
            offlineData.ResultID = endEvent.ResultID;
            offlineData.StartDateTime = endEvent.StartDateTime;
            offlineData.StartDateTimeUtc = endEvent.StartDateTimeUtc;
            offlineData.EndDateTime = endEvent.EndDateTime;
            offlineData.EndDateTimeUtc = endEvent.EndDateTimeUtc;
            return offlineData;
        }

        private static OfflineData CreateOfflineData(IConnectionEvent connectionEvent, LogConnectionInfoType logType)
        {
            // A null event yields null, and every logging path then skips writing a file.
            if (connectionEvent == null)
            {
                return null;
            }

            OfflineData offlineData = new OfflineData(logType);
            if (connectionEvent.Connection != null)
            {
                offlineData.ConnectionID = connectionEvent.Connection.ID.ToString();
            }

            CopyDates(connectionEvent, offlineData);
            offlineData.Message = connectionEvent.Message;
            offlineData.Comment = connectionEvent.Comment;
            offlineData.DataSourceID = connectionEvent.DataSourceID;
            return offlineData;
        }

        private static void InsertSyncRecord(DataSource2 dataSource, string cacheId, byte[] version, DateTime expiration)
        {
            if (dataSource == null)
            {
                return;
            }

            DataSourceCacheEntry offline = dataSource.CachedOfflineData;
            offline.EnsureInitialized(false);
            offline.Version = version;
            // An empty or null ID becomes Guid.Empty. Any other text goes to the Guid constructor,
            // which throws on malformed text.
            offline.CacheID = string.IsNullOrEmpty(cacheId) ? Guid.Empty : new Guid(cacheId);
            offline.InsertSyncRecord(expiration);
        }

        /// <summary>
        /// Queue item pairing a cloned connection with its data source. ProcessWorkQueue groups
        /// these items by the data source ID.
        /// </summary>
        private class OfflineWorkItem
        {
            public Connection Connection { get; set; }
            public DataSource2 DataSource { get; set; }
        }
    }
}

/*
 * Queues and runs backups of data-source connections through the backup descriptor whose
 * BackupConnectionType matches the current data source's, falling back to the no-backup
 * descriptor. Automatic requests go into a shared waiting list that merges repeats per data
 * source. A timer flushes that list onto the main thread about ten seconds after it starts, while
 * manual backups run at once. Availability, backup, offline and periodic flags form a chain in
 * which each needs the one before it. Restored connections can be applied to the current data
 * source, to a newly created SQLite data source, or exported to a file the user picks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Timers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace App.Connections
{
    public static partial class ConnectionEvents
    {
        #region Variables

        /// <summary>
        /// Filled once by the static constructor; lookups return the first descriptor whose
        /// BackupConnectionType matches, so list order decides between equal types.
        /// </summary>
        private static readonly List<BackupDescriptor> _descriptors = new List<BackupDescriptor>();
        /// <summary>
        /// Pending automatic backups, always read and changed under a lock on the list itself,
        /// because the timer callback runs off the main thread.
        /// </summary>
        private static readonly List<BackupDescriptorItem> _waitingBackup = new List<BackupDescriptorItem>();
        /// <summary>
        /// The Elapsed handler disables the timer, so each Start gives one flush, and requests made
        /// before it fires are written together.
        /// </summary>
        private static readonly Timer _startBackupTimer = new Timer();

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        static ConnectionEvents()
        {
            // Creates the four descriptors and registers them in lookup order.
            ConnectionEvents.OnlineBackupDescriptor = new OnlineBackupDescriptor();
            ConnectionEvents.FileExportBackupDescriptor = new FileExportBackupDescriptor();
            ConnectionEvents.NoBackupDescriptor = new NoBackupDescriptor();
            ConnectionEvents.HtmlExportBackupDescriptor = new HtmlExportBackupDescriptor();

            _descriptors.Add(ConnectionEvents.OnlineBackupDescriptor);
            _descriptors.Add(ConnectionEvents.FileExportBackupDescriptor);
            _descriptors.Add(ConnectionEvents.NoBackupDescriptor);
            _descriptors.Add(ConnectionEvents.HtmlExportBackupDescriptor);

            //Timer to start backup that was postponed
            _startBackupTimer.Enabled = false;
            _startBackupTimer.Elapsed += (o, a) =>
            {
                // Disabled first so the handler runs once per Start; later BackupDataSource calls
                // start it again.
                _startBackupTimer.Enabled = false;

                BackupDescriptorItem[] backups;
                lock (_waitingBackup)
                {
                    // Snapshot and clear under the lock, so requests arriving while this batch
                    // runs go into a fresh batch and are neither lost nor run twice.
                    backups = _waitingBackup.ToArray();
                    _waitingBackup.Clear();
                }
                // The batch runs on the main thread; DoBackupItem can show a dialog when a backup
                // fails.
                MainThreadDispatcher.RunOnMainThread(() =>
                {
                    foreach (BackupDescriptorItem backup in backups)
                    {
                        DoBackupItem(backup);
                    }
                }, false);
            };
            // Interval is in milliseconds.
            _startBackupTimer.Interval = 10000; //10 seconds
        }

        #region Public propertie

        /// <summary>
        /// Current backup descriptor
        /// </summary>
        public static BackupDescriptor CurrentBackupDescriptor
        {
            get
            {
                // With no data source there is nothing to back up.
                if (AppSettings.CurrentDataSource == null) { return NoBackupDescriptor; }

                // For example, a data source whose type matches the online descriptor gets that
                // descriptor; an unmatched type falls through to NoBackupDescriptor.
                foreach (BackupDescriptor  d in _descriptors)
                {
                    if (AppSettings.CurrentDataSource.BackupConnectionType == d.BackupConnectionType)
                        return d;
                }

                return NoBackupDescriptor;
            }
        }

        /// <summary>
        /// Current backup file path
        /// </summary>
        public static string CurrentBackupFilePath
        {
            get
            {
                // Returns an empty string when backup is off, so callers need not check
                // EnableBackup first.
                if (EnableBackup == false)
                    return string.Empty;

                return CurrentBackupDescriptor.CurrentBackupFilePath;
            }
        }

        /// <summary>
        /// File export backup descriptor
        /// </summary>
        public static FileExportBackupDescriptor FileExportBackupDescriptor { get; set; }

        /// <summary>
        /// Is a backup is in progress
        /// </summary>
        public static bool IsBackupInProgress
        {
            get
            {
                // Counts only queued automatic backups; manual backups never enter the list, and a
                // batch stops counting once the timer has taken it.
                return _waitingBackup.Count > 0;
            }
        }

        /// <summary>
        /// Html export backup descriptor
        /// </summary>
        public static HtmlExportBackupDescriptor HtmlExportBackupDescriptor { get; private set; }

        #endregion

        /// <summary>
        /// Gate chain IsAvailable, EnableBackup, EnableOfflineBackup, EnablePeriodicBackup: each is
        /// false whenever the previous one is, whatever the descriptor's own flag says.
        /// </summary>
        public static bool EnableBackup
        {
            get
            {
                if (ConnectionEvents.IsAvailable == false)
                    return false;

                return ConnectionEvents.CurrentBackupDescriptor.EnableBackup;
            }
        }

        public static bool EnableOfflineBackup
        {
            get
            {
                if (ConnectionEvents.EnableBackup == false)
                    return false;

                return ConnectionEvents.CurrentBackupDescriptor.EnableOfflineBackup;
            }
        }

        public static bool EnablePeriodicBackup
        {
            get
            {
                if (ConnectionEvents.EnableOfflineBackup == false)
                    return false;

                return ConnectionEvents.CurrentBackupDescriptor.EnablePeriodicBackup;
            }
        }

        /// <summary>
        /// Every gate resolves CurrentBackupDescriptor again, so changing the data source changes
        /// these results without any reset.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return ConnectionEvents.CurrentBackupDescriptor.IsAvailable;
            }
        }

        #region Public Properties

        public static NoBackupDescriptor NoBackupDescriptor { get; private set; }

        public static OnlineBackupDescriptor OnlineBackupDescriptor { get; private set; }

        #endregion Public Properties

        #region Public Method

        /// <summary>
        /// Only queues the work; nothing is written until the timer fires or
        /// PerformBackupWaitingBackup runs. Null or empty arrays are ignored.
        /// </summary>
        public static void BackupDataSource(DataSource2 dataSource, Connection[] connectionToBackup, int nbEntry)
        {
            if (EnableBackup == false)
                return;

            if (ArrayUtils.IsNullOrEmpty(connectionToBackup))
                return;

            // Keeps non-shortcut entries and shortcut roots, dropping shortcuts that are not
            // roots.
            connectionToBackup = connectionToBackup.Where(c => c.IsShortcutRoot || c.IsShortcut == false).ToArray();
            // Serialized now, so the queued item holds the connections as they are at call time.
            string connectionString = Serializer.Serialize(connectionToBackup);

            bool alreadyBackupFords = false;


            lock (_waitingBackup)
            {
                // A pending automatic item for the same data source is updated in place: two calls
                // with 5 and then 7 connections before the timer fires leave one item with
                // ItemCount 7.
                foreach (BackupDescriptorItem backup in _waitingBackup)
                {
                    if (backup.DataSourceID == dataSource.ID)
                    {
                        if (backup.ManualBackup == false)
                        {
                            alreadyBackupFords = true;

                            backup.Connections = connectionString;
                            backup.EntryCount = nbEntry;
                            backup.ItemCount = connectionToBackup.Length;
                            break;
                        }
                    }
                }

                if (alreadyBackupFords == false)
                {
                    _waitingBackup.Add(new BackupDescriptorItem(connectionString, dataSource, nbEntry, connectionToBackup.Length, false));
                }
            }

            // If the timer is already running, Start leaves its countdown as is rather than
            // restarting it.
            _startBackupTimer.Start();
        }

        /// <summary>
        /// Runs at once on the calling thread, bypassing the queue and merging, and passes
        /// ManualBackup true to the descriptor.
        /// </summary>
        public static void BackupDataSourcesManual(DataSource2 dataSource, Connection[] connectionToBackup, int nbEntry)
        {
            if (EnableBackup == false)
                return;

            if (ArrayUtils.IsNullOrEmpty(connectionToBackup))
                return;

            connectionToBackup = connectionToBackup.Where(c => c.IsShortcutRoot || c.IsShortcut == false).ToArray();

            var backup = new BackupDescriptorItem(Serializer.Serialize(connectionToBackup), dataSource, nbEntry, connectionToBackup.Length, true);
            DoBackupItem(backup);
        }

        public static bool CheckBackupLocation()
        {
            return CurrentBackupDescriptor.CheckBackupLocation();
        }

        /// <summary>
        /// Returns null when no descriptor matches, unlike CurrentBackupDescriptor, which falls
        /// back to NoBackupDescriptor.
        /// </summary>
        public static BackupDescriptor GetBackupDescriptorFromBackConnectionType(BackupConnectionType backupConnectionType)
        {
            foreach (BackupDescriptor desc in _descriptors)
            {
                if (desc.BackupConnectionType == backupConnectionType)
                    return desc;
            }
            return null;
        }

        /// <summary>
        /// Flushes the queue synchronously on the calling thread with the same snapshot-and-clear
        /// as the timer; a later timer tick then finds an empty list.
        /// </summary>
        public static void PerformBackupWaitingBackup()
        {
            BackupDescriptorItem[] backups;
            lock (_waitingBackup)
            {
                backups = _waitingBackup.ToArray();
                _waitingBackup.Clear();
            }
            foreach (BackupDescriptorItem backup in backups)
            {
                DoBackupItem(backup);
            }
        }

        #region Importing

        /// <summary>
        /// Import backup
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool ImportBackup(string path)
        {
            // Refused when backup is off or periodic backup is on.
            if (ConnectionEvents.CanImportBackup() == false)
                return false;

            // No password is passed here; a null result means there is nothing to apply.
            var result = CurrentBackupDescriptor.ImportBackup(path, null);

            if (result == null)
                return false;

            // Applies the restored connections to the current data source.
            ConnectionHelper.ApplyConnections(result);
            return true;
        }

        public static bool ImportBackupOnVirtual(string password, string path, string label)
        {
            if (ConnectionEvents.CanImportBackup() == false)
                return false;

            var result = CurrentBackupDescriptor.ImportBackup(path, password);

            if (result == null)
                return false;

            // Target is a new SQLite file under the default root, named after the label with an
            // .rdm extension.
            var completeCache = new SQLiteConnectionDataSource()
            {
                Name = label,
                Database = Path.Combine(AppPaths.DefaultRoot, label + ".rdm")
            };

            // If that file exists, the name is rebuilt from the label and path; the loop then
            // keeps drawing names from a string-table format and a new GUID until one is unused.
            if (File.Exists(completeCache.DatabasePathExpanded))
            {
                label = string.Format("{0}_{1}{2}", label, path.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0'), ".rdm");
                completeCache.Database = Path.Combine(AppPaths.DefaultRoot, label);
            }
            while (File.Exists(completeCache.DatabasePathExpanded))
            {
                completeCache.Database = Path.Combine(AppPaths.DefaultRoot, string.Format(StringTable.ReadString(6231), Guid.NewGuid(), ".rdm"));
            }

            // Stops before registering anything if the database cannot be created.
            bool ok = completeCache.CreateDataSource();
            if (!ok)
                return false;
            // Registering and resetting the lists makes the new source appear in
            // ConnectionHelper.DataSources, where it is then found by ID.
            AppConfig.ActionQueueSettings.DataSourceList.Add(completeCache);
            AppConfig.ResetDataSourceLists(false);
            AppServices.Dialogs.DataSource_Refresh();

            DataSource2 datasource = ConnectionHelper.DataSources.FirstOrDefault(ds => ds.ID == completeCache.ID);

            if (datasource == null)
                return false;

            // Made current before applying, so the restored connections land in the new database.
            ConnectionHelper.CurrentDataSource = datasource;
            ConnectionHelper.ApplyConnections(result);
            return true;
        }

        /// <summary>
        /// Restores connections from the backup, then lets the user pick the target file.
        /// </summary>
        public static bool ExportBackupToFile(string password, string path, SecureString exportPassword)
        {
            var connections = CurrentBackupDescriptor.ImportBackup(path, password);

            if (connections == null)
                return false;

            string fileName = string.Format(StringTable.ReadString(556237), path.ToString(CultureInfo.InvariantCulture).PadLeft(5, '0'), ApplicationHost.Application.Name);
            fileName = AppPaths.SanitizeFileName(fileName);

            bool exported = false;
            // The result reads a flag set inside the callback, so it is true only if the callback
            // has run with a non-empty file name by the time the dialog call returns.
            AppServices.Dialogs.ShowSaveFileDialog(ApplicationHost.Application.ExportFileFilter, fileName, false, true, new Action<string>(file =>
            {
                if (string.IsNullOrEmpty(file) == false)
                {
                    ConnectionOperations.ExportConnections(file, connections, true, false, false, exportPassword, false);
                    exported = true;
                }
            }), false);
            return exported;
        }

        #endregion Importing



        #endregion

        #region Private Methods

        /// <summary>
        /// Importing is blocked while periodic backup is on, even when backup itself is enabled.
        /// </summary>
        private static bool CanImportBackup()
        {
            if (EnableBackup == false)
                return false;

            if (EnablePeriodicBackup)
                return false;

            return true;
        }

        /// <summary>
        /// Backup the given waiting item
        /// </summary>
        /// <param name="backup"></param>
        private static void DoBackupItem(BackupDescriptorItem backup)
        {
            // The data source is looked up by its stored ID at run time; a true result ends here,
            // otherwise the backup-failed message is shown.
            if (CurrentBackupDescriptor.BackupDataSource(AppSettings.GetDataSource(backup.DataSourceID.ToString()), backup.Connections, backup.EntryCount, backup.ItemCount, backup.ManualBackup))
                return;

            var val = AppServices.Dialogs.ShowMessage(ErrorMessages.BackupFailed, false);
        }

        #endregion

        /// <summary>
        /// A requested backup keeps the serialized connections and the data source's ID rather than
        /// the DataSource2 object.
        /// </summary>
        private class BackupDescriptorItem
        {
            public BackupDescriptorItem(string connections, DataSource2 dataSource, int entryCount, int itemCount, bool manualBackup)
            {
                Connections = connections;
                DataSourceID = dataSource.ID;
                ManualBackup = manualBackup;
                EntryCount = entryCount;
                ItemCount = itemCount;
            }

            /// <summary>
            /// Connections, EntryCount and ItemCount have public setters so merging can overwrite
            /// them; DataSourceID and ManualBackup stay fixed after construction.
            /// </summary>
            public string Connections { get; set; }

            public Guid DataSourceID { get; private set; }

            public int EntryCount { get; set; }

            public int ItemCount { get; set; }

            public bool ManualBackup { get; private set; }
        }
    }
}

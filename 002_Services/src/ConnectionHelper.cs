/*
 * Gives process-wide static access to the selected data source and to views of one shared
 * connection collection. Most list properties filter connectionCache2.ConnectionList with a
 * predicate defined elsewhere in the partial class, or return its cached array;
 * FlattenedConnections also appends one level of children. Reading CurrentDataSource falls back to
 * the first configured source. Assigning it stops the refresh timer, checks licensing, saves and
 * disconnects the old source, connects the new one inside an update batch and then raises
 * DataSourceChanged. Event subscription is lock-free, so handlers can be added from any thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;

using RDM = Daldevel.RemoteDesktopManager;

namespace App.Connections
{
    public static partial class ConnectionHelper
    {
        private static DataSource2 currentDataSource;

        private static RDM.Business.DataSourceSettings dataSourceSettings;

        private static string lastConnectionId;

        private static Connection cachedConnection;

        /// <summary>
        /// Backing delegate for DataSourceChanged; the event accessors only ever swap it through
        /// Interlocked.CompareExchange.
        /// </summary>
        private static EventHandler Changed;

        /// <summary>
        /// Shared store behind every connection list property below; each call builds a new array
        /// from it.
        /// </summary>
        private static readonly ConnectionCollection connectionCache2 = new ConnectionCollection();

        private static readonly Dictionary<string, WeakReference> connectionCache = new Dictionary<string, WeakReference>();

        /// <summary>
        /// Disabled at the start of every CurrentDataSource assignment, including ones that return
        /// early.
        /// </summary>
        private static readonly System.Timers.Timer refreshTimer = new System.Timers.Timer();

        private static readonly Dictionary<string, WeakReference> connectionCache3 = new Dictionary<string, WeakReference>();

        private static bool isCachingEnabled = true;

        public static event EventHandler DataSourceChanged
        {
            add
            {
                // Delegates are immutable, so Combine builds a new one. CompareExchange stores it
                // only if Changed still equals the snapshot; if another thread changed it first,
                // the returned value differs and the loop retries with that newer value.
                EventHandler current = Changed;
                EventHandler previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref Changed, (EventHandler)Delegate.Combine(previous, value), previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = Changed;
                EventHandler previous;
                do
                {
                    previous = current;
                    // Same retry loop as add; Delegate.Remove yields null once the last handler is
                    // gone.
                    current = Interlocked.CompareExchange(ref Changed, (EventHandler)Delegate.Remove(previous, value), previous);
                }
                while (current != previous);
            }
        }

        public static Connection[] EnabledConnections
        {
            get
            {
                return connectionCache2.ConnectionList.Where(IsNonSharedTemplate).ToArray();
            }
        }

        public static Connection[] ConnectedConnections
        {
            get
            {
                return connectionCache2.ConnectionList.Where(IsNonSharedCredentialTemplate).ToArray();
            }
        }

        public static Connection[] FlattenedConnections
        {
            get
            {
                List<Connection> list = new List<Connection>();
                Connection[] allConnections = AllConnections;
                list.AddRange(allConnections);
                // Children are appended after all top-level entries and only one level deep. With
                // A having children B and C, and D having none, the result is A, D, B, C.
                foreach (Connection connection in allConnections.Where(HasChildren))
                {
                    list.AddRange(connection.Children);
                }
                return list.ToArray();
            }
        }

        public static Connection[] ActiveConnections
        {
            get
            {
                // Sorting happens here only while no data source is selected or it is not yet
                // loaded; otherwise the cached order is returned as is.
                if (CurrentDataSource == null || !CurrentDataSource.IsLoaded)
                {
                    connectionCache2.Sort(false);
                }
                return connectionCache2.GetCachedArray();
            }
        }

        public static Connection[] AllConnections
        {
            get
            {
                return connectionCache2.GetCachedArray();
            }
        }

        public static Connection[] SharedConnections
        {
            get
            {
                return connectionCache2.ConnectionList.Where(CanMoveConnection).ToArray();
            }
        }

        public static int ContactCount { get; private set; }

        public static int CredentialCount { get; private set; }

        public static Connection[] LocalConnections
        {
            get
            {
                return connectionCache2.ConnectionList.Where(CanCopyConnection).ToArray();
            }
        }

        public static Connection[] SelectableConnections
        {
            get
            {
                List<Connection> list = new List<Connection>();
                Connection[] allConnections = ActiveConnections;
                for (int i = 0; i < allConnections.Length; i++)
                {
                    Connection connection = allConnections[i];
                    if (connection.SharedTemplate)
                    {
                        continue;
                    }
                    // && binds tighter than ||, so DataEntry is only read when the type is
                    // DataEntry. Credential entries qualify directly, and data entries qualify
                    // when they hold a credential attachment.
                    if (connection.ConnectionType == RDM.ConnectionType.Credential || connection.ConnectionType == RDM.ConnectionType.DataEntry && connection.DataEntry.ContainsAttachment(RDM.DataEntryConnectionType.Credential))
                    {
                        list.Add(connection);
                    }
                }
                return list.ToArray();
            }
        }

        public static Connection[] DataEntryConnections
        {
            get
            {
                return connectionCache2.ConnectionList.Where(CanRenameConnection).ToArray();
            }
        }

        public static int DataEntryCount { get; private set; }

        public static DataSource2 CurrentDataSource
        {
            get
            {
                // An empty source list yields null even if currentDataSource still holds an
                // earlier value.
                if (DataSources.Length == 0)
                {
                    return null;
                }
                if (currentDataSource == null)
                {
                    currentDataSource = DataSources[0];
                }
                return currentDataSource;
            }
            set
            {
                refreshTimer.Enabled = false;
                // Returning here skips the finally below, so no change event fires for null or for
                // re-selecting the same source.
                if (value == null || value == currentDataSource)
                {
                    return;
                }
                if (value.RequiresLicense && !Edition.IsLicensed)
                {
                    Edition.ShowLicenseRequired();
                    return;
                }
                try
                {
                    // Without a main form the source is only recorded; it is not connected and the
                    // view is not refreshed.
                    if (AppServices.Dialogs.MainForm == null)
                    {
                        currentDataSource = value;
                    }
                    else
                    {
                        if (currentDataSource != null)
                        {
                            // The old source saves its state before it disconnects, so that state
                            // is written while the connection is still open.
                            currentDataSource.SaveState();
                            currentDataSource.Disconnect();
                        }
                        currentDataSource = value;
                        // BeginUpdate is paired with EndUpdate in the inner finally, so the batch
                        // is closed even if Connect or ResetView throws.
                        AppConfig.UpdateTracker.BeginUpdate();
                        try
                        {
                            currentDataSource.UserCancelled = false;
                            currentDataSource.Connect();
                            AppServices.Dialogs.MainForm.ResetView();
                            if (AppServices.Dialogs.ViewMode != RDM.ViewMode.None)
                            {
                                RefreshDataSource();
                            }
                        }
                        finally
                        {
                            AppConfig.UpdateTracker.EndUpdate();
                        }
                    }
                }
                finally
                {
                    // This runs even when connecting throws. currentDataSource was already
                    // replaced by then, so handlers receive the new source as sender.
                    RaiseChanged(currentDataSource, EventArgs.Empty);
                }
            }
        }

        public static string CurrentDataSourceId
        {
            get
            {
                if (CurrentDataSource == null)
                {
                    // Callers get an empty string rather than null when no source exists.
                    return string.Empty;
                }
                return CurrentDataSource.ID.ToString();
            }
        }

        public static RDM.Business.DataSourceSettings Settings
        {
            get
            {
                if (dataSourceSettings == null)
                {
                    // Each call returns a fresh default instance while nothing is stored, so
                    // changes made to that object are not kept.
                    return new RDM.Business.DataSourceSettings();
                }
                return dataSourceSettings;
            }
            private set
            {
                dataSourceSettings = value;
                // Every assignment resets SecurityContext, even when the same settings object is
                // stored again.
                SecurityContext.Reset();
            }
        }

        public static DataSource2[] DataSources
        {
            get
            {
                // The list lives in the application configuration; this class only reads it.
                return AppConfig.ActionQueueSettings.DataSources;
            }
        }

        public static Connection[] VisibleConnections
        {
            get
            {
                return connectionCache2.ConnectionList.Where(CanOpenConnection).ToArray();
            }
        }

        public static Comparison<Connection> DefaultSort { get; set; }
    }
}

/*
 * Brings connections up to date by running an ordered list of upgrade rules, where a rule's list
 * index acts as the data version it produces. UpgradeWithProgress runs the rules after the root's
 * stored version, records each reached version on the root and passes the root to
 * CurrentConnectionState. UpgradeConnectionTree instead runs every rule on a connection and its
 * children, and saves only when something changed.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
    public static class ConnectionUpgrader
    {
        private static readonly List<UpgradeRule> _versionManager = new List<UpgradeRule>();

        static ConnectionUpgrader()
        {
            _versionManager.Add(new UpgradeRule());
            _versionManager.Add(new LegacyConnectionUpgrade());
        }

        /// <summary>
        /// Get all upgrade rules.
        /// </summary>
        public static UpgradeRule[] UpgradeRules
        {
            get
            {
                return _versionManager.ToArray();
            }
        }

        /// <summary>
        /// Upgrade one or more connections.
        /// </summary>
        public static bool UpgradeWithProgress(DataSource2 dataSource, Connection rootConnection, Connection[] connections)
        {
            if (!SecurityContext.IsAdministrator)
                return false;

            if (!ConnectionHelper.IsReady)
                return false;

            // With the two registered rules, Count - 1 is 1, so a stored DataVersion of 1 or more
            // means there is nothing left to run.
            if (AppSettings.DataVersion >= _versionManager.Count - 1)
                return false;

            bool res = false;
            int startVersion = 1;
            if (rootConnection != null)
            {
                // Example: a root at DataVersion 0 starts at 1 and runs only
                // LegacyConnectionUpgrade. Without a root the loop also starts at 1, which skips
                // the base rule at index 0.
                startVersion = rootConnection.Root.DataVersion + 1;
            }
            AppServices.Dialogs.ShowWaitProgress(string.Empty, delegate()
            {
                for (int i = startVersion; i < _versionManager.Count; i++ )
                {
                    AppServices.StatusBar.ShowMessage(string.Empty, Languages.Translation.StateUpgrade_ + i, null);
                    // Refresh is held off while a rule runs and released in finally, so a throwing
                    // rule does not leave the lock set.
                    dataSource.LockNextRefresh();
                    try
                    {
                        if (_versionManager[i].Upgrade(connections))
                        {
                            res = true;
                        }

                        if (rootConnection != null)
                        {
                            rootConnection.Root.DataVersion = i;
                            CurrentConnectionState.SetCurrentConnection(rootConnection);
                        }
                    }
                    finally
                    {
                        dataSource.ReleaseLockNextRefresh();
                    }
                }
            }, null);
            return res;
        }

        /// <summary>
        /// Upgrade one connection and its children connections
        /// </summary>
        /// <param name="dataSource">Data source</param>
        /// <param name="connection">Parent connection</param>
        public static void UpgradeConnectionTree(DataSource2 dataSource, Connection connection)
        {
            if (connection == null)
                return;

            bool updated = ApplyRules(connection);

            ExtensionUtils.ForEach<Connection>(connection.Children, OnUpdateCb);

            if (updated && dataSource != null)
            {
                OfflineManager.StoreConnectionOffline(connection, dataSource, false);
                ConnectionHelper.SaveConnection(dataSource, connection, ConnectionDataSourceDestination.Local_RDP4_Online, true);
            }

            void OnUpdateCb(Connection c0)
            {
                // The call sits before || so that it runs for every child even after updated is
                // already true; swapping the operands would skip the rules for later children.
                updated = ApplyRules(c0) || updated;
                updated = ClearGroup(c0) || updated;
            }
        }

        private static bool ApplyRules(Connection c)
        {
            bool updated = false;
            // All rules run, including the base one at index 0, whatever the stored data version
            // is; the result is true if at least one rule reported a change.
            foreach (var cc in _versionManager)
            {
                if (cc.Upgrade(c))
                {
                    updated = true;
                }
            }
            return updated;
        }

        private static bool ClearGroup(Connection c)
        {
            if (c != null)
            {
                // A null group also differs from empty, so it is set to empty and reported as a
                // change.
                if (c.Group != string.Empty)
                {
                    c.Group = string.Empty;
                    return true;
                }
            }
            return false;
        }
    }
}

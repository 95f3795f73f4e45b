/*
 * Keeps a list of recently used connection IDs for each data source in the user settings, and
 * turns it into entries for display. RecordMruEntry moves an ID to its new place, trims the list
 * and saves settings. RecentConnections resolves the IDs to connections and drops ones that no
 * longer exist. ClearMruEntries empties the list. All three find the list through GetUserMru,
 * keyed by the current data source ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public static class MruConnections
    {
        public static MruEntry[] RecentConnections
        {
            get
            {
                // A maximum below 1 disables the list, so nothing is resolved or returned.
                if (AppConfig.ActionQueueSettings.MRUMaxItem < 1)
                {
                    return new MruEntry[0];
                }

                System.Collections.Generic.List<MruEntry> response = new System.Collections.Generic.List<MruEntry>();
                MruList mruEntry = GetUserMru(ConnectionHelper.CurrentDataSource.ID, AppConfig.UserSettings.MRU);
                System.Collections.Generic.List<System.Guid> mruToRemove = new System.Collections.Generic.List<System.Guid>();

                foreach (MruRecord mruData in mruEntry.MRUConnection)
                {
                    // IDs whose connection cannot be found are collected here and dropped from the
                    // stored list after the loop, so the list is not changed while it is being
                    // enumerated.
                    Daldevel.RemoteDesktopManager.Business.Connection connection = ConnectionHelper.FindConnectionById(mruData.ID, null);

                    if (connection == null)
                    {
                        mruToRemove.Add(mruData.ID);
                        continue;
                    }

                    MruEntry item = new MruEntry()
                    {
                        Connection = connection,
                        Date = mruData.Date
                    };

                    response.Add(item);

                    // Stops once MRUMaxItem entries are collected. Records past that point are
                    // neither returned nor checked for missing connections.
                    if (response.Count >= AppConfig.ActionQueueSettings.MRUMaxItem)
                    {
                        break;
                    }
                }

                foreach (Guid id in mruToRemove)
                {
                    mruEntry.Remove(id);
                }

                return response.ToArray();
            }
        }

        /// <summary>
        /// Stored lists may hold twice MRUMaxItem IDs. With a maximum of 10, up to 20 are kept,
        /// which leaves spare IDs when missing connections are skipped.
        /// </summary>
        private static int MRUThreshold
        {
            get
            {
                return AppConfig.ActionQueueSettings.MRUMaxItem * 2;
            }
        }

        public static void RecordMruEntry(System.Guid connectionID)
        {
            if (ConnectionHelper.CurrentDataSource == null || AppConfig.ActionQueueSettings.MRUMaxItem < 1)
            {
                return;
            }

            MruList mruEntry = GetUserMru(ConnectionHelper.CurrentDataSource.ID, AppConfig.UserSettings.MRU);
            // Removing before adding means a repeated connection is moved rather than stored
            // twice.
            mruEntry.Remove(connectionID);
            mruEntry.Add(connectionID);

            // Drops entries from the end until the count is back at the threshold. For example, 21
            // IDs with a maximum of 10 lose one entry.
            while (mruEntry.MRUConnection.Count > MRUThreshold)
            {
                mruEntry.MRUConnection.RemoveAt(mruEntry.MRUConnection.Count - 1);
            }
            AppConfig.Save();
        }

        public static void ClearMruEntries()
        {
            MruList mruEntry = GetUserMru(ConnectionHelper.CurrentDataSource.ID, AppConfig.UserSettings.MRU);
            mruEntry.Clear();
            AppConfig.Save();
        }

        /// <summary>
        /// Finds the list whose SourceID matches. If none exists, a new one is appended to the
        /// settings list, so a plain lookup can create an entry that is persisted by the next
        /// AppConfig.Save.
        /// </summary>
        private static MruList GetUserMru(System.Guid UserID, System.Collections.Generic.List<MruList> mru)
        {
            foreach (MruList userMru in mru)
            {
                if (userMru.SourceID == UserID)
                {
                    return userMru;
                }
            }

            MruList newMru = new MruList() { SourceID = UserID };
            mru.Add(newMru);
            return newMru;
        }
    }
}

/*
 * Keeps a process-wide list of connection IDs, stored as their string form, for connections whose
 * own Register call has succeeded.
 */
using System.Collections.Generic;

namespace App.Connections {
    internal static class ConnectionIdRegistry {
        private static readonly List<string> registeredIds = new System.Collections.Generic.List<string>();

        /// <summary>
        /// A null connection gives false. An ID already listed gives true without calling
        /// connection.Register again. The ID is added only after connection.Register succeeds.
        /// </summary>
        public static bool Register(DataSource2 connection) {
            if (connection == null) {
                return false;
            }
            if (Contains(connection)) {
                return true;
            }
            if (!connection.Register()) {
                return false;
            }
            registeredIds.Add(connection.ID.ToString());
            return true;
        }

        public static bool Contains(DataSource2 connection) {
            if (connection == null) {
                return false;
            }
            return registeredIds.IndexOf(connection.ID.ToString()) >= 0;
        }

        public static void Unregister(DataSource2 connection) {
            // Removes every entry equal to the ID's string, so duplicates would all go.
            int removedCount = registeredIds.RemoveAll(id => { return id == connection.ID.ToString(); });
        }
    }
}

/*
 * Holds an unordered list of connections behind two lazily built caches, plus a snapshot type that
 * copies saved values back onto a connection. Every add, remove or clear marks the collection
 * dirty, which drops both caches. Sort is the only call that clears the dirty flag. Until Sort
 * runs, each read of ConnectionsByGroup rebuilds its dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
    public static partial class ConnectionHelper
    {
        public partial class ConnectionSnapshot
        {
            /// <summary>
            /// Copies the snapshot's values onto the connection, including the prepared credentials
            /// held in its Tools object; a null connection is ignored.
            /// </summary>
            public void ApplyTo(Connection connection)
            {
                if (connection == null)
                {
                    return;
                }
                connection.QuickConnectValue = QuickConnectValue;
                connection.Tag = Tag;
                connection.GroupMain = GroupMain;
                connection.Tools.PreparedDomain = PreparedDomain;
                connection.Tools.PreparedPassword = PreparedPassword;
                connection.Tools.PreparedUserName = PreparedUserName;
                connection.JumpCommand = JumpCommand;
                connection.Jump = Jump;
            }
        }

        internal class ConnectionCollection
        {
            #region Fields

            private Connection[] arrayCache;
            /// <summary>
            /// Holds only VaultJump connections, keyed by GroupMain.
            /// </summary>
            private Dictionary<string, Connection> dictionaryCache;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private bool isSortedValue;

            private readonly List<Connection> connections = new List<Connection>();

            #endregion

            #region Properties

            public int ConnectionCount => connections.Count;

            public Dictionary<string, Connection> ConnectionsByGroup
            {
                get
                {
                    // While the collection is dirty, this runs again on every read, because only
                    // Sort clears the flag.
                    if (dictionaryCache == null || IsDirty)
                    {
                        try
                        {
                            // ToDictionary throws if two VaultJump connections share a GroupMain.
                            dictionaryCache = connections.Where(connection => connection.ConnectionType == ConnectionType.VaultJump).ToDictionary(connection => connection.GroupMain, connection => connection);
                        }
                        catch (Exception)
                        {
                            // Keeps the first connection in list order for each GroupMain. For
                            // example, if entries X and Y both have GroupMain "A", the key "A"
                            // maps to X.
                            dictionaryCache = connections.Where(connection => connection.ConnectionType == ConnectionType.VaultJump).GroupBy(connection => connection.GroupMain, connection => connection).ToDictionary(group => group.Key, group => group.FirstOrDefault());
                        }
                    }

                    return dictionaryCache;
                }
            }
            /// <summary>
            /// Dirty is simply "not sorted", so the two states cannot disagree. Setting dirty also
            /// drops both caches, so stale copies are never served.
            /// </summary>
            internal bool IsDirty
            {
                get { return !IsSorted; }
                private set
                {
                    if (value)
                    {
                        arrayCache = null;
                        dictionaryCache = null;
                    }
                    IsSorted = !value;
                }
            }

            protected internal List<Connection> ConnectionList => connections;
            private bool IsSorted { get => isSortedValue; set => isSortedValue = value; }

            #endregion

            #region Methods

            public void AddConnection(Connection connection)
            {
                if (connection == null)
                {
                    return;
                }

                connections.Add(connection);
                IsDirty = true;
            }

            public void AddConnections(Connection[] connectionsToAdd)
            {
                if (connectionsToAdd == null || connectionsToAdd.Length == 0)
                {
                    return;
                }
                connections.AddRange(connectionsToAdd);
                IsDirty = true;
            }

            public void ClearConnections()
            {
                connections.Clear();
                IsDirty = true;
            }

            public void MarkDirty()
            {
                IsDirty = true;
            }



            public void RemoveConnection(Connection connection)
            {
                if (connection == null)
                {
                    return;
                }

                // The collection is marked dirty even when the connection was not in the list.
                var removed = connections.Remove(connection);
                IsDirty = true;
            }

            public void RemoveWhere(Predicate<Connection> match)
            {
                // A null match makes List.RemoveAll throw before the dirty flag is set.
                var removedCount = ConnectionList.RemoveAll(match);
                IsDirty = true;
            }

            public void Sort(bool force = false)
            {
                // An empty list only resets the helper's counts and returns, leaving the dirty
                // flag as it was.
                if (connections.Count == 0)
                {
                    ConnectionHelper.ResetConnectionCounts();
                    return;
                }

                // Passing force re-sorts an already sorted list, for example after a connection's
                // sort-relevant values changed in place.
                if (IsSorted && !force)
                {
                    return;
                }

                ConnectionHelper.SortConnections(connections);
                // Sorting reorders the list, so the array snapshot is discarded. The dictionary is
                // kept because its contents do not depend on list order.
                arrayCache = null;
                IsDirty = false;
            }

            /// <summary>
            /// Returns the same array instance until the next change or sort, so callers share it
            /// and should not modify it.
            /// </summary>
            public Connection[] GetCachedArray()
            {
                if (arrayCache == null)
                {
                    arrayCache = connections.ToArray();
                }

                return arrayCache;
            }

            #endregion
        }
    }
}

/*
 * Tracks launched remote sessions in a static list and cleans them up after their processes end.
 * RegisterConnection adds each session, records a result-ID to connection-ID mapping and turns on
 * a five-second timer. Each tick sends CleanupClosedConnections to the main thread. That method
 * removes ended sessions, asks for a closing comment where configured, logs the disconnect, may
 * close a linked VPN and updates the feature map. The timer stays on only while entries remain.
 * The lookup methods scan the list in order, matching on connection ID and sometimes also on
 * GroupMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;
using Business = Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public static class OpenedConnectionTracker
    {
        /// <summary>
        /// Sessions added by RegisterConnection; only CleanupClosedConnections removes them. Add
        /// does no duplicate check, so the same object can appear twice.
        /// </summary>
        static readonly List<OpenedConnection> _processes = new List<OpenedConnection>();
        /// <summary>
        /// Maps ConnectionResult.ID strings to connection ID strings. A repeated key overwrites the
        /// old value, and nothing in this class removes entries.
        /// </summary>
        static readonly Hashtable _forceOpenNew = new Hashtable();

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler
        /// only dispatches work to the main thread.
        /// </summary>
        static readonly System.Timers.Timer ConnectionRemover;
        /// <summary>
        /// Initializes the <see cref="OpenedConnectionTracker"/> class.
        /// </summary>
        static OpenedConnectionTracker()
        {
            // The timer starts enabled even with an empty list. The first tick runs cleanup, which
            // then turns the timer off because the count is zero.
            ConnectionRemover = new System.Timers.Timer();
            ConnectionRemover.Elapsed += (ConnectionRemover_Elapsed);
            ConnectionRemover.Interval = 5 * 1000;
            ConnectionRemover.Enabled = true;

        }
        /// <summary>
        /// Gets a value indicating whether any connection is tracked.
        /// </summary>
        /// <value><c>true</c> if at least one connection is tracked; otherwise, <c>false</c>.</value>
        public static bool HasTrackedConnections
        {
            get
            {
                // Counts only the tracked list; sessions known only to the active playlist are not
                // included.
                return (_processes.Count > 0);
            }
        }

        /// <summary>
        /// Gets the last open connection.
        /// </summary>
        /// <value>The last open connection.</value>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Business.Connection _lastOpenConnection;

        /// <summary>
        /// Gets the last open connection.
        /// </summary>
        /// <value>The last open connection.</value>
        public static Business.Connection LastOpenConnection
        {
            get { return OpenedConnectionTracker._lastOpenConnection; }
            private set { OpenedConnectionTracker._lastOpenConnection = value; }
        }

        #region Get

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <value>The list.</value>
        public static ConnectionEntry[] OpenedConnectionEntries
        {
            get
            {
                // Built from the active playlist's opened slots, not from the tracked list. Slots
                // without a connection, not opened, or opened as a VPN are skipped, and each entry
                // is tagged OpenedMode.Launch.
                List<ConnectionEntry> itemArray = new List<ConnectionEntry>();
                foreach (ConnectionSlot info in AppServices.ActivePlayList.OpenedDataSourceInfo)
                {
                    Business.Connection connection = info.Connection;
                    if (connection != null && info.IsOpened)
                    {
                        if (info.IsVpnOpened)
                        {
                            continue;
                        }
                        
                        OpenedConnectionEntry item = new OpenedConnectionEntry(connection.ID, connection.ConnectionType, connection.ConnectionSubType, info.VirtualConnectionId, OpenedMode.Launch, info.DataSourceGuid);
                        itemArray.Add(item);
                    }
                }
                return itemArray.ToArray();
            }
        }
        #endregion

        #region Launch Sessions

        /// <summary>
        /// Registers the specified opened connection.
        /// </summary>
        /// <param name="desktopObject">The opened connection.</param>
        public static void RegisterConnection(OpenedConnection desktopObject)
        {
            // Only the argument itself is null-checked; ConnectionResult and its Connection are
            // dereferenced directly.
            if (desktopObject == null) return;
            Business.Connection openedConnection = desktopObject.ConnectionResult.Connection;
            // Keeps the result of Clone(true, false), not the tracked connection itself;
            // CloseLastConnection later disposes this value.
            LastOpenConnection = openedConnection.Clone(true, false);
            // Keyed by the result ID so GetMappedConnectionId can turn a result ID back into the
            // connection ID.
            _forceOpenNew[desktopObject.ConnectionResult.ID.ToString()] = openedConnection.ID.ToString();
            _processes.Add(desktopObject);
            if (AppServices.Dialogs.CurrentFeatureMap != null)
                AppServices.Dialogs.CurrentFeatureMap.AddEntryAsync(openedConnection.ID, openedConnection.GroupMain, openedConnection.RDP.RemoteApplicationProgram);
            
            // Cleanup turns the timer off when the list empties, so every registration must turn
            // it back on.
            ConnectionRemover.Enabled = true;
            // The playlist is saved after each registration.
            PlayListManager.SaveCurrentPlayList();
        }
        /// <summary>
        /// Release the last open connection.
        /// </summary>
        public static void CloseLastConnection()
        {
            // The property is cleared before Dispose runs, so it never exposes a connection that
            // is being disposed.
            Business.Connection temp = LastOpenConnection;
            LastOpenConnection = null;

            if (temp != null)
            {
                temp.Dispose();
            }
        }
        /// <summary>
        /// Close connection pending
        /// </summary>
        /// <param name="virtualWindowGuid">The virtual window GUID.</param>
        public static void CloseConnection(Guid virtualWindowGuid)
        {
            // If the GUID resolves to a VPN connection, VpnHelper closes it and the method returns
            // without looking at the tracked list.
            Business.Connection possibleVpn  = ConnectionHelper.FindConnectionById(virtualWindowGuid, null);
           
            // Special Case to force closing of the vpn connection
            if (possibleVpn != null)
            {
                if (possibleVpn.ConnectionType == ConnectionType.VPN)
	            {
                    VpnHelper.CloseConnection( possibleVpn, true);
                    return;
	            }
            }

            // Enumerates a ToArray snapshot, so changes to the list during Close cannot break the
            // loop. Every matching entry is closed, not just the first.
            foreach (OpenedConnection processInformation in _processes.ToArray())
            {
                if (processInformation.ConnectionResult.Connection.ID == virtualWindowGuid)
                {
                    processInformation.ConnectionResult.Close();
                }
            }
        }

        /// <summary>
        /// Closes the process.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <returns></returns>
        public static bool CloseProcess(System.Diagnostics.Process process)
        {
            try
            {
                // A null process counts as success.
                if (process == null) return true; // No need to kill
                // Refresh updates the cached HasExited and MainWindowHandle values before they are
                // read.
                process.Refresh();

                if (!process.HasExited)
                {
                    // A process with no main window is killed. Otherwise CloseMainWindow only
                    // sends a close request, which the process may ignore. Either way the method
                    // returns true without waiting. Any exception is logged and turns into false.
                    if (process.MainWindowHandle == IntPtr.Zero)
                    {
                        process.Kill();
                    }
                    else
                    {
                        process.CloseMainWindow();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return false;
            }
        }
        #endregion

        #region Get Internal
        /// <summary>
        /// Gets the tracked connection by its connection ID.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns></returns>
        public static OpenedConnection FindTrackedConnection(Guid guid)
        {
            // Returns the first entry whose connection ID matches, or null if there is none.
            foreach (OpenedConnection processInformation in _processes)
            {
                if (processInformation.ConnectionResult.Connection.ID == guid)
                {
                    return processInformation;
                }
            }

            return null;
        }


        /// <summary>
        /// Closes the connection by ID.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <param name="groupPath">The group path.</param>
        public static bool CloseConnectionsInGroup(Guid guid, string groupPath)
        {
            // Both the ID and GroupMain must match. Only the first such entry is closed, through
            // CloseConnection() rather than the Close() used by CloseConnection(Guid).
            foreach (OpenedConnection processInformation in _processes)
            {
                if (processInformation.ConnectionResult.Connection.ID == guid)
                {
                    if (processInformation.ConnectionResult.Connection.GroupMain == groupPath)
                    {
                        processInformation.ConnectionResult.CloseConnection();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the connection id mapped to the specified result id.
        /// </summary>
        /// <param name="oldFullId">The old full id.</param>
        /// <returns></returns>
        public static string GetMappedConnectionId(string oldFullId)
        {
            // An unknown key gives null. The "as string" cast also gives null for any value that
            // is not a string.
            if (_forceOpenNew.ContainsKey(oldFullId) == false)
            {
                return null;
            }

            return _forceOpenNew[oldFullId] as string;
        }

        /// <summary>
        /// Filters the specified connections.
        /// </summary>
        /// <param name="connections">The connections.</param>
        /// <param name="connectionType">Type of the connection.</param>
        /// <returns></returns>
        public static OpenedConnection[] FindTrackedConnectionsFor(Business.Connection[] connections, ConnectionType connectionType)
        {
            // A null or empty input array gives an empty result.
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return new OpenedConnection[0];
            }

            List<OpenedConnection> pis = new List<OpenedConnection>();

            // Results come out in input order. A tracked entry is added once for each input
            // connection that shares its ID, so repeated IDs in the input produce repeated
            // results.
            foreach (Business.Connection connection in connections)
            {
                foreach (OpenedConnection processInformation in _processes)
                {
                    Business.Connection con = processInformation.ConnectionResult.Connection;
                    if (con.ConnectionType == connectionType)
                    {
                        if (con.ID == connection.ID)
                        {
                            pis.Add(processInformation);
                        }
                    }
                }
            }

            return pis.ToArray();
        }

        /// <summary>
        /// Checks the ask save.
        /// </summary>
        /// <returns></returns>
        public static bool ShouldCloseOnExit()
        {
            // When CheckOpenedConnectionOnClose is off, this always returns false. Otherwise it is
            // true if either the playlist or the tracked list has a session.
            if (AppConfig.ActionQueueSettings.CheckOpenedConnectionOnClose)
            {
                return (AppServices.ActivePlayList.HasSessionOpenned() || (HasTrackedConnections));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified connection is still open with its remote application.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>
        /// 	<c>true</c> if the specified connection is open; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasOpenRemoteApp(Business.Connection connection)
        {
            if (connection == null) return false;

            // VPN state comes from VpnHelper.IsConnected; the tracked list is not consulted.
            if (connection.ConnectionType == ConnectionType.VPN)
	        {
			    return VpnHelper.IsConnected(connection);
	        }

            foreach (OpenedConnection processInformation in _processes)
            {
                if (processInformation.ConnectionResult.Connection.ID == connection.ID)
                {
                    if (processInformation.ConnectionResult.Connection.GroupMain == connection.GroupMain)
                    {
                        // Returns whatever HaveRemoteAppNameEntryChanged reports for the first
                        // entry matching both ID and GroupMain. When cleanup calls this, the ended
                        // entry has already been removed, so only other sessions for the same
                        // connection are found.
                        return processInformation.ConnectionResult.Connection.HaveRemoteAppNameEntryChanged(connection.RemoteAppName);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified connection is tracked through an external connection result.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>
        /// 	<c>true</c> if the tracked result of the specified connection is external; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsHostedConnection(Business.Connection connection)
        {
            if (connection == null) return false;

            foreach (OpenedConnection processInformation in _processes)
            {
                if (processInformation.ConnectionResult.Connection.ID == connection.ID)
                {
                    if (processInformation.ConnectionResult.Connection.GroupMain == connection.GroupMain)
                    {
                        // The result is decided by whether the first matching entry's result is an
                        // ExternalConnectionResult.
                        return processInformation.ConnectionResult is ExternalConnectionResult;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Unlaunch Sessions
        public static void LogOpenedConnections()
        {
            // Cleanup runs first, so ended sessions go through its full path, VPN and feature map
            // included. The remaining entries are then prompted and logged but stay in the list.
            // Cleanup turns the timer back on if any remain.
            ConnectionRemover.Enabled = false;
            CleanupClosedConnections();
            foreach (OpenedConnection processInformation in _processes)
            {
                string baseLogGuid = null;
                if (processInformation.ConnectionResult != null)
                {
                    if (processInformation.ConnectionResult.Connection != null)
                    {
                        // baseLogGuid stays null when the result or its connection is null, or
                        // when no comment prompt is configured.
                        baseLogGuid = ConnectionStartedForClosingCommentPrompt(processInformation.ConnectionResult.Connection, processInformation.StartDate);
                    }
                }
                DisconnectConnection(processInformation, baseLogGuid);
            }
        }

        public static void UpdateConnectionDetails(Business.Connection connection)
        {
            foreach (OpenedConnection processInformation in _processes)
            {
                // Only the first entry that IsSameConnection matches is updated. Copying GroupMain
                // keeps the ID-plus-group lookups in step with the edited connection.
                if (ConnectionHelper.IsSameConnection(processInformation.ConnectionResult.Connection, connection))
                {
                    processInformation.ConnectionResult.Connection.Group = connection.Group;
                    processInformation.ConnectionResult.Connection.GroupMain = connection.GroupMain;
                    processInformation.ConnectionResult.Connection.Name = connection.Name;
                    return;
                }
            }
        }

        static void ConnectionRemover_Elapsed(object sender, EventArgs e)
        {
            // Cleanup reads the list and shows dialogs, so it runs through MainThreadDispatcher
            // instead of on the timer thread.
            MainThreadDispatcher.RunOnMainThread(CleanupClosedConnections);
        }

        public static void CleanupClosedConnections()
        {
            ConnectionRemover.Enabled = false;
            // Works on a snapshot, walking from the last entry to the first, while removing from
            // the live list.
            OpenedConnection[] processInformations = _processes.ToArray();

            for (int i = processInformations.Length - 1; i >= 0; i--)
            {
                if (processInformations.Length < i)
                {
                    break; // We are outside of the container
                }

                OpenedConnection processInformation = processInformations[i];
                // A null entry is removed from the live list and skipped.
                if (processInformation == null)
                {
                    _processes.Remove(null);
                    continue;
                }

                // Entries whose ConnectionResult.ProcessEnd is false stay tracked untouched.
                if (processInformation.ConnectionResult.ProcessEnd == false) continue;

                if (_processes.Contains(processInformation))
                {
                    // Removal happens before the prompt and the logging, so HasOpenRemoteApp below
                    // no longer sees this entry.
                    _processes.Remove(processInformation);
                }

                // The comment prompt comes first so that its returned value can go into the
                // disconnect audit record.
                string baseLogGuid = ConnectionStartedForClosingCommentPrompt(processInformation.ConnectionResult.Connection, processInformation.StartDate);

                DisconnectConnection(processInformation, baseLogGuid);
                
                
                if (processInformation.ConnectionResult != null)
                {
                    if (processInformation.VpnResult != null)
                    {
                        if (processInformation.VpnResult.Opened)
                        {
                            // The extra diagnostics are written only when DebugLevel is above
                            // zero. Reading HasExited can throw, so that call sits in its own try
                            // and failures are ignored.
                            if (AppConfig.ActionQueueSettings.DebugLevel > 0)
                            {
                                ConnectionLogHelper.WriteDebugLog("Closing Vpn because Process Ended:" + processInformation.ConnectionResult.GetType().Name, DebugLevel.Debug,false);
                                ConnectionLogHelper.WriteDebugLog("Closing Vpn because Process Ended:" + processInformation.ConnectionResult .ProcessEnd, DebugLevel.Debug,false);
                                if (processInformation.ConnectionResult.Process == null)
                                {
                                    ConnectionLogHelper.WriteDebugLog("Closing Vpn because Process Ended:Process == null", DebugLevel.Debug,false);
                                    ConnectionLogHelper.WriteDebugLog("Closing Vpn because Process Ended:already exited", DebugLevel.Debug,false);
                                }
                                else
                                {
                                    ConnectionLogHelper.WriteDebugLog("Closing Vpn because Process Ended:process is not null", DebugLevel.Debug,false);
                                    try
                                    {
                                        ConnectionLogHelper.WriteDebugLog("Closing Vpn because Process Ended:" + processInformation.ConnectionResult.Process.HasExited, DebugLevel.Debug,false);
                                    }
                                    catch (Exception) { }
                                }
                                ConnectionLogHelper.WriteDebugLog("Closing Vpn because Process Ended:" + (new StackTrace()), DebugLevel.Debug,false);
                            }
                            // The VPN is closed by default. In AskBeforeClosing mode the user
                            // decides, and the question defaults to false.
                            bool closeConnection = true;

                            if (processInformation.VpnResult.CloseVpnMode == VPNCloseMode.AskBeforeClosing)
                            {
                                closeConnection = AppServices.Dialogs.ShowAskMessage(String.Format(ErrorMessages.ConfirmCloseVPN, processInformation.VpnResult.Name), false);
                            }
                            
                            if (closeConnection)
                            {
                                VpnHelper.CloseConnection(processInformation.VpnResult);
                            }
                        }
                    }
                }

                if (processInformation.ConnectionResult != null)
                {
                    if (AppServices.Dialogs.CurrentFeatureMap != null)
                    {
                        // The feature-map entry is removed only when no other tracked session with
                        // the same ID and group reports it through HasOpenRemoteApp. The list view
                        // is refreshed either way.
                        if (!HasOpenRemoteApp(processInformation.ConnectionResult.Connection))
                        {
                            AppServices.Dialogs.CurrentFeatureMap.RemoveEntryAsync(processInformation.ConnectionResult.Connection.ID, processInformation.ConnectionResult.Connection.GroupMain, processInformation.ConnectionResult.Connection.RemoteAppName);
                        }

                        AppServices.Dialogs.CurrentFeatureMap.UpdateListViewAsync();
					}
                }
            }
                  
            // For example, if two entries remain after the pass, the timer stays on; if none
            // remain, it stays off until the next RegisterConnection.
            ConnectionRemover.Enabled = (_processes.Count > 0);
        }

        /// <summary>
        /// Picks the close mode from the result's type and subtype, using the external table for
        /// ExternalConnectionResult. A disconnect is logged only in SwitchOffLine mode, with the
        /// result ID, data source ID, connection, comment value and ActiveTime.
        /// </summary>
        private static void DisconnectConnection(OpenedConnection processInformation, string baseLogGuid)
        {
            if (processInformation == null) return;
            if (processInformation.ConnectionResult == null) return;

            Business.Connection connection = processInformation.ConnectionResult.Connection;
			
			RemoteDesktopManager.AddOn.ConnectionLogCloseMode logCloseMode;
			if (processInformation.ConnectionResult is ExternalConnectionResult)
			{
				logCloseMode = ConnectionLabels.GetExternalLogCloseMode(processInformation.ConnectionResult.ConnectionType,processInformation.ConnectionResult.ConnectionSubType);
			}
			else
			{
				logCloseMode = ConnectionLabels.GetLogCloseMode(processInformation.ConnectionResult.ConnectionType,processInformation.ConnectionResult.ConnectionSubType);
			}
			
            if (logCloseMode == RemoteDesktopManager.AddOn.ConnectionLogCloseMode.SwitchOffLine)
            {
                AuditCategory log = new AuditCategory(processInformation.ConnectionResult.ID.ToString(), processInformation.ConnectionResult.DataSourceID.ToString(),
                        connection, baseLogGuid, processInformation.ConnectionResult.ActiveTime);
                ConnectionLogHelper.LogDisconnected(log, false);
            }
        }

        /// <summary>
        /// Shows the closing-comment dialog only when the connection's CloseCommentPrompt event
        /// flag is set and returns what the dialog returns. Otherwise it returns null, and it also
        /// returns null for a null connection.
        /// </summary>
        private static string ConnectionStartedForClosingCommentPrompt(Business.Connection connection, DateTime startDate)
        {
            if (connection == null) return null;

            if (connection.Events.CloseCommentPrompt)
            {
                return AppServices.Dialogs.ShowCloseCommentPrompt(connection, startDate);
            }

            return null;
        }
        #endregion
    }
}

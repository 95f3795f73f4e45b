/*
 * Classifies connection records by type and shared-template flag, reloads the connection list from
 * a data source, logs off, and opens a connection through its add-on handler. The refresh and
 * log-off code share static state with each other: lastConnectionId, isCachingEnabled,
 * connectionCache2, IsReady and refreshTimer. Clearing lastConnectionId makes the next
 * RefreshSession treat its data source as new and run a full reset. Opening a connection is a
 * chain of gates: resolve, mode and policy checks, handler lookup, clone, event hooks, an optional
 * VPN step, then the connect itself. Any gate that fails returns null.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace App.Connections {
    public static partial class ConnectionHelper
    {
        /// <summary>
        /// Returns false for null input, and for shared templates when ignoreSharedTemplates is
        /// set. Otherwise it returns true for any type outside the eight excluded types, so an
        /// Attachment counts as supported and a Document does not.
        /// </summary>
        public static bool IsSupportedConnection(Connection connection, bool ignoreSharedTemplates)
        {
            if (connection == null)
            {
                return false;
            }

            if (ignoreSharedTemplates)
            {
                if (connection.SharedTemplate)
                {
                    return false;
                }
            }

            return connection.ConnectionType != ConnectionType.Contact && connection.ConnectionType != ConnectionType.Group && connection.ConnectionType != ConnectionType.SessionTool && connection.ConnectionType != ConnectionType.DataReport && connection.ConnectionType != ConnectionType.Credential && connection.ConnectionType != ConnectionType.DataEntry && connection.ConnectionType != ConnectionType.Shortcut && connection.ConnectionType != ConnectionType.Document;
        }

        /// <summary>
        /// Uses the same null and shared-template guards as IsSupportedConnection, then returns
        /// true only for Attachment connections.
        /// </summary>
        public static bool IsSpecialConnection(Connection connection, bool ignoreSharedTemplates)
        {
            if (connection == null)
            {
                return false;
            }

            if (ignoreSharedTemplates)
            {
                if (connection.SharedTemplate)
                {
                    return false;
                }
            }

            return connection.ConnectionType == ConnectionType.Attachment;
        }

        /// <summary>
        /// Looks the connection up by ID and passes it to the object overload. An ID that finds
        /// nothing gives null, which that overload turns into false.
        /// </summary>
        public static bool IsStandardConnection(string connectionId, bool ignoreSharedTemplates = true)
        {
            Connection connection = FindConnectionById(connectionId);
            return IsStandardConnection(connection, ignoreSharedTemplates);
        }

        /// <summary>
        /// Returns true only for Document connections. Shared templates are rejected by default
        /// because ignoreSharedTemplates defaults to true.
        /// </summary>
        public static bool IsStandardConnection(Connection connection, bool ignoreSharedTemplates = true)
        {
            if (connection == null)
            {
                return false;
            }

            if (ignoreSharedTemplates)
            {
                if (connection.SharedTemplate)
                {
                    return false;
                }
            }

            return connection.ConnectionType == ConnectionType.Document;
        }

        /// <summary>
        /// Reloads connections for the given data source and returns whether anything was loaded.
        /// Cleanup in the finally block runs on every path, including the early returns.
        /// </summary>
        public static bool RefreshSession(DataSource2 dataSource)
        {
            RefreshContext context = new RefreshContext();
            context.session = dataSource;
            using (Profiler.BeginProfile(string.Format(StringTable.ReadString(6244), context.session, context.session.TypeName, BuildDataSourceTag()), true, ProfilerLevel.Advanced)) {
                RefreshState state = new RefreshState();
                state.sessionContext = context;
                // The auto-refresh timer is stopped while loading. It is restarted at the end only
                // if IsReady is true.
                refreshTimer.Enabled = false;
                state.loadedConnections = null;
                state.isEnabled = false;
                try {
                    if (OfflineManager.IsOnlineRequested) {
                        // The operators group as (!isCachingEnabled && ID changed) || cache null
                        // || cache empty. For example, with caching enabled and an unchanged ID, a
                        // cache holding 5 connections takes the false return, but an empty cache
                        // still reloads offline.
                        if (!isCachingEnabled && lastConnectionId != context.session.ID.ToString() || connectionCache2 == null || connectionCache2.ConnectionCount == 0) {
                            RefreshConnections(true);
                            OfflineManager.OnOfflineInitialized();
                            lastConnectionId = string.Empty;
                            return LoadOfflineDataSource(context.session, false);
                        }

                        return false;
                    }

                    ShowStartupProgress();
                    bool loaded = true;
                    // Both blocks test the same pair of conditions. The first shows the
                    // startup-delay wait dialog. The second then refreshes and returns early with
                    // loaded still true, so the data-source load below is skipped.
                    if (context.session.HasStartupDelay)
                    {
                        if (!Edition.IsLicensed)
                        {
                            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.InitialStartupDelay, refreshAction ?? (refreshAction = WaitForStartup), null);
                        }
                    }

                    if (context.session.HasStartupDelay)
                    {
                        if (!Edition.IsLicensed)
                        {
                            RefreshConnections(true);
                            return loaded;
                        }
                    }

                    // Compared before the finally block overwrites lastConnectionId with this
                    // session's ID. A first call, or a call after LogOff set it to null, therefore
                    // always counts as a new source.
                    var isNewSource = lastConnectionId != context.session.ID.ToString();
                    var connected = TryConnect(context.session);
                    // If TryConnect fails, CanOpen can still allow the load. When both fail and
                    // the source is unchanged, the else branch logs and reports false.
                    var canLoad = connected || CanOpen(context.session);
                    if (isNewSource || canLoad) {
                        if (connected) {
                            if (context.session.IsAdvancedDataSource) {
                                SecurityContext.ClearCachedLists();
                            }
                        }

                        // Runs the full reset when the source is new, when the source lacks
                        // intelligent caching, or when it forces a full reload. An unchanged
                        // source with intelligent caching keeps its templates and current state.
                        if (isNewSource || !context.session.SupportIntelligentCaching || context.session.SupportsFeature(DataSource2.ForceFullReload)) {
                            RefreshConnections(true);
                            TemplateManager.SharedTemplates.Clear();
                            CurrentConnectionState.ResetCurrent();
                            OfflineManager.OnOfflineInitialized();
                        }

                        // The same load delegate runs either under a wait dialog, when caching is
                        // enabled, or synchronously.
                        System.Action loadAction = state.Execute;
                        if (isCachingEnabled) {
                            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.LoadingSessionsFromDataSource + CountryCodes.CharSpace + CurrentDataSource.Name, loadAction, null);
                        } else {
                            loadAction();
                        }
                    } else {
                        ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(6305), DebugLevel.Debug, false);
                        loaded = false;
                    }

                    // When the source is available, this applies its security overrides and
                    // refreshes every cached connection. It sets loaded to true even if the
                    // earlier branch had set it to false.
                    if (IsAvailable(context.session)) {
                        using (Profiler.BeginProfile(StringTable.ReadString(6364), true, ProfilerLevel.Advanced)) {
                            OverrideApplier.SecurityOverrides = context.session.Security.GetOverrides();
                            connectionCache2.ConnectionList.ForEach(connectAction ?? (connectAction = RefreshConnection));
                            loaded = true;
                        }
                    }

                    return loaded;
                } finally {
                    // Recorded here so the isNewSource test on the next call compares against this
                    // session. The cancel handler below may clear it again.
                    lastConnectionId = context.session.ID.ToString();
                    if (connectionCache2 != null) {
                        // The visible set is taken from the cache and narrowed by permissions and
                        // filters before RefreshConnections(false) runs. It is then added back
                        // only if non-empty.
                        Connection[] visibleConnections = GetVisibleConnections(connectionCache2.GetCachedArray(), OfflineManager.IsOnlineRequested);
                        visibleConnections = ConnectionPermissions.FilterVisibleConnections(visibleConnections);
                        visibleConnections = FilterConnections(visibleConnections);
                        RefreshConnections(false);
                        if (!ArrayUtils.IsNullOrEmpty(visibleConnections)) {
                            connectionCache2.AddConnections(visibleConnections);
                        }
                    }

                    RunPendingRefresh();
                    SecurityContext.Reset();
                    // Reset on every exit, so a later call loads synchronously unless something
                    // enables caching again.
                    isCachingEnabled = false;
                    // Offline changes are synced only when the load state reports it was enabled
                    // and the helper is ready.
                    if (state.isEnabled) {
                        if (IsReady) {
                            try {
                                OfflineManager.SyncOfflineChanges(state.loadedConnections, true);
                            } catch (CancelledException) {
                                RefreshConnections(true);
                                context.session.IsDisabled = true;
                                IsReady = false;
                                lastConnectionId = null;
                            }
                        }
                    }

                    if (IsReady) {
                        OfflineManager.ProcessOfflineLogs();
                        StartAutoRefreshTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Logs off the current data source and clears IsReady and lastConnectionId, so the next
        /// refresh performs a full reload.
        /// </summary>
        public static void LogOff()
        {
            CurrentDataSource.Logoff(true);
            IsReady = false;
            lastConnectionId = null;
            // IsInLogOffState is true only while the dialogs close connections. The finally block
            // resets it even if closing throws.
            IsInLogOffState = true;
            try {
                AppServices.Dialogs.CloseAllConnections(false);
            } finally {
                IsInLogOffState = false;
            }
        }

        /// <summary>
        /// Wraps the mode in a parameter object and delegates to the main overload.
        /// </summary>
        public static ConnectionLaunchInfo OpenConnection(Connection connection, OpenConnectionMode mode)
        {
            return OpenConnection(connection, new OpenConnectionParameter(mode));
        }

        /// <summary>
        /// Returns the launch information, or null when any gate rejects the connection, when the
        /// entry is handed elsewhere, or when the handler's Connect itself returns null.
        /// </summary>
        public static ConnectionLaunchInfo OpenConnection(Connection connection, Daldevel.RemoteDesktopManager.Business.OpenConnectionParameter parameter)
        {
            if (connection == null || parameter == null)
            {
                return null;
            }

            // Resolved first, so that the mode, policy and type checks below see the resolved
            // entry.
            connection = connection.Resolve(true, true);
            if (!PrepareOpenMode(connection, parameter.Mode))
            {
                return null;
            }

            if (!AccessPolicy.IsAllowed(connection))
            {
                return null;
            }

            // When the setting is on, the filter is cleared and reapplied before selecting the
            // connection. This lets the connection be selected even if the current filter hid it.
            if (AppConfig.ActionQueueSettings.ClearFilterOnOpenConnection)
            {
                AppServices.Dialogs.FilterBar.FilterText = string.Empty;
                AppServices.Dialogs.FilterBar.ApplyFilter();
                AppServices.Dialogs.SelectConnections(new Connection[] {connection});
            }

            // These four entry-like types are opened through the session service instead of a
            // handler, so the caller gets null.
            if (connection.ConnectionType == ConnectionType.DataEntry || connection.ConnectionType == ConnectionType.Credential || connection.ConnectionType == ConnectionType.Group || connection.ConnectionType == ConnectionType.Shortcut) {
                AppServices.SessionService.OpenEntry(connection, parameter.Mode);
                return null;
            }

            // A session tool with a parent or a jump command runs as a pre-connection macro and
            // returns null. Without either, it continues like an ordinary connection.
            if (connection.ConnectionType == ConnectionType.SessionTool) {
                if (connection.Parent != null || connection.JumpCommand.IsJump) {
                    AppServices.SessionService.ExecuteMacroScript(connection.Parent, connection, ExecuteMacroScriptMode.PreConnection);
                    return null;
                }
            }

            // The add-on is looked up by the connection's type and subtype after
            // ResolveConnectionHandler has been applied. An unknown combination returns null.
            connection = ResolveConnectionHandler(connection);
            ConnectionAddOnEntry addOnEntry = ConnectionLabels.GetAddOn(connection.ConnectionType, connection.ConnectionSubType);
            if (addOnEntry == null)
            {
                return null;
            }

            if (!CheckAlreadyOpened(connection))
            {
                return null;
            }

            // Every later step uses the connection returned here. A null result aborts the open.
            connection = CloneConnection(connection, true, !connection.AlternalteHostVPNBefore, true, false, !IsEmbeddedMode(parameter.Mode));
            if (connection == null)
            {
                return null;
            }

            ConnectionHandler handler = addOnEntry.CreateHandler(connection, parameter.Mode);
            if (handler == null)
            {
                return null;
            }

            if (!ConnectionEvents.OnBeforeOpen(connection))
            {
                return null;
            }

            bool cancelled;
            string prompt = GetOpenCommentPrompt(connection, out cancelled);
            if (cancelled)
            {
                return null;
            }

            HostAvailabilityResult vpnResult = null;
            // The VPN step is skipped in Console mode. It runs only for SSH-tunnel jumps for which
            // CheckVpnBeforeOpen returns true.
            if (parameter.Mode != OpenConnectionMode.Console)
            {
                if (connection.JumpType == JumpType.SSHTunnel)
                {
                    if (CheckVpnBeforeOpen(connection, ref vpnResult))
                    {
                        ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(6419), DebugLevel.Verbose, false);
                        vpnResult = VpnHelper.ConnectVpn(connection);
                        ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(6474), DebugLevel.Verbose, false);
                        if (vpnResult != null)
                        {
                            // Localhost is forced when the VPN result asks for it, or when the
                            // result says Inherit and the global setting is True. The port is
                            // saved before Host is assigned and written back afterwards, so the
                            // connection keeps its port.
                            if (vpnResult.ForceLocalhost == DefaultBoolean.True || vpnResult.ForceLocalhost == DefaultBoolean.Inherit && AppConfig.ActionQueueSettings.ForceLocalhostWithDynamicPort == DefaultBoolean.True)
                            {
                                int port = connection.HostPort;
                                connection.Host = StringTable.ReadString(6527);
                                connection.HostPort = port;
                            }
                        }

                        // Reloaded after the VPN step, and before the alternate-host check when
                        // that option is set.
                        ReloadConnection(ref connection);
                        if (connection.AlternalteHostVPNBefore)
                        {
                            if (!ValidateAlternateHosts(connection))
                            {
                                return null;
                            }
                        }

                        // A missing or unopened VPN result leads to a confirmation prompt. Certain
                        // VPN applications get the manual-connect wording, and declining the
                        // prompt cancels the open.
                        if (vpnResult == null || !vpnResult.Opened)
                        {
                            ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(6546), DebugLevel.Verbose, false);
                            string vpnPrompt = EnumFormatter.VpnPrompts.Connect;
                            if (connection.VPN.Application == VPNApplication.TheGreenBow || connection.VPN.Application == VPNApplication.PaloAlto)
                            {
                                vpnPrompt = EnumFormatter.VpnPrompts.ConnectManually;
                            }

                            if (connection.VPN.Application == VPNApplication.TheGreenBow || connection.VPN.Application == VPNApplication.FortinetFortiClient)
                            {
                                vpnPrompt = EnumFormatter.VpnPrompts.ConnectManually;
                            }

                            if (!AppServices.Dialogs.ConfirmVpn(vpnPrompt, false))
                            {
                                return null;
                            }
                        }
                    }
                }
            }

            ConfigureVpnGateway(connection);
            if (!ConnectionEvents.OnBeforeConnect(connection))
            {
                return null;
            }

            handler.PrepareOpenMode(connection, parameter.Mode);
            ConnectionLaunchInfo launchInfo;
            // A jump connection is tried first. Only if it does not open does the add-on handler
            // connect directly, and only that path logs a result event and registers a tracked
            // connection.
            bool opened = TryOpenJumpConnection(connection, parameter, out launchInfo);
            if (!opened)
            {
                launchInfo = handler.Connect(connection, parameter.Mode);
                if (launchInfo != null) {
                    string message = CountryCodes.ConnectionManagerOpenSessionDefaultMessage;
                    if (connection.IsQuickConnect) {
                        message = message + CountryCodes.ConnectionManagerOpenSessionQuickConnectDefaultMessage;
                    }

                    IConnectionResultEvent resultEvent = new IConnectionResultEvent(connection, CurrentDataSourceId, message, connection.HostUserName, launchInfo.ID);
                    resultEvent.Prompt = prompt;
                    resultEvent.OpenConnectionMode = parameter.Mode;
                    resultEvent.SupportClose = GetConnectionLogCloseMode(connection, launchInfo) != ConnectionLogCloseMode.None;
                    // For example, OpenEmbedded with Tab mode is not marked embedded, while PopUp
                    // mode is always marked embedded regardless of OpenEmbedded.
                    if ((connection.OpenEmbedded && parameter.Mode != OpenConnectionMode.Tab) || parameter.Mode == OpenConnectionMode.PopUp) {
                        resultEvent.IsEmbedded = true;
                    }

                    if (connection.GoOfflineOnConnect) {
                        ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(6643), DebugLevel.Verbose, false);
                        OfflineManager.RequestOnlineTransition(CurrentDataSource, true);
                    }

                    ConnectionLogHelper.LogConnecting(resultEvent, false);
                    // Only process-backed launches are tracked. The VPN result is dropped, leaving
                    // the tracker with null, when the close mode is CloseAllSessions or for one
                    // specific VPN application.
                    if (launchInfo.Process != null || launchInfo is ProcessLaunchResult) {
                        if (connection.VPN.CloseMode == VPNCloseMode.CloseAllSessions || connection.VPN.Application == VPNApplication.Cisco) {
                            vpnResult = null;
                        }

                        OpenedConnectionTracker.RegisterConnection(new OpenedConnection(launchInfo, vpnResult));
                    }
                }
            }

            // These steps run even when the handler returned null launch information, so the entry
            // still becomes most-recently-used and the after-open event fires.
            MruConnections.RecordMruEntry(connection.ID);
            if (AppServices.Dialogs.FilterBar != null) {
                AppServices.Dialogs.FilterBar.RefreshRecent();
            }

            ConnectionEvents.OnAfterOpen(connection);
            // Open parameters are prepared only for launches that went through the jump path.
            if (opened) {
                PrepareOpenParameters(parameter, launchInfo);
            }

            return launchInfo;
        }
    }
}

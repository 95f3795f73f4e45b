/*
 * Loads a data source and its connection list into the shared ConnectionHelper state, and prepares
 * single connections before they are opened. LoadDataSource runs a chain of gates: connect and
 * load settings through ConnectDataSource, then access, license, two-factor, trial, subscription,
 * initialization, user, security-provider and repository checks. It stops quietly at the first
 * gate that fails. Once GetConnections succeeds, it sets IsReady, passes the list to
 * OpenConnections or LoadConnections, and queues an offline sync. ConnectDataSource and
 * UpdateSecurityProvider write the shared Settings field that LoadDataSource reads afterwards. The
 * remaining helpers adjust one connection at a time: cache refresh, host waiting, display, domain,
 * gateway and jump-host setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	public static partial class ConnectionHelper
	{
		/// <summary>
		/// Each early return leaves IsReady false unless ConnectDataSource set it on its offline
		/// path. Exceptions inside the try, including the CancelledException from the repository
		/// check, go to HandleConnectionError and also end the load.
		/// </summary>
		internal static void LoadDataSource(DataSource2 dataSource)
		{
			using (Profiler.BeginProfile(StringTable.ReadString(7405), true, ProfilerLevel.Normal))
			{
				IsReady = false;
				// Cleared first so that the IsDisabled check further down only sees flags set
				// during this attempt, mostly by ConnectDataSource's failure paths.
				dataSource.IsDisabled = false;
				if (!AlwaysAllow())
				{
					return;
				}

				using (Profiler.BeginProfile(StringTable.ReadString(7464), true, ProfilerLevel.Normal))
				{
					// ConnectDataSource catches its own exceptions. It signals failure only
					// through IsDisabled, IsReady and Settings, which the following checks read.
					ConnectDataSource(dataSource);
				}

				// Set when ConnectDataSource switched to offline mode and requested an online
				// transition; the normal load is then skipped.
				if (OfflineManager.IsOnlineRequested)
				{
					return;
				}

				if (!ValidateAccessAndLicense(dataSource))
				{
					return;
				}

				if (dataSource.IsDisabled)
				{
					return;
				}

				if (dataSource.UseTwoFactor && !LockManager.CheckTwoFactor())
				{
					return;
				}

				if (dataSource.IsAdvancedDataSource && Edition.IsTrialExpired)
				{
					AppServices.Dialogs.ShowError(string.Format(ErrorMessages.TheDataSourceXCantBeLoadedWithAnExpiredTrial, dataSource.Name));
					return;
				}

				if (dataSource.DataSourceType == DataSourceType.Online && !CheckSubscriptionSupported(dataSource))
				{
					return;
				}

				Connection[] connections;
				try
				{
					if (!dataSource.Initialize())
					{
						return;
					}

					if (!AppSettings.CheckStartupAllowed())
					{
						return;
					}

					if (!SecurityContext.LoadIntegratedUser(dataSource))
					{
						throw new AuthenticationException(string.Format(
							ErrorMessages.InvalidUserNameOrPasswordPleaseVerifyYourCredentials + StringTable.ReadString(7537),
							Labels.lblUserName + StringTable.ReadString(7552) + SecurityContext.CurrentUserSecurity.CurrentDataSourceName));
					}

					// Settings stays unset when ConnectDataSource failed before LoadSettings, so
					// the security provider is not initialized in that case.
					if (Settings != null)
					{
						if (!SecurityProviders.ActiveProvider.Initialize(dataSource, Settings.SecurityProviderSettings))
						{
							throw new Exception(ErrorMessages.UnableToInitializeTheSecurityProvider);
						}
					}

					// Only writes the offline-mode flags to the debug log; no state changes here.
					if (CurrentDataSource.SupportOfflineMode)
					{
						ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(7557), OfflineManager.OfflineModeFlags), DebugLevel.OfflineMode, false);
						ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(7628), CurrentDataSource.OfflineModeFlags), DebugLevel.OfflineMode, false);
						string settingsFormat = StringTable.ReadString(7727);
						string settingsOfflineMode;
						// Settings can be null at this point, so an empty string is logged in its
						// place.
						if (Settings == null)
						{
							settingsOfflineMode = string.Empty;
						}
						else
						{
							settingsOfflineMode = Settings.OfflineMode.ToString();
						}
						ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(settingsFormat, settingsOfflineMode), DebugLevel.OfflineMode, false);
						ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(7842), SecurityContext.CustomSecurity.OfflineMode), DebugLevel.OfflineMode, false);
					}

					// The repository name falls back to a table string when the lookup returns
					// null. The CancelledException thrown after the message is handled by the
					// catch below.
					if (!SecurityContext.HasRepositoryAccess(CurrentDataSource.RepositoryID))
					{
						RepositoryEntity repository = CurrentDataSource.Security.GetRepository(CurrentDataSource.RepositoryID);
						string repositoryName;
						if (repository != null)
						{
							repositoryName = repository.Name;
						}
						else
						{
							repositoryName = StringTable.ReadString(7945);
						}
						string message = string.Format(ErrorMessages.UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator, SecurityContext.CurrentDataSourceName, repositoryName);
						AppServices.Dialogs.ShowMessage(message, false);
						throw new CancelledException();
					}

					using (Profiler.BeginProfile(StringTable.ReadString(7952), true, ProfilerLevel.Normal))
					{
						connections = dataSource.GetConnections();
					}
				}
				catch (Exception ex)
				{
					ExceptionFilter.HandleConnectionError(dataSource, ex, true);
					return;
				}

				// Set before the connections are handed out, so code reached from OpenConnections
				// or LoadConnections sees the helper as ready.
				IsReady = true;
				// The intelligent path needs both the caching setting and the data source's
				// support for it; otherwise the full list is loaded.
				if (dataSource.SessionCachingType == SessionCachingType.Intelligent && dataSource.SupportIntelligentCaching)
				{
					using (Profiler.BeginProfile(StringTable.ReadString(7981), true, ProfilerLevel.Normal))
					{
						OpenConnections(dataSource, connections);
					}
				}
				else
				{
					using (Profiler.BeginProfile(StringTable.ReadString(8018), true, ProfilerLevel.Normal))
					{
						LoadConnections(dataSource, connections);
					}
				}

				// Queued after either loading path, but not after any early return.
				OfflineManager.QueueOfflineSync(dataSource);
			}
		}

		/// <summary>
		/// A null source clears Settings and returns. An unavailable source throws
		/// CancelledException whichever branch ran. The general catch then returns if an online
		/// transition was requested. Otherwise it clears IsReady and reports the error only if
		/// IsDisabled was still false, which is never the case on the offline branch.
		/// </summary>
		private static void ConnectDataSource(DataSource2 dataSource)
		{
			if (dataSource == null)
			{
				Settings = null;
				return;
			}

			try
			{
				if (!AppSettings.IsDataSourceAvailable(dataSource))
				{
					// Offline mode is offered only when offline storage exists. AutoGoOffline
					// accepts it without asking; otherwise the user must confirm.
					if (OfflineManager.HasOfflineStorage(dataSource)
						&& (dataSource.AutoGoOffline || AppServices.Dialogs.Confirm(ErrorMessages.TheDataSourceIsOfflineDoYouWantToConnectInOfflineMode, false)))
					{
						dataSource.HasVerifiedPromptForOfflineMode = true;
						dataSource.IsDisabled = true;
						OfflineManager.RequestOnlineTransition(dataSource, true);
						if (OfflineManager.IsOnlineRequested)
						{
							IsReady = true;
						}
					}
					else
					{
						AppServices.Dialogs.ShowMessage(ErrorMessages.TheDataSourceIsOffline, false);
					}

					throw new CancelledException();
				}

				HandleOfflineMode(dataSource);
				using (Profiler.BeginProfile(StringTable.ReadString(8051), true, ProfilerLevel.Normal))
				{
					Settings = dataSource.LoadSettings();
				}

				// A rejected Settings object stays assigned, but the CancelledException sends
				// control to the general catch.
				if (!AppSettings.ValidateSettings(Settings))
				{
					throw new CancelledException();
				}
			}
			catch (CacheException ex)
			{
				ExceptionFilter.HandleConnectionError(dataSource, ex, true);
			}
			catch (SoapException)
			{
				IsReady = false;
				dataSource.IsDisabled = true;
			}
			catch (Exception ex)
			{
				if (OfflineManager.IsOnlineRequested)
				{
					return;
				}

				IsReady = false;
				if (!dataSource.IsDisabled)
				{
					dataSource.IsDisabled = true;
					ExceptionFilter.HandleConnectionError(dataSource, ex, true);
				}
			}
		}

		/// <summary>
		/// Refreshes the shared Settings from the offline manager's copy; a null source clears it.
		/// </summary>
		private static void UpdateSecurityProvider(DataSource2 dataSource)
		{
			if (dataSource == null)
			{
				Settings = null;
				return;
			}

			Settings = OfflineManager.LoadDataSourceSettings(dataSource);
		}

		/// <summary>
		/// The matcher carries the target and the queue flag. Its MatchesTarget predicate picks the
		/// cached entries to replace.
		/// </summary>
		private static void RefreshConnection(Connection connection, bool queueUpdate)
		{
			ConnectionIdMatcher matcher = new ConnectionIdMatcher();
			matcher.target = connection;
			matcher.matchResult = queueUpdate;
			if (matcher.target == null)
			{
				return;
			}

			// Snapshot taken with ToList before the target is added, so the new entry is not
			// removed and disposed with the old ones.
			List<Connection> existingConnections = connectionCache2.ConnectionList.Where(matcher.MatchesTarget).ToList();
			if (matcher.target.IntelligentCacheAction == IntelligentCacheAction.Update)
			{
				connectionCache2.AddConnection(matcher.target);
			}
			else if (IsType25Template(matcher.target, false))
			{
				CollectConnectionsRecursive(matcher.target, connectionCache2, true);
			}

			// The delegate is created once and cached in a static field for later calls.
			if (cachedConnectionAction == null)
			{
				cachedConnectionAction = RemoveFromVaultAndDispose;
			}
			existingConnections.ForEach(cachedConnectionAction);

			if (matcher.matchResult)
			{
				OfflineManager.QueueConnectionUpdate(matcher.target);
			}

			// A deleted target is disposed only after its cached copies are removed and any update
			// is queued.
			if (matcher.target.IntelligentCacheAction == IntelligentCacheAction.Delete)
			{
				matcher.target.Dispose();
			}
		}

		/// <summary>
		/// A connection with no host name logs a message and returns false, leaving result
		/// unchanged. Otherwise the context carries result into context.Run and back out after the
		/// wait dialog closes.
		/// </summary>
		private static bool WaitForHostAvailability(Connection connection, ref HostAvailabilityResult result)
		{
			HostCheckContext context = new HostCheckContext();
			context.connection = connection;
			string host = ConnectionLabels.GetHostName(context.connection);
			if (string.IsNullOrEmpty(host))
			{
				ConnectionLogHelper.LogMessage(ErrorMessages.UnableToDetectTheHostAvailability);
				return false;
			}

			context.result = result;
			context.succeeded = false;
			AppServices.Dialogs.ShowWaitProgress(EnumFormatter.Messages.WaitForHostAvailability, context.Run, null);
			result = context.result;
			return context.succeeded;
		}

		private static bool ValidateAlternateHosts(Connection connection)
		{
			if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connection.AlternateHostList))
			{
				return true;
			}

			List<string> hosts = new List<string>();
			if (!string.IsNullOrEmpty(connection.HostFull))
			{
				hosts.Add(connection.HostFull);
			}

			foreach (string alternateHost in connection.AlternateHostList)
			{
				if (!string.IsNullOrEmpty(alternateHost))
				{
					hosts.Add(alternateHost);
				}
			}

			if (hosts.Count < 2)
			{
				return true;
			}

			return true;
		}

		/// <summary>
		/// Null or empty input is returned as is. The default skips visibility filtering. With
		/// false, the visible subset goes through a recursive call with the default, so access
		/// filtering and group expansion run again on it.
		/// </summary>
		private static Connection[] FilterConnections(Connection[] connections, bool skipVisibilityFilter = true)
		{
			if (connections == null || connections.Length == 0)
			{
				return connections;
			}

			connections = FilterAccessible(connections);
			connections = ExpandConnectionGroups(connections);
			if (!skipVisibilityFilter)
			{
				connections = GetVisibleConnections(connections, false);
				connections = ConnectionPermissions.FilterVisibleConnections(connections);
				connections = FilterConnections(connections);
			}

			return connections;
		}

		/// <summary>
		/// Only RDPConfigured connections change. A Default mode in the queue settings keeps the
		/// connection's own display mode and monitor.
		/// </summary>
		private static void ApplyRdpDisplaySettings(Connection connection)
		{
			if (connection.ConnectionType != ConnectionType.RDPConfigured)
			{
				return;
			}

			if (AppConfig.ActionQueueSettings.RDPDisplayMode != ConnectionDisplayMode.Default)
			{
				connection.DisplayMode = AppConfig.ActionQueueSettings.RDPDisplayMode;
				connection.DisplayMonitor = AppConfig.ActionQueueSettings.RDPDisplayMonitor;
			}
		}

		/// <summary>
		/// A domain must be derivable from the host for any override, including
		/// FromMetaInformation, because the empty-domain check comes first. DomainHostOverride
		/// takes precedence over the override type.
		/// </summary>
		private static void ApplyDomainOverride(Connection connection)
		{
			if (!connection.DomainHostOverride && connection.DomainOverrideType == DomainOverrideType.None)
			{
				return;
			}

			if (string.IsNullOrEmpty(connection.Host))
			{
				return;
			}

			string domain = HostUtilities.GetDomainFromHost(connection.Host, true);
			if (string.IsNullOrEmpty(domain))
			{
				return;
			}

			if (connection.DomainHostOverride || connection.DomainOverrideType == DomainOverrideType.FromHost)
			{
				connection.HostDomain = TrimAfterSeparator(domain);
				return;
			}

			if (connection.DomainOverrideType == DomainOverrideType.FromMetaInformation)
			{
				connection.HostDomain = connection.MetaInformation.Domain;
			}
		}

		private static void ConfigureVpnGateway(Connection connection)
		{
			if (connection.ConnectionType != ConnectionType.RDPConfigured)
			{
				return;
			}

			// The credential ID is read before CopyGatewaySettings runs, so credentials are
			// resolved against the ID the connection had before the copy.
			if (!string.IsNullOrEmpty(connection.VPN.ExistingGatewayID))
			{
				string credentialConnectionId = connection.VPN.VPNCredentialConnectionID;
				EnvironmentHelper.CopyGatewaySettings(connection, connection.VPN.ExistingGatewayID);
				CredentialResolver.ResolveCredentials(connection, credentialConnectionId, CredentialRepositoryDestination.Gateway, null, CredentialResolveMode.Silent);
			}

			if (!connection.RDP.PingForGateway)
			{
				return;
			}

			// Only a reachable resolved host switches the gateway to Explicit profile with Bypass
			// usage; otherwise the gateway settings stay as they are.
			bool reachable = HostUtilities.IsHostReachable(connection.GetResolvedHost());
			if (!reachable)
			{
				return;
			}

			connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Explicit;
			connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Bypass;
		}

		/// <summary>
		/// Every false return happens before the connection or parameter is modified, with
		/// launchInfo left null. Once a usable RDPConfigured jump host is found, the method always
		/// returns true.
		/// </summary>
		private static bool TryOpenJumpConnection(Connection connection, OpenConnectionParameter parameter, out ConnectionLaunchInfo launchInfo)
		{
			launchInfo = null;
			if (AppSettings.Settings.DisableRdmAgentAndJump)
			{
				return false;
			}

			if ((connection.Jump.JumpType == JumpType.None && connection.VPN.Application != VPNApplication.RdmAgent) || !Edition.IsLicensed)
			{
				return false;
			}

			if (!Edition.SupportsJump)
			{
				return false;
			}

			Connection jumpHost = ResolveJumpHost(connection);
			if (jumpHost == null || jumpHost.ConnectionType != ConnectionType.RDPConfigured)
			{
				return false;
			}

			// JumpType is cleared on the connection and on a clone of the jump host, so the
			// resolved host object itself is not modified.
			connection.Jump.JumpType = JumpType.None;
			jumpHost = jumpHost.Clone(true, false);
			jumpHost.Jump.JumpType = JumpType.None;
			parameter.Mode = OpenConnectionMode.Jump;
			parameter.Jump = connection;
			connection.JumpCommand.ParentConnection = jumpHost;
			connection.JumpCommand.DataSourceID = CurrentDataSourceId;

			// For ExistingSession, the connection takes the VPN object of a clone of the
			// referenced session, with AutoClose, CloseMode and group name copied over from the
			// connection.
			if (connection.VPN.Application == VPNApplication.ExistingSession)
			{
				string existingSessionId = connection.VPN.ExistingSessionID;
				if (!string.IsNullOrEmpty(existingSessionId))
				{
					Connection existingSession = FindConnectionById(existingSessionId);
					if (existingSession != null)
					{
						existingSession = CloneConnection(existingSession, true, false, true, true, true);
						existingSession.VPN.Enabled = true;
						existingSession.VPN.AutoClose = connection.VPN.AutoClose;
						existingSession.VPN.CloseMode = connection.VPN.CloseMode;
						existingSession.VPN.VPNGroupName = connection.VPN.VPNGroupName;
						connection.VPN = existingSession.VPN;
					}
				}
			}

			// A forced new session always opens the host with multiple connections allowed.
			// Otherwise an already tracked host's result is reused, and a fresh open happens only
			// if none is tracked.
			if (jumpHost.MetaInformation.JumpForceNewSession)
			{
				jumpHost.MetaInformation.AllowMultipleConnections = DefaultBoolean.True;
				launchInfo = OpenConnection(jumpHost, parameter);
				return true;
			}

			OpenedConnection openedConnection = OpenedConnectionTracker.FindTrackedConnection(jumpHost.ID);
			if (openedConnection != null)
			{
				launchInfo = openedConnection.ConnectionResult;
				return true;
			}

			launchInfo = OpenConnection(jumpHost, parameter);
			return true;
		}

		private static Connection[] GetNoConnections(Connection[] connections)
		{
			return null;
		}
	}
}

/*
 * Helpers that order, load, filter, remove and prepare connections, all working on static caches
 * (connectionCache, connectionCache2, connectionCache3, cachedConnection) and lazily created
 * selector and predicate delegates. OpenConnections is the main load path: it filters a batch,
 * sorts it, upgrades and prepares each connection, routes it to template registration, offline
 * queuing or a refresh, then rebuilds the visible set into connectionCache2 and notifies
 * listeners. The private checks (PrepareOpenMode, CheckAlreadyOpened, CheckVpnBeforeOpen,
 * HandleOfflineMode) each return or throw to tell a caller whether opening should go on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Daldevel.RemoteDesktopManager;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
	public static partial class ConnectionHelper
	{
		/// <summary>
		/// Null sorts before non-null, and a connection with a group sorts before one without.
		/// Groups compare case-insensitively, then higher SortPriority comes first, then the name
		/// decides.
		/// </summary>
		public static int CompareConnections(Connection first, Connection second)
		{
			if (ReferenceEquals(first, second))
				return 0;

			if (ReferenceEquals(first, null))
			{
				if (ReferenceEquals(second, null))
					return 0;
				return -1;
			}

			if (ReferenceEquals(second, null))
				return 1;

			// Same ID and same GroupMain count as equal even when other fields differ.
			if (first.ID == second.ID && first.GroupMain == second.GroupMain)
				return 0;

			if (!string.IsNullOrEmpty(first.GroupMain) && string.IsNullOrEmpty(second.GroupMain))
				return -1;

			if (!string.IsNullOrEmpty(second.GroupMain) && string.IsNullOrEmpty(first.GroupMain))
				return 1;

			int groupResult = string.Compare(StringUtils.NullToEmpty(first.GroupMain), StringUtils.NullToEmpty(second.GroupMain), StringComparison.CurrentCultureIgnoreCase);
			if (groupResult != 0)
				return groupResult;

			if (first.SortPriority != second.SortPriority)
				return second.SortPriority.CompareTo(first.SortPriority);

			if (AppConfig.ActionQueueSettings.UseDefaultSort)
				return string.Compare(StringUtils.NullToEmpty(first.NameFormatted), StringUtils.NullToEmpty(second.NameFormatted), StringComparison.CurrentCultureIgnoreCase);

			// Only the natural-sort path breaks name ties by ConnectionType; the default-sort
			// branch above returns 0 for equal names.
			int nameResult = NaturalSort.Compare(StringUtils.NullToEmpty(first.NameFormatted), StringUtils.NullToEmpty(second.NameFormatted));
			if (nameResult == 0)
				return first.ConnectionType.CompareTo(second.ConnectionType);

			return nameResult;
		}

		/// <summary>
		/// An empty or null name does nothing. For the Other document type the file bytes are
		/// stored inline under the bare file name; other types go through the attachment path.
		/// </summary>
		public static void LoadDocumentFile(Connection connection, string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return;

			if (connection.Document.DocumentType == DocumentConnectionType.Other)
			{
				connection.Document.Data = FileUtils.ReadAllBytes(fileName);
				connection.Document.Filename = Path.GetFileName(fileName);
				SaveConnection(AppSettings.CurrentDataSource, connection, ConnectionDataSourceDestination.Default, true);
				return;
			}

			EmbeddedDataInfo dataInfo = new EmbeddedDataInfo(fileName, string.Empty);
			if (AddAttachment(connection, dataInfo, AppSettings.CurrentDataSource) && connection.ConnectionType == ConnectionType.Document)
			{
				string shortName = Path.GetFileName(fileName);
				// Returning when either the bare or full name already matches skips a redundant
				// save.
				if (connection.Document.Filename == shortName || connection.Document.Filename == fileName)
					return;

				DocumentConnection document = connection.Document;
				// Link mode keeps the full path so the file can be found again; other modes keep
				// only the name.
				document.Filename = connection.Document.DocumentDataMode == DocumentDataMode.Link ? fileName : shortName;
				SaveConnection(AppSettings.CurrentDataSource, connection, ConnectionDataSourceDestination.Default, true);
			}
		}

		internal static void OpenConnections(DataSource2 dataSource, Connection[] connections)
		{
			using (Profiler.BeginProfile(StringTable.ReadString(6849), true, ProfilerLevel.Info))
			{
				// The filtered result may be null or empty, which ends the load below.
				connections = FilterConnections(connections, true);
			}

			if (connections == null || connections.Length == 0)
				return;

			// Each selector is created on first use and kept in a static field for later calls.
			if (cacheActionSelector == null)
				cacheActionSelector = GetIntelligentCacheAction;

			IOrderedEnumerable<Connection> byCacheAction = connections.OrderBy(cacheActionSelector);

			if (guidSelector == null)
				guidSelector = GetConnectionId;

			IOrderedEnumerable<Connection> byId = byCacheAction.ThenBy(guidSelector);

			if (orderSelector == null)
				orderSelector = GetGroupIndex;

			// Sort key order is cache action, then ID, then group index; ToArray fixes the order
			// before the loop changes connections.
			Connection[] ordered = byId.ThenBy(orderSelector).ToArray();
			foreach (Connection connection in ordered)
			{
				if (connection == null)
					continue;

				// Upgrading and PrepareForLoad run before any field below is read or defaulted.
				ConnectionUpgrader.UpgradeConnectionTree(dataSource, connection);
				connection.PrepareForLoad();

				// This runs for every temporary representative, including one that is also a
				// shared template and so takes the first branch below.
				if (connection.ConnectionType == ConnectionType.TemporaryConnectionRepresentative)
					CurrentConnectionState.CurrentConnection = connection;

				if (connection.MetaInformation.IsExpired && ExpirationHelper.CanMarkExpired(connection))
					connection.Status = StringTable.ReadString(6892);

				if (string.IsNullOrEmpty(connection.CreatedBy))
					connection.CreatedBy = CountryCodes.CreatedByUnknown;

				// Exactly one branch runs. A multi-group connection passes true only when its main
				// group is its first listed group.
				if (connection.SharedTemplate)
				{
					TemplateManager.AddSharedTemplate(connection, false);
					OfflineManager.QueueConnectionUpdate(connection);
				}
				else if (connection.ConnectionType == ConnectionType.TemporaryConnectionRepresentative)
				{
					CurrentConnectionState.CurrentConnection = connection;
					OfflineManager.QueueConnectionUpdate(connection);
				}
				else if (connection.Groups.Length > 1)
				{
					string firstGroup = connection.Groups[0];
					RefreshConnection(connection, connection.GroupMain == firstGroup);
				}
				else
				{
					RefreshConnection(connection, true);
				}
			}

			// The visible set is rebuilt from the whole of connectionCache2, not just this batch,
			// and passes permission and data source filters before being added back.
			Connection[] visible = GetVisibleConnections(connectionCache2.GetCachedArray(), OfflineManager.IsOnlineRequested);
			visible = ConnectionPermissions.FilterVisibleConnections(visible);
			visible = FilterConnections(visible);
			RefreshConnections(false);
			connectionCache2.AddConnections(visible);
			// Listeners receive the filtered input batch, not the visible set.
			ManagerCore.NotifyConnectionsLoaded(connections, false);
		}

		/// <summary>
		/// Guid.Empty is ignored; every non-null cached entry with the ID is removed.
		/// </summary>
		internal static void RemoveConnectionById(Guid connectionId)
		{
			if (connectionId == Guid.Empty)
				return;

			connectionCache2.RemoveWhere(value => value != null && value.ID == connectionId);
		}

		/// <summary>
		/// Returns true if at least one connection was removed. The backward loop keeps removals
		/// from shifting entries not yet visited.
		/// </summary>
		internal static bool RemoveGroupConnections(Connection group, List<Connection> connections, bool dispose = false)
		{
			if (group == null || connections == null || connections.Count == 0)
				return false;

			// The trailing slash keeps group A/B from matching A/BC: A/BC/ does not start with
			// A/B/.
			string groupPath = StringUtils.EnsureTraillingSlash(group.GroupMain);
			bool removed = false;
			for (int index = connections.Count - 1; index > -1; index--)
			{
				Connection connection = connections[index];
				// Entries already marked for deletion stay in the list.
				if (connection.IntelligentCacheAction == IntelligentCacheAction.Delete)
					continue;

				if (connection.GroupMain.StartsWith(group.Group) && StringUtils.EnsureTraillingSlash(connection.GroupMain).StartsWith(groupPath))
				{
					connections.Remove(connection);
					removed = true;
					// Disposal happens only on request and after the entry has left the list.
					if (dispose)
						connection.Dispose();
				}
			}

			return removed;
		}

		private static void AddAndSaveConnection(Connection connection, bool queueUpdate)
		{
			connectionCache2.AddConnection(connection);
			if (queueUpdate)
				OfflineManager.QueueConnectionUpdate(connection);
		}

		/// <summary>
		/// The input is returned as-is when empty or when no filters are set; otherwise a new array
		/// holds only the matches.
		/// </summary>
		private static Connection[] FilterConnections(Connection[] connections)
		{
			if (ArrayUtils.IsNullOrEmpty(connections))
				return connections;

			if (!CurrentDataSource.Filters.HasFilters)
				return connections;

			if (filterPredicate == null)
				filterPredicate = MatchesFilter;

			return connections.Where(filterPredicate).ToArray();
		}

		/// <summary>
		/// Returns false to abort the open. Verified mode needs user confirmation, and
		/// AlternateHost forces the alternate host.
		/// </summary>
		private static bool PrepareOpenMode(Connection connection, OpenConnectionMode mode)
		{
			switch (mode)
			{
				case OpenConnectionMode.Verified:
					if (!ConnectionLabels.ConfirmOpen(connection))
						return false;
					break;
				case OpenConnectionMode.AlternateHost:
					connection.AlternateHostMode = AlternateHostMode.Always;
					break;
				case OpenConnectionMode.PromptCredentials:
				case OpenConnectionMode.ConsolePromptCredentials:
				case OpenConnectionMode.EmbeddedPromptCredentials:
					// Stored credentials and linked credential IDs are wiped before prompting, and
					// stay wiped even if the prompt is cancelled.
					connection.HostDomain = string.Empty;
					connection.HostPassword = string.Empty;
					connection.HostUserName = string.Empty;
					connection.CredentialConnectionID = string.Empty;
					connection.PersonalConnectionID = string.Empty;
					connection.PromptCredentials = true;
					// A configured RDP connection skips the dialog when the setting hands
					// credential prompting to the host.
					bool promptHere = !(connection.ConnectionType == ConnectionType.RDPConfigured && AppConfig.ActionQueueSettings.RDPOpenPromptCredentialHandleByHost);
					if (promptHere)
					{
						CredentialResult credentials = AppServices.Dialogs.PromptCredentials(connection.RDP.UserName, connection.RDP.Domain, string.Empty);
						if (credentials.Cancel)
							return false;

						connection.HostUserName = credentials.UserName;
						connection.HostDomain = credentials.Domain;
						connection.HostPassword = credentials.Password;
					}
					break;
			}

			return true;
		}

		/// <summary>
		/// Sets the clear-text password from the data source's mode; any other mode leaves the
		/// field unchanged. History is seeded with the old password when empty, then the current
		/// password is added and the tree updated.
		/// </summary>
		private static void ApplyClearTextPassword(DataSource2 dataSource, Connection connection)
		{
			if (connection == null)
				return;

			switch (CurrentDataSource.ClearTextPasswordMode)
			{
				case ClearTextPasswordMode.None:
					connection.ClearTextPassword = string.Empty;
					break;
				case ClearTextPasswordMode.Connection:
					connection.ClearTextPassword = StringUtils.NullToEmpty(ConnectionLabels.GetPassword(connection, true));
					break;
				case ClearTextPasswordMode.DataSource:
					connection.ClearTextPassword = StringUtils.NullToEmpty(dataSource.GetClearTextPassword(connection));
					break;
			}

			if (connection.MetaInformation.PasswordHistory.Length == 0)
				connection.MetaInformation.AddPasswordHistory(connection.OldPassword, true);

			connection.MetaInformation.AddPasswordHistory(ConnectionLabels.GetPassword(connection, false), false);
			ConnectionTree.UpdateConnection(connection);
		}

		/// <summary>
		/// Returns true to go on opening. The check is skipped when the warning is off, logging is
		/// disabled or online mode is requested.
		/// </summary>
		private static bool CheckAlreadyOpened(Connection connection)
		{
			if (connection == null || !connection.Events.WarnIfAlreadyOpened || !CurrentDataSource.Log.IsEnabled || OfflineManager.IsOnlineRequested)
				return true;

			DataTable sessions = CurrentDataSource.Log.GetOpenedSessions(connection.ID);
			if (sessions == null || sessions.Rows.Count == 0)
				return true;

			string userName = StringTable.ReadString(6969);
			string machineName = StringTable.ReadString(6969);
			string openedDate = StringTable.ReadString(6969);
			string comment = StringTable.ReadString(6969);

			// Each field falls back to its default text when the session table lacks the column;
			// only the first row is read.
			if (sessions.Columns[StringTable.ReadString(6972)] != null)
				userName = sessions.Rows[0][StringTable.ReadString(6972)].ToString();

			if (sessions.Columns[StringTable.ReadString(6989)] != null)
				machineName = sessions.Rows[0][StringTable.ReadString(6989)].ToString();

			if (sessions.Columns[StringTable.ReadString(7012)] != null && !DataSetUtils.IsNullOrDBNullOrEmpty(sessions.Rows[0][StringTable.ReadString(7012)]))
			{
				// The direct cast expects the column to hold a DateTime.
				DateTime opened = (DateTime)sessions.Rows[0][StringTable.ReadString(7012)];
				openedDate = opened.ToString(AppServices.Dialogs.GetDateTimeFormat(false, false));
			}

			if (sessions.Columns[StringTable.ReadString(7039)] != null)
				comment = sessions.Rows[0][StringTable.ReadString(7039)].ToString();

			bool open = AppServices.Dialogs.ConfirmAlreadyOpened(connection, userName, machineName, openedDate, comment);
			// When the user opens anyway, the earlier session is logged as closed by its stored
			// identifier.
			if (open && sessions.Columns[StringTable.ReadString(7052)] != null && !DataSetUtils.IsNullOrDBNullOrEmpty(sessions.Rows[0][StringTable.ReadString(7052)]))
				ConnectionLogHelper.LogConnectionClosedById(sessions.Rows[0][StringTable.ReadString(7052)].ToString());

			return open;
		}

		/// <summary>
		/// Returns true when the VPN should be opened. With no VPN application it is false; an
		/// enabled VPN that is not connected gives true whatever the mode.
		/// </summary>
		private static bool CheckVpnBeforeOpen(Connection connection, ref HostAvailabilityResult hostResult)
		{
			if (connection.VPN.Application == VPNApplication.None)
				return false;

			if (connection.VPN.Enabled && !VpnHelper.IsConnected(connection))
				return true;

			switch (connection.VPN.Mode)
			{
				case VPNMode.OpenIfHostUnreachable:
					// hostResult is passed by ref so the caller gets the availability result from
					// the wait.
					return !WaitForHostAvailability(connection, ref hostResult);
				case VPNMode.Prompt:
					return AppServices.Dialogs.Confirm(ErrorMessages.DoYouWantToOpenTheVPN, false);
				case VPNMode.DetectNetworkAdapter:
					if (string.IsNullOrEmpty(connection.VPN.DetectNetworkAdapterName))
						return false;

					NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
					// True only when no adapter has the configured name; an empty name gives false
					// above.
					return adapters.All(adapter => adapter.Name != connection.VPN.DetectNetworkAdapterName);
				case VPNMode.PromptIfHostUnreachable:
					if (WaitForHostAvailability(connection, ref hostResult))
						return false;

					return AppServices.Dialogs.Confirm(ErrorMessages.DoYouWantToOpenTheVPN, false);
				default:
					return false;
			}
		}

		/// <summary>
		/// The flag is set before the dialog, so the prompt appears at most once per data source,
		/// even if declined.
		/// </summary>
		private static void HandleOfflineMode(DataSource2 dataSource)
		{
			if (!dataSource.PromptForOfflineMode || dataSource.HasVerifiedPromptForOfflineMode)
				return;

			if (!OfflineManager.HasOfflineStorage(dataSource))
				return;

			dataSource.HasVerifiedPromptForOfflineMode = true;
			if (AppServices.Dialogs.Confirm(ErrorMessages.DoYouWantToConnectInOfflineMode, false))
			{
				dataSource.IsDisabled = true;
				OfflineManager.RequestOnlineTransition(dataSource, true);
				if (OfflineManager.IsOnlineRequested)
				{
					IsReady = true;
					// Throwing CancelledException after setting IsReady stops the caller's normal
					// load flow.
					throw new CancelledException();
				}
			}
		}

		/// <summary>
		/// connectionCache2 is not cleared here.
		/// </summary>
		private static void ClearCaches()
		{
			connectionCache.Clear();
			connectionCache3.Clear();
			cachedConnection = null;
		}
	}
}

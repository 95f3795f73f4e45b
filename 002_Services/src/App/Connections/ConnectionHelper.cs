/*
 * Private predicates and small helpers for the partial ConnectionHelper class. Most are
 * one-connection checks on type, sharing flag, group path or availability, which either read a
 * property or forward to another check with a true argument. Two version checks compare the
 * running product version with a data source's bounds. On failure they show a warning, may open a
 * link, and then let only administrators continue. Other helpers wait out a configured startup
 * delay, dispose connections or remove them from the shared cache, and lazily set a shared date
 * selector that drops all but the newest entry of each group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace App.Connections
{
	public static partial class ConnectionHelper
	{
		private static bool ValidateMaximumVersion(string version, string url)
		{
			if (!string.IsNullOrEmpty(version) && new Version(System.Windows.Forms.Application.ProductVersion) > new Version(version))
			{
				// A custom message from the data source settings replaces the formatted default,
				// which names the version bound and the current data source.
				if (string.IsNullOrEmpty(ConnectionHelper.dataSourceSettings.MaximalMacVersionMessage))
				{
					AppServices.Dialogs.ShowWarning(string.Format(ErrorMessages.DataSourceMaximalVersionCheckFailed, version, ConnectionHelper.CurrentDataSource.Name), false);
				}
				else
				{
					AppServices.Dialogs.ShowWarning(ConnectionHelper.dataSourceSettings.MaximalMacVersionMessage, false);
				}
				if (!string.IsNullOrEmpty(url))
				{
					// Any failure to launch the link is swallowed, so the warning outcome alone
					// decides the return value.
					try
					{
						System.Diagnostics.Process.Start(url);
					}
					catch
					{
					}
				}

				return SecurityContext.IsAdministrator;
			}

			return true;
		}

		/// <summary>
		/// Mirrors the maximum check, but fails when the running version is below the bound. For
		/// example, running 5.0 against a minimum of 5.1 warns and then allows only administrators.
		/// </summary>
		private static bool ValidateMinimumVersion(string version, string url)
		{
			if (!string.IsNullOrEmpty(version) && new Version(System.Windows.Forms.Application.ProductVersion) < new Version(version))
			{
				if (string.IsNullOrEmpty(ConnectionHelper.dataSourceSettings.MinimalMacVersionMessage))
				{
					AppServices.Dialogs.ShowWarning(string.Format(ErrorMessages.DataSourceVersionCheckFailled, version, ConnectionHelper.CurrentDataSource.Name), false);
				}
				else
				{
					AppServices.Dialogs.ShowWarning(ConnectionHelper.dataSourceSettings.MinimalMacVersionMessage, false);
				}
				if (!string.IsNullOrEmpty(url))
				{
					try
					{
						System.Diagnostics.Process.Start(url);
					}
					catch
					{
					}
				}

				return SecurityContext.IsAdministrator;
			}

			return true;
		}

		private static bool AlwaysAllow()
		{
			return true;
		}

		/// <summary>
		/// Only an RDMO connection data source can pass; any other type, or null, yields false. On
		/// an unlicensed edition, Enterprise and Pro attendee subscriptions show an upgrade prompt
		/// naming the required edition and return false whatever the prompt returns.
		/// </summary>
		private static bool CheckSubscriptionSupported(DataSource2 dataSource)
		{
			var rDMOConnectionDataSource = dataSource as RDMOConnectionDataSource;
			if (null == rDMOConnectionDataSource) return false;
		
			if (!Edition.IsLicensed &&
				(rDMOConnectionDataSource.SubscriptionType == RDMOSubscriptionType.EnterpriseAttendee ||
				 rDMOConnectionDataSource.SubscriptionType == RDMOSubscriptionType.ProAttendee))
			{
				var flag = Edition
					.ShowUpgradePrompt(string.Format(
						ErrorMessages.EnterpriseAndProRDMODatabasesAreOnlySupportedInTheXEdition,
						Edition.RequiredEditionName));
				return false;
			}

			return true;
		}

		private static bool CanOpenConnection(Connection connection)
		{
			return ConnectionHelper.IsSessionTemplate(connection, true);
		}

		/// <summary>
		/// Null-safe: true only for a non-shared connection whose type is Dropbox.
		/// </summary>
		private static bool IsNonSharedTemplate(Connection connection)
		{
			return connection != null &&
			       connection.ConnectionType == ConnectionType.Dropbox &&
			       !connection.SharedTemplate;
		}

		/// <summary>
		/// Does no null check and also reads Credentials, so both the connection and its
		/// credentials must be set.
		/// </summary>
		private static bool IsNonSharedCredentialTemplate(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.VMWareCloud &&
			       connection.Credentials.CredentialType ==
			       CredentialResolverConnectionType.VmwarePersonalAccount &&
			       !connection.SharedTemplate;
		}

		/// <summary>
		/// Null-safe; an empty Children array counts as having no children.
		/// </summary>
		private static bool HasChildren(Connection connection)
		{
			return connection != null && connection.Children.Length != 0;
		}

		private static bool CanMoveConnection(Connection connection)
		{
			return ConnectionHelper.IsType31Template(connection, true);
		}

		private static bool CanCopyConnection(Connection connection)
		{
			return ConnectionHelper.IsType26Template(connection, true);
		}

		private static bool CanRenameConnection(Connection connection)
		{
			return ConnectionHelper.IsType32Template(connection, true);
		}

		private static bool CanDuplicateConnection(Connection connection)
		{
			return ConnectionHelper.IsType45Template(connection, true);
		}

		private static bool CanExportConnection(Connection connection)
		{
			return ConnectionHelper.IsType25Template(connection, true);
		}

		private static bool IsNotSharedTemplate(Connection connection)
		{
			return !connection.SharedTemplate;
		}

		private static bool IsNotSharedItem(Connection connection)
		{
			return !connection.SharedTemplate;
		}

		private static bool IsNonSharedWebTemplate(Connection connection)
		{
			return connection != null &&
			       connection.ConnectionType == ConnectionType.Google &&
			       !connection.SharedTemplate;
		}

		private static bool CanEditGroup(Connection connection)
		{
			return ConnectionHelper.IsSupportedConnection(connection, true);
		}

		private static bool CanRefreshGroup(Connection connection)
		{
			return ConnectionHelper.IsStandardConnection(connection, true);
		}

		private static bool IsFolderConnection(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.Windows;
		}

		private static bool IsFolderSupported(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.Windows && OpenedConnectionTracker.HasOpenRemoteApp(connection);
		}

		/// <summary>
		/// Operator precedence groups this as (Website with SubMode 1 or 2) or DevArt or Tunnel, so
		/// the sub-mode test applies only to Website.
		/// </summary>
		private static bool IsSpecialSubMode(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.Website &&
			       (connection.SubMode == 1 || connection.SubMode == 2) ||
			       connection.ConnectionType == ConnectionType.DevArt ||
			       connection.ConnectionType == ConnectionType.Tunnel;
		}

		private static bool IsSubTypeSupported(Connection connection)
		{
			return ConnectionLabels.IsSupportedType(
				       connection.ConnectionType, connection.ConnectionSubType) &&
			       ConnectionLabels.IsAvailable(
				       connection);
		}

		/// <summary>
		/// A connection with no group passes. Otherwise the same string from the string table is
		/// appended to both Group and GroupMain before the prefix test, so a Group equal to
		/// GroupMain always passes.
		/// </summary>
		private static bool IsInMainGroup(Connection connection)
		{
			return string.IsNullOrEmpty(connection.Group) ||
			       (connection.Group +
			        StringTable.ReadString(
				        8105)).StartsWith(connection.GroupMain +
			                          StringTable
				                          .ReadString(8105));
		}

		/// <summary>
		/// Passes when any one of the three forwarded checks passes, so permission to edit, rename
		/// or copy is enough.
		/// </summary>
		private static bool CanUseGroupActions(Connection connection)
		{
			return ConnectionHelper.IsSupportedConnection(connection, true) ||
			       ConnectionHelper.IsType32Template(connection, true) ||
			       ConnectionHelper.IsType26Template(connection, true);
		}

		/// <summary>
		/// Calls DelayWithEvents once with zero, then with StartupDelay multiplied by 1000; a
		/// setting of 3 becomes 3000.
		/// </summary>
		private static void WaitForStartup()
		{
			AppServices.Dialogs.DelayWithEvents(0);
			AppServices.Dialogs
				.DelayWithEvents(
					AppConfig.ActionQueueSettings
						.StartupDelay * 1000);
		}

		private static void RefreshConnection(Connection connection)
		{
			connection.Refresh();
		}

		private static bool IsNotSharedNonGroup(Connection connection)
		{
			// Browser-type connections are excluded even when they are not shared.
			return !connection.SharedTemplate &&
			       !(connection.ConnectionType == ConnectionType.Browser);
		}

		private static bool IsSharedTemplate(Connection connection)
		{
			return connection.SharedTemplate;
		}

		private static bool IsSharedFolder(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.Browser;
		}

		private static IntelligentCacheAction GetIntelligentCacheAction(Connection connection)
		{
			return connection.IntelligentCacheAction;
		}

		private static Guid GetConnectionId(Connection connection)
		{
			return connection.ID;
		}

		/// <summary>
		/// Returns 0 only when there are at least two groups and the first one equals GroupMain. A
		/// single group, or a different first entry, gives 1.
		/// </summary>
		private static int GetGroupIndex(Connection connection)
		{
			return connection.Groups.Length > 1 &&
			       connection.GroupMain == connection.Groups[0]
				? 0
				: 1;
		}

		/// <summary>
		/// Filters come from the current data source at call time, so switching data sources
		/// changes the result.
		/// </summary>
		private static bool MatchesFilter(Connection connection)
		{
			return ConnectionHelper.CurrentDataSource.Filters
				.Matches(connection);
		}

		private static void DisposeConnection(Connection connection)
		{
			connection.Dispose();
		}

		private static void PauseAtStartup()
		{
			// Same two-step delay as the startup wait: zero first, then StartupDelay times 1000.
			AppServices.Dialogs.DelayWithEvents(0);
			AppServices.Dialogs
				.DelayWithEvents(
					AppConfig.ActionQueueSettings
						.StartupDelay * 1000);
		}

		private static bool IsAvailableInVault(Connection connection)
		{
			return connection != null && connection.IsAvailableInPasswordVault;
		}

		/// <summary>
		/// Null input is ignored. The connection is taken out of the shared cache before it is
		/// disposed.
		/// </summary>
		private static void RemoveFromVaultAndDispose(Connection connection)
		{
			if (null == connection)
				return;
			ConnectionHelper.connectionCache2
				.RemoveConnection(connection);
			connection.Dispose();
		}

		private static bool IsLegacyType(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.RemoteDesktopManagerProxy;
		}

		private static string GetGroupName(Connection connection)
		{
			return connection.Group;
		}

		/// <summary>
		/// The selector is stored in the shared field on first use and reused afterward. Sorting by
		/// UpdateDateTime descending and skipping one drops the most recently updated entry and
		/// returns the rest. LINQ treats a null date as lowest, so entries without a date come
		/// last, and a group of one yields nothing.
		/// </summary>
		private static IEnumerable<Connection> SkipLatestByUpdate(IGrouping<string, Connection> group)
		{
			if (ConnectionHelper.lastUsedSelector == null)
			{
				ConnectionHelper.lastUsedSelector = ConnectionHelper.GetUpdateDateTime;
			}

			return group.OrderByDescending(ConnectionHelper.lastUsedSelector).Skip(1);
		}

		private static void LogGroupDetails(Connection connection)
		{
			// Writes the name, group type and ID through a format string from the string table, at
			// the Connections debug level.
			ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(8108), connection.Name, connection.GroupDetails.GroupType, connection.ID), DebugLevel.Connections, false);
		}

		private static void DisposeItem(Connection connection)
		{
			connection.Dispose();
		}

		private static void EnableStartupTimer()
		{
			ConnectionHelper.refreshTimer.Enabled = true;
		}

		private static DateTime? GetUpdateDateTime(Connection connection)
		{
			return connection.UpdateDateTime;
		}

		public partial class ConnectionSnapshot
		{
			/// <summary>
			/// Reads connection.Tools, so Tools must not be null. Afterward GroupMain,
			/// QuickConnectValue and Tag are read-only, while the prepared credential and jump
			/// values can still be replaced.
			/// </summary>
			public ConnectionSnapshot(Connection connection)
			{
				this.QuickConnectValue = connection.QuickConnectValue;
				this.Tag = connection.Tag;
				this.GroupMain = connection.GroupMain;
				this.PreparedDomain = connection.Tools.PreparedDomain;
				this.PreparedPassword = connection.Tools.PreparedPassword;
				this.PreparedUserName = connection.Tools.PreparedUserName;
				this.JumpCommand = connection.JumpCommand;
				this.Jump = connection.Jump;
			}

			public string GroupMain { get; private set; }

			public JumpConnection Jump { get; set; }

			public JumpCommand JumpCommand { get; set; }

			public string PreparedDomain { get; set; }

			public string PreparedPassword { get; set; }

			public string PreparedUserName { get; set; }

			public string QuickConnectValue { get; private set; }

			public object Tag { get; private set; }
		}
	}
}

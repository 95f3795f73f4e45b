using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The members of ConnectionHelper that its other parts use and that none of them declares.
	/// </summary>
	public static partial class ConnectionHelper
	{
		#region Counters and state

		/// <summary>Number of documents (DocumentCount).</summary>
		private static int connectionSerial;

		/// <summary>Number of folders (GroupCount).</summary>
		private static int dataSourceSerial;

		/// <summary>Number of sessions (SessionCount).</summary>
		private static int lockDepth;

		/// <summary>Number of items (ItemCount).</summary>
		private static int sharedTemplateCount;

		/// <summary>Number of session tools (SessionScriptToolCount).</summary>
		private static int revision;

		/// <summary>Number of sub connections (SubConnectionCount).</summary>
		private static int version;

		/// <summary>The user is logging off (IsInLogOffState).</summary>
		private static bool isRefreshing;

		/// <summary>The entries are loaded (IsReady).</summary>
		private static bool isLoaded;

		#endregion

		#region Cached delegates

		private static Func<Connection, IntelligentCacheAction> cacheActionSelector;
		private static Func<Connection, Guid> guidSelector;
		private static Func<Connection, int> orderSelector;
		private static Func<Connection, bool> filterPredicate;
		private static Func<Connection, bool> hostFilter;
		private static Func<Connection, DateTime?> lastUsedSelector;
		private static Action<Connection> cachedConnectionAction;
		private static Action<Connection> connectAction;
		private static Action refreshAction;

		#endregion

		#region Filters

		/// <summary>Keeps the entries whose folder starts with a path.</summary>
		internal sealed class GroupPrefixFilter
		{
			public string groupPrefix;

			public bool Matches(Connection connection)
			{
				if (connection == null)
				{
					return false;
				}
				return (connection.Group ?? string.Empty).StartsWith(groupPrefix ?? string.Empty, StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>Keeps the entries that use the VPN of a target entry (its existing session).</summary>
		internal sealed class ReferenceFilter
		{
			public Connection target;

			public bool MatchesExistingSession(Connection connection)
			{
				if (connection == null || target == null || ReferenceEquals(connection, target))
				{
					return false;
				}
				return string.Equals(connection.VPN.ExistingSessionID, target.ID.ToString(), StringComparison.OrdinalIgnoreCase);
			}
		}

		#endregion
	}
}

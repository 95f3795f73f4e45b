using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The private vault of the user: its data source and its entries, which receive the entries saved while it is in use.
	/// </summary>
	public static class AdminOverrides
	{
		#region Fields

		private static readonly List<Connection> connections = new List<Connection>();

		#endregion

		#region Data sources

		/// <summary>The private vault data source of the user; null when there is none.</summary>
		public static DataSource2 AlternateDataSource { get; set; }

		/// <summary>Same as <see cref="AlternateDataSource"/>: the data source the entries are saved to while the private vault is in use.</summary>
		public static DataSource2 OverrideDataSource
		{
			get { return AlternateDataSource; }
		}

		/// <summary>A data source on this computer that receives the entries saved for this computer only; null when none.</summary>
		public static DataSource2 LocalDataSource { get; set; }

		public static bool IsUsingLocalStore
		{
			get { return LocalDataSource != null; }
		}

		/// <summary>The private vault is in use.</summary>
		public static bool IsEnabled
		{
			get { return AlternateDataSource != null; }
		}

		/// <summary>Same as <see cref="IsEnabled"/>.</summary>
		public static bool IsActive
		{
			get { return IsEnabled; }
		}

		/// <summary>Same as <see cref="IsEnabled"/>: the entries go to the private vault.</summary>
		public static bool UseAlternateDataSource
		{
			get { return IsEnabled; }
		}

		/// <summary>The user owns the private vault and may do anything in it.</summary>
		public static bool IsAdministrator
		{
			get { return IsActive; }
		}

		/// <summary>The private vault may only be changed while off line.</summary>
		public static bool IsOfflineOnly { get; set; }

		#endregion

		#region Entries

		/// <summary>The entries of the private vault in use are held.</summary>
		public static bool IsLoaded
		{
			get { return IsEnabled && HasOfflineData; }
		}

		/// <summary>Entries of the private vault are held (loaded from its data source or from the offline cache).</summary>
		public static bool HasOfflineData
		{
			get
			{
				lock (connections)
				{
					return connections.Count > 0;
				}
			}
		}

		/// <summary>All the entries of the private vault.</summary>
		public static Connection[] AllConnections
		{
			get
			{
				lock (connections)
				{
					return connections.ToArray();
				}
			}
		}

		/// <summary>The entries of the private vault that are not being removed.</summary>
		public static Connection[] ActiveConnections
		{
			get
			{
				lock (connections)
				{
					return connections.Where(IsActiveEntry).ToArray();
				}
			}
		}

		/// <summary>The entry comes from the private vault.</summary>
		public static bool IsPrivateVault(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}
			if (connection.IsPrivate)
			{
				return true;
			}
			return AlternateDataSource != null && connection.DataSourceID != Guid.Empty && connection.DataSourceID == AlternateDataSource.ID;
		}

		public static Connection FindConnectionById(Guid id, string mainGroupName)
		{
			foreach (Connection connection in AllConnections)
			{
				if (connection == null)
				{
					continue;
				}
				if (connection.ID == id && (mainGroupName == null || connection.GroupMain == mainGroupName))
				{
					return connection;
				}
				foreach (Connection child in connection.Children)
				{
					if (child != null && child.ID == id)
					{
						return child;
					}
				}
			}
			return null;
		}

		/// <summary>The entries of the private vault shown among the favorites.</summary>
		public static Connection[] FavoriteConnections
		{
			get { return AllConnections.Where(connection => connection != null && connection.IncludeInFavorite).ToArray(); }
		}

		/// <summary>The entries of the private vault opened lately, the last one first.</summary>
		public static Connection[] RecentConnections
		{
			get { return MruConnections.RecentConnections.Select(entry => entry.Connection).Where(IsPrivateVault).ToArray(); }
		}

		public static int ConnectionCount
		{
			get { return ActiveConnections.Length; }
		}

		/// <summary>Entries of the private vault were changed and are not saved to its data source yet.</summary>
		public static bool IsDirty
		{
			get { return AllConnections.Any(connection => connection != null && connection.IntelligentCacheAction == IntelligentCacheAction.Update); }
		}

		public static Connection GetConnection(string id)
		{
			Guid guid;
			return Guid.TryParse(id, out guid) ? FindConnectionById(guid, null) : null;
		}

		/// <summary>The entry of the private vault of that name (or a sub connection of that name, when asked).</summary>
		public static Connection FindConnection(string name, bool includeSubConnections = true)
		{
			foreach (Connection connection in ActiveConnections)
			{
				if (string.Equals(connection.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return connection;
				}
				if (includeSubConnections)
				{
					Connection child = connection.Children.FirstOrDefault(item => item != null && string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
					if (child != null)
					{
						return child;
					}
				}
			}
			return null;
		}

		/// <summary>Replaces the variables of the data source and of the options in a text; encoded for an address when asked.</summary>
		public static string ExpandVariables(string value, bool encode)
		{
			string expanded = VariableExpander.ResolveAllVariables(value) ?? string.Empty;
			return encode ? Uri.EscapeDataString(expanded) : expanded;
		}

		/// <summary>The entries of the private vault as the XML of an entries file, without their passwords.</summary>
		public static string Export()
		{
			return ConnectionOperations.ToText(ActiveConnections, false, false, true, false);
		}

		/// <summary>Reads the entries of the private vault again from its data source.</summary>
		public static void Reload()
		{
			DataSource2 dataSource = AlternateDataSource;
			Connection[] loaded = dataSource == null ? new Connection[0] : dataSource.LoadConnections() ?? new Connection[0];
			lock (connections)
			{
				connections.Clear();
				connections.AddRange(loaded);
			}
		}

		/// <summary>Removes an entry from the private vault and from its data source.</summary>
		public static void RemoveConnection(string id)
		{
			Connection connection = GetConnection(id);
			if (connection == null)
			{
				return;
			}
			if (AlternateDataSource != null)
			{
				AlternateDataSource.DeleteConnection(connection);
			}
			lock (connections)
			{
				connections.Remove(connection);
			}
		}

		/// <summary>Saves the entries of the private vault to its data source (after the offline copy won over the online one).</summary>
		/// <param name="cacheLabel">Name of the offline cache the entries come from, for the log.</param>
		public static void SavePrivateVault(string cacheLabel)
		{
			DataSource2 dataSource = AlternateDataSource;
			if (dataSource == null)
			{
				return;
			}

			foreach (Connection connection in AllConnections)
			{
				if (connection == null)
				{
					continue;
				}
				connection.IsPrivate = true;
				if (dataSource.SaveConnection(connection) != true)
				{
					ConnectionLogHelper.LogError(string.Format("The private vault entry \"{0}\" of {1} could not be saved.", connection.Name, cacheLabel));
				}
			}
		}

		private static bool IsActiveEntry(Connection connection)
		{
			return connection != null
				&& connection.IntelligentCacheAction != IntelligentCacheAction.Remove
				&& connection.IntelligentCacheAction != IntelligentCacheAction.Delete
				&& connection.IntelligentCacheAction != IntelligentCacheAction.Deleted;
		}

		#endregion

		#region Personal data source

		/// <summary>
		/// The user's personal entries (CachedXmlConnectionDataSource) as one encrypted text; without the server it is kept in
		/// a file of the user in the application folder.
		/// </summary>
		private static string PersonalDataFile
		{
			get { return Path.Combine(AppPaths.ApplicationFolder, "Personal_" + SecurityContext.UserInfoID + ".dat"); }
		}

		/// <summary>
		/// Id of the stored copy of the personal entries (changes with each upload); empty when there is none.
		/// </summary>
		public static string DownloadConnectionCloudDatabase()
		{
			string file = PersonalDataFile;
			return File.Exists(file) ? File.GetLastWriteTimeUtc(file).Ticks.ToString() + "-" + new FileInfo(file).Length : string.Empty;
		}

		/// <summary>
		/// The stored copy of the personal entries; empty when there is none.
		/// </summary>
		public static string LoadConnectionOfflineHistory(string cacheID, bool refresh)
		{
			string file = PersonalDataFile;
			return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
		}

		public static void UploadConnectionCloudDatabase(string data)
		{
			File.WriteAllText(PersonalDataFile, data ?? string.Empty);
		}

		/// <summary>
		/// Tells the other views of the personal entries that they changed (nothing to tell without the server).
		/// </summary>
		public static void SynchronizeConnection()
		{
			ConnectionLogHelper.WriteDebugLog("Personal data source saved to " + PersonalDataFile, DebugLevel.Debug, false);
		}

		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The offline cache of one data source: a local copy of its entries, of its settings and security,
	/// and the changes made while offline. Subclasses store it (SqliteOfflineCache: a SQLite file;
	/// FileOfflineCache: an XML file); this base holds what every cache does with its storage primitives.
	/// </summary>
	public abstract class DataSourceCacheEntry
	{
		#region Keys of the stored values

		private const string CacheIdTextKey = "CacheIdText";
		private const string OnlineCacheIdTextKey = "OnlineCacheIdText";
		private const string CacheLabelKey = "CacheLabel";
		private const string UserOverridesKey = "UserOverrides";
		private const string UserOverridesHashKey = "UserOverridesHash";
		private const string OnlineUserOverridesHashKey = "OnlineUserOverridesHash";
		private const string SecurityDataKey = "SecurityData";

		#endregion

		protected DataSourceCacheEntry(DataSource2 dataSource)
		{
			DataSource = dataSource;
		}

		#region Properties

		/// <summary>
		/// The data source this cache belongs to.
		/// </summary>
		public DataSource2 DataSource { get; set; }

		/// <summary>
		/// Path of the cache file.
		/// </summary>
		public virtual string CacheFilePath
		{
			get
			{
				return Path.Combine(AppPaths.OfflineFolder, DataSource.ID.ToString() + ".offline");
			}
		}

		/// <summary>
		/// Same as CacheFilePath (the name the SQLite cache uses).
		/// </summary>
		protected string OfflineFile
		{
			get { return CacheFilePath; }
		}

		/// <summary>
		/// What opens the cache storage (the file path for a file cache).
		/// </summary>
		public virtual string ConnectionString
		{
			get { return CacheFilePath; }
		}

		/// <summary>
		/// Version of the entries in the cache (given by the data source when they were cached).
		/// </summary>
		public byte[] Version { get; set; }

		/// <summary>
		/// Cache ID of the entries in the cache.
		/// </summary>
		public Guid CacheID { get; set; }

		public virtual bool HasCachedData
		{
			get { return GetAllConnections().Count > 0; }
		}

		public bool HasVersion
		{
			get { return Version != null && Version.Any(b => b != 0); }
		}

		/// <summary>
		/// Entries were changed offline and not synchronized yet.
		/// </summary>
		public bool HasPendingChanges
		{
			get { return GetAllConnections().Any(c => c.HasOfflineAction()); }
		}

		/// <summary>
		/// Hash of the private vault as cached.
		/// </summary>
		public string CacheIdText
		{
			get { return GetValue2(CacheIdTextKey); }
			set { SetValue(CacheIdTextKey, value); }
		}

		/// <summary>
		/// Hash of the private vault as it was online when it was cached.
		/// </summary>
		public string OnlineCacheIdText
		{
			get { return GetValue2(OnlineCacheIdTextKey); }
			set { SetValue(OnlineCacheIdTextKey, value); }
		}

		/// <summary>
		/// The private vault data as cached.
		/// </summary>
		public string CacheLabel
		{
			get { return GetValue2(CacheLabelKey); }
			set { SetValue(CacheLabelKey, value); }
		}

		public string UserOverrides
		{
			get { return GetValue2(UserOverridesKey); }
			set { SetValue(UserOverridesKey, value); }
		}

		public string UserOverridesHash
		{
			get { return GetValue2(UserOverridesHashKey); }
			set { SetValue(UserOverridesHashKey, value); }
		}

		public string OnlineUserOverridesHash
		{
			get { return GetValue2(OnlineUserOverridesHashKey); }
			set { SetValue(OnlineUserOverridesHashKey, value); }
		}

		/// <summary>
		/// The user's security information (serialized SecurityInfo) used while offline.
		/// </summary>
		public string SecurityData
		{
			get { return GetValue2(SecurityDataKey); }
			set { SetValue(SecurityDataKey, value); }
		}

		#endregion

		#region Storage (overridden by each cache)

		public virtual void Initialize(bool force = false)
		{
			lock (DataSource)
			{
				if (!force && DataSource.IsOfflineInitialized)
				{
					return;
				}

				CreateDatabase();
				DataSource.IsOfflineInitialized = true;
			}
		}

		public virtual void CreateDatabase()
		{
			string folder = Path.GetDirectoryName(CacheFilePath);
			if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
		}

		public virtual string GetValue2(string key)
		{
			return null;
		}

		public virtual void SetValue(string key, string value)
		{
		}

		/// <summary>
		/// Version of the cache storage (its schema).
		/// </summary>
		public virtual string GetSchemaVersion()
		{
			return null;
		}

		/// <summary>
		/// The data source settings (serialized DataSourceSettings) saved with the last synchronization.
		/// </summary>
		public virtual string GetSettings()
		{
			return null;
		}

		public virtual List<Connection> GetAllConnections()
		{
			return new List<Connection>();
		}

		public virtual IEnumerable<Connection> LoadConnections(IConnectionLoadSink protector)
		{
			return GetAllConnections();
		}

		public virtual string GetConnectionData(Connection connection)
		{
			return null;
		}

		public virtual void SaveConnections(List<Connection> connections)
		{
		}

		public virtual void InsertOfflineChange(Connection connection, OfflineAction? offlineAction, string offlineActionData)
		{
			StoreConnection(connection);
		}

		public virtual void DeleteConnection(Connection connection)
		{
		}

		public virtual void SetVersion(byte[] version)
		{
			DataSource.CacheVersion = version;
			Version = version;
		}

		/// <summary>
		/// Records a synchronization: the version and cache ID of the cached entries, the data source settings,
		/// and the date after which the cache is no longer valid.
		/// </summary>
		public virtual void InsertSyncRecord(DateTime syncDate)
		{
		}

		public virtual DateTime? GetLastSyncTime()
		{
			return null;
		}

		public virtual void ResetCache()
		{
		}

		/// <summary>
		/// Releases the handles kept on the cache file (so that it can be deleted).
		/// </summary>
		public virtual void ReleaseConnections()
		{
		}

		/// <summary>
		/// Checks the cache file can be opened with the current offline password.
		/// </summary>
		public virtual void VerifyPassword(string connectionString, SecureString password)
		{
		}

		public virtual void BeginTransaction()
		{
		}

		public virtual void EndTransaction()
		{
		}

		public virtual void Flush()
		{
		}

		#endregion

		#region Operations

		public void EnsureInitialized(bool force)
		{
			Initialize(force);
		}

		protected void InitCacheFile(bool force)
		{
			Initialize(force);
		}

		public IEnumerable<Connection> LoadConnections()
		{
			using (IConnectionLoadSink protector = Profiler.BeginProfile("LoadOfflineConnections", true, ProfilerLevel.Performance))
			{
				return LoadConnections(protector);
			}
		}

		/// <summary>
		/// The entry as it is stored in the cache.
		/// </summary>
		public string SerializeConnection(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			return Serializer.Serialize(connection);
		}

		protected string UpdateCacheConnectionString(Connection connection)
		{
			return SerializeConnection(connection);
		}

		public void StoreConnection(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			SaveConnections(new List<Connection> { connection });
		}

		public void RemoveConnections(List<Connection> connections)
		{
			if (connections == null)
			{
				return;
			}

			connections.ForEach(DeleteConnection);
		}

		public DateTime? GetExpirationDate()
		{
			return GetLastSyncTime();
		}

		/// <summary>
		/// Empties the cache (log off).
		/// </summary>
		public void Clear()
		{
			ResetCache();
			Version = null;
			CacheID = Guid.Empty;
		}

		public void RestoreVersion(byte[] version)
		{
			Version = version;
		}

		public void RestoreCacheIds(string cacheLabel, string cacheIdText, string onlineCacheIdText)
		{
			CacheLabel = cacheLabel;
			CacheIdText = cacheIdText;
			OnlineCacheIdText = onlineCacheIdText;
		}

		public void SetUserOverrides(string userOverrides, string userOverridesHash, string onlineUserOverridesHash)
		{
			UserOverrides = userOverrides;
			UserOverridesHash = userOverridesHash;
			OnlineUserOverridesHash = onlineUserOverridesHash;
		}

		/// <summary>
		/// Puts back the offline changes of a synchronization that was cancelled.
		/// </summary>
		public void RestoreChanges(List<OfflineSyncItem> syncItems)
		{
			if (syncItems == null)
			{
				return;
			}

			foreach (OfflineSyncItem item in syncItems.Where(s => s.Offline != null))
			{
				OfflineAction? action = item.Offline.HasOfflineAction() ? item.Offline.OfflineAction : (OfflineAction?)null;
				InsertOfflineChange(item.Offline, action, item.OfflineData);
			}
		}

		#endregion
	}
}

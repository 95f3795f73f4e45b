/*
 * Backs a cached XML connection source with a per-user, encrypted payload kept in the cloud. Reads
 * go through ParseFileConnections, which gets a cache ID, loads the matching history, decrypts it
 * with the current user's ID and parses it. Writes encrypt the list the same way, upload it and
 * synchronize. IsCacheStale and ParseFileConnections share LastCacheID: a staleness check keeps
 * the downloaded ID, and the next parse reuses it and then clears it. Without a user ID, reads
 * return an empty array and writes fail.
 */
namespace App.Connections {
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Security.Cryptography;
	using System.Xml.Serialization;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Business.DataSources;

	#endregion

	
	public class CachedXmlConnectionDataSource : XmlConnectionDataSource {
		public override bool IsCustomOffline
		{
			get { return true; }
		}

		public override bool IsReadOnly
		{
			get
			{
				// Read-only when the base is read-only or when offline writes are not allowed, so
				// setting false does not by itself make the source writable.
				return base.IsReadOnly || !OfflineManager.IsOfflineWriteAllowed;
			}
			set
			{
				base.IsReadOnly = value;
			}
		}

		[XmlIgnore]
		public override OfflineMode OfflineMode
		{
			get { return ConnectionHelper.CurrentDataSource.OfflineMode; }
		}

		[XmlIgnore]
		public override SessionCachingType SessionCachingType
		{
			get { return ConnectionHelper.CurrentDataSource.SessionCachingType; }
		}

		public override bool SupportOfflineMode
		{
			get { return ConnectionHelper.CurrentDataSource.SupportOfflineMode; }
		}

		protected string LastCacheID { get; private set; }

		public override Connection[] ReadConnections()
		{
			return ParseFileConnections();
		}

		/// <summary>
		/// Builds the save payload from the connections and encrypts it to Base64, using the
		/// lowercase user ID for both arguments. Returns null when the payload is empty or there is
		/// no user.
		/// </summary>
		public string ComputeCacheKey(IEnumerable<Connection> connections) 
		{
			var builder = base.GetRequestBuilderToSave(connections.ToArray());
			if (string.IsNullOrEmpty(builder)) return null;
			if (!SecurityContext.UserInfoID.HasValue) return null;
			
			builder = SecurityContext.EncryptToBase64String(builder, SecurityContext.UserInfoID.Value.ToString().ToLowerInvariant(), SecurityContext.UserInfoID.Value.ToString().ToLowerInvariant());

			return builder;
		}


		public override bool IsCacheStale()
		{
			if (!SecurityContext.UserInfoID.HasValue) return false;
			// With one cache per session, the cache is reported stale at once, without downloading
			// and without updating LastCacheID.
			if (this.SessionCachingType == SessionCachingType.OneCachePerSession) return true;
			
			// Kept so that a following ParseFileConnections reuses this ID instead of downloading
			// it again; the result compares it with the ID of the last parse.
			LastCacheID = AdminOverrides.DownloadConnectionCloudDatabase();

			return LastCacheID != this.LastSessionCacheID;
		}

		public override IEnumerable<Connection> EnumerateConnections()
		{
			return ParseFileConnections();
		}

		public override bool? CanOpenOffline(Connection connection)
		{
			return SaveConnection(connection);
		}

		protected override Connection[] ParseFileConnections()
		{
			if (!SecurityContext.UserInfoID.HasValue) return new Connection[0];

			string cacheID = this.LastCacheID;

			if (string.IsNullOrEmpty(cacheID))
				cacheID = AdminOverrides.DownloadConnectionCloudDatabase();

			string caching = AdminOverrides.LoadConnectionOfflineHistory(cacheID, false);
			caching = DecryptBuilder(caching);
			var connection = this.GetSqlConnections(caching);
			this.LastSessionCacheID = cacheID;
			// Cleared so the next read downloads a fresh ID unless IsCacheStale runs first.
			this.LastCacheID = string.Empty;


			return connection;
		}

		protected override bool WriteConnections(List<Connection> connections)
		{
			// When saving is disabled, the write counts as a success without uploading anything.
			if (DisableSave) return true;
			if (!SecurityContext.UserInfoID.HasValue) return false;

			string builder = ComputeCacheKey(connections);
			if (string.IsNullOrEmpty(builder)) return false;
			AdminOverrides.UploadConnectionCloudDatabase(builder);
			AdminOverrides.SynchronizeConnection();

			return true;
		}

		private static string DecryptBuilder(string builder)
		{
			if (!SecurityContext.UserInfoID.HasValue) return string.Empty;
			
			Guid guid = SecurityContext.UserInfoID.Value;

			try
			{
				string id = guid.ToString().ToLowerInvariant();
				return SecurityContext.DecryptBase64String(builder, id, id);
			}
			catch(CryptographicException ex1)
			{
				// Falls back to the uppercase form of the user ID. If that also throws, the first
				// exception goes to HandleThreadAbort and an empty string is returned. Exceptions
				// other than CryptographicException from the first attempt are not caught here.
				string id = guid.ToString().ToUpperInvariant();
				try
				{
					return SecurityContext.DecryptBase64String(builder, id, id);
				}
				catch
				{
					ConnectionLogHelper.HandleThreadAbort(ex1);
					return string.Empty;
				}
			}
		}
	}
}

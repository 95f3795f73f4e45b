using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Offline cache kept in one encrypted XML file (the entries, the stored values and the synchronization record).
	/// The whole file is read and written on each change.
	/// </summary>
	public class FileOfflineCache : DataSourceCacheEntry
	{
		private readonly object fileLock = new object();

		public FileOfflineCache(DataSource2 dataSource)
			: base(dataSource)
		{
		}

		public override bool HasCachedData
		{
			get { return ReadContent().Entries.Count > 0; }
		}

		#region Storage

		public override void CreateDatabase()
		{
			base.CreateDatabase();
			if (!File.Exists(CacheFilePath))
			{
				WriteContent(new CacheFileContent());
			}
		}

		public override string GetValue2(string key)
		{
			CacheFileItem item = ReadContent().Values.FirstOrDefault(v => v.Key == key);
			return item == null ? null : item.Value;
		}

		public override void SetValue(string key, string value)
		{
			if (DataSource.IsCustomOffline)
			{
				return;
			}

			Update(content =>
			{
				content.Values.RemoveAll(v => v.Key == key);
				content.Values.Add(new CacheFileItem { Key = key, Value = value ?? string.Empty });
			});
		}

		public override string GetSchemaVersion()
		{
			return "1";
		}

		public override string GetSettings()
		{
			return ReadContent().Settings;
		}

		public override List<Connection> GetAllConnections()
		{
			List<CacheRecord> records = ReadContent().Entries.Select(e => new CacheRecord { Data = e.Value }).ToList();
			return CacheRecord.Convert(records);
		}

		public override IEnumerable<Connection> LoadConnections(IConnectionLoadSink protector)
		{
			CacheFileContent content = ReadContent();
			Version = content.Version;
			CacheID = content.CacheID;
			return CacheRecord.Convert(content.Entries.Select(e => new CacheRecord { Data = e.Value }).ToList());
		}

		public override string GetConnectionData(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			string key = connection.ID.ToString();
			CacheFileItem item = ReadContent().Entries.FirstOrDefault(e => e.Key == key);
			return item == null ? null : item.Value;
		}

		public override void SaveConnections(List<Connection> connections)
		{
			if (connections == null || connections.Count == 0)
			{
				return;
			}

			Update(content =>
			{
				foreach (Connection connection in connections)
				{
					string key = connection.ID.ToString();
					content.Entries.RemoveAll(e => e.Key == key);
					content.Entries.Add(new CacheFileItem
					{
						Key = key,
						Value = SerializeConnection(connection),
						Action = connection.HasOfflineAction() ? connection.OfflineAction.ToString() : null
					});
				}
			});
		}

		public override void InsertOfflineChange(Connection connection, OfflineAction? offlineAction, string offlineActionData)
		{
			if (connection == null)
			{
				return;
			}

			Update(content =>
			{
				string key = connection.ID.ToString();
				content.Entries.RemoveAll(e => e.Key == key);
				content.Entries.Add(new CacheFileItem
				{
					Key = key,
					Value = string.IsNullOrEmpty(offlineActionData) ? SerializeConnection(connection) : offlineActionData,
					Action = offlineAction.HasValue ? offlineAction.Value.ToString() : null
				});
			});
		}

		public override void DeleteConnection(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			string key = connection.ID.ToString();
			Update(content => content.Entries.RemoveAll(e => e.Key == key));
		}

		public override void SetVersion(byte[] version)
		{
			base.SetVersion(version);
			Update(content => content.Version = version);
		}

		public override void InsertSyncRecord(DateTime syncDate)
		{
			Update(content =>
			{
				content.Version = Version;
				content.CacheID = CacheID;
				content.SyncDate = syncDate;
				content.Settings = Serializer.Serialize(ConnectionHelper.Settings);
			});
		}

		public override DateTime? GetLastSyncTime()
		{
			return ReadContent().SyncDate;
		}

		public override void ResetCache()
		{
			Update(content =>
			{
				content.Entries.Clear();
				content.SyncDate = null;
				content.Version = null;
				content.CacheID = Guid.Empty;
			}, true);
		}

		public override void VerifyPassword(string connectionString, SecureString password)
		{
			ReadContent();
		}

		#endregion

		#region File

		private CacheFileContent ReadContent()
		{
			lock (fileLock)
			{
				try
				{
					CacheFileContent content = App.Connections.SecurityContext.LoadEncrypted<CacheFileContent>(CacheFilePath, false, null);
					return content ?? new CacheFileContent();
				}
				catch (Exception ex)
				{
					ConnectionLogHelper.LogError(ex, true);
					return new CacheFileContent();
				}
			}
		}

		private void WriteContent(CacheFileContent content)
		{
			lock (fileLock)
			{
				string folder = Path.GetDirectoryName(CacheFilePath);
				if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}

				App.Connections.SecurityContext.SaveEncryptedFile(CacheFilePath, content, DataSource.ID.ToString(), false);
			}
		}

		private void Update(Action<CacheFileContent> change, bool resetUnreadable = false)
		{
			lock (fileLock)
			{
				CacheFileContent content;
				try
				{
					content = File.Exists(CacheFilePath)
						? App.Connections.SecurityContext.LoadEncrypted<CacheFileContent>(CacheFilePath, false, null) ?? new CacheFileContent()
						: new CacheFileContent();
				}
				catch (Exception ex)
				{
					// Keep the file as it is when it cannot be read, unless it is reset.
					ConnectionLogHelper.LogError(ex, true);
					if (!resetUnreadable)
					{
						return;
					}

					content = new CacheFileContent();
				}

				change(content);
				WriteContent(content);
			}
		}

		#endregion

		#region File content

		/// <summary>
		/// What the cache file holds.
		/// </summary>
		[Serializable]
		[XmlRoot("OfflineCache")]
		public class CacheFileContent
		{
			public CacheFileContent()
			{
				Entries = new List<CacheFileItem>();
				Values = new List<CacheFileItem>();
			}

			public List<CacheFileItem> Entries { get; set; }

			public List<CacheFileItem> Values { get; set; }

			public byte[] Version { get; set; }

			public Guid CacheID { get; set; }

			public DateTime? SyncDate { get; set; }

			public string Settings { get; set; }
		}

		[Serializable]
		public class CacheFileItem
		{
			[XmlAttribute]
			public string Key { get; set; }

			[XmlAttribute]
			public string Action { get; set; }

			public string Value { get; set; }
		}

		#endregion
	}
}

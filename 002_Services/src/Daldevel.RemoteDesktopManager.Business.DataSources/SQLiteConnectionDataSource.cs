using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Xml.Serialization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// A data source kept in a local SQLite database file (one user, no server).
	/// The tables are created by the upgrade steps (Version, Connection, DataSourceSettings, documents, to-do items); entries are stored
	/// as their serialized XML, encrypted by the active security provider.
	/// </summary>
	[Serializable]
	public class SQLiteConnectionDataSource : DatabaseDataSource
	{
		private const string SettingsKey = "DataSource";

		private int databaseVersion = -1;
		private string database;

		#region Settings of the data source

		/// <summary>
		/// Path of the database file (may hold environment variables such as %USERPROFILE%).
		/// </summary>
		public string Database
		{
			get
			{
				return database;
			}
			set
			{
				database = value;
				databaseVersion = -1;
			}
		}

		/// <summary>
		/// Password of the database file, encrypted (empty when the file has none).
		/// </summary>
		public string SafePassword { get; set; }

		/// <summary>
		/// The database path with its variables expanded.
		/// </summary>
		[XmlIgnore]
		public string DatabasePathExpanded
		{
			get
			{
				if (string.IsNullOrEmpty(Database))
				{
					return string.Empty;
				}

				string path = Environment.ExpandEnvironmentVariables(Database);
				if (path.StartsWith("~/", StringComparison.Ordinal))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), path.Substring(2));
				}

				return path;
			}
		}

		[XmlIgnore]
		public bool RequiresPassword
		{
			get { return !string.IsNullOrEmpty(SafePassword); }
		}

		#endregion

		#region Description of the data source type

		public override DataSourceType DataSourceType
		{
			get { return DataSourceType.SQLite; }
		}

		public override DataSourceCategory DataSourceCategory
		{
			get { return DataSourceCategory.File; }
		}

		public override DataSourceCategoryDetail DataSourceCategoryDetail
		{
			get { return DataSourceCategoryDetail.Sql; }
		}

		public override string TypeName
		{
			get { return "SQLite"; }
		}

		public override bool IsSingleFileStore
		{
			get { return true; }
		}

		/// <summary>
		/// A local file needs no offline copy.
		/// </summary>
		public override bool SupportOfflineMode
		{
			get { return false; }
		}

		public override string ScriptCommentPrefix
		{
			get { return "--"; }
		}

		#endregion

		#region Database

		public override string ConnectionString
		{
			get
			{
				SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
				builder.DataSource = DatabasePathExpanded;
				builder.BinaryGUID = false;
				builder.FailIfMissing = true;
				if (RequiresPassword)
				{
					builder.Password = App.Connections.SecurityContext.DecryptString(SafePassword, ID.ToString());
				}

				return builder.ConnectionString;
			}
		}

		/// <summary>
		/// Schema version of the database file, read from its Version table (0 for a new file).
		/// </summary>
		[XmlIgnore]
		public override int DatabaseVersion
		{
			get
			{
				if (databaseVersion < 0)
				{
					databaseVersion = ReadDatabaseVersion();
				}

				return databaseVersion;
			}
			set
			{
				databaseVersion = value;
			}
		}

		public override IDbConnection OpenConnection(string connectionString)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				return null;
			}

			return new SQLiteConnection(connectionString);
		}

		protected override IDbDataParameter CreateParameter()
		{
			return new SQLiteParameter();
		}

		protected override IDbDataAdapter CreateDataAdapter(IDbCommand cmd)
		{
			return new SQLiteDataAdapter((SQLiteCommand)cmd);
		}

		protected override void RegisterUpgradeSteps()
		{
			AddUpgradeStep("CREATE TABLE IF NOT EXISTS Version (VersionNumber INTEGER NOT NULL)");
			AddUpgradeStep("CREATE TABLE IF NOT EXISTS Connection (" +
				"ID TEXT NOT NULL PRIMARY KEY, " +
				"data TEXT, " +
				"SecurityGroup TEXT, " +
				"name TEXT, " +
				"connectionType INTEGER, " +
				"connectionSubType TEXT, " +
				"groupName TEXT, " +
				"status INTEGER NOT NULL DEFAULT 0, " +
				"CreationDate DATETIME, " +
				"LastModified DATETIME, " +
				"created_by TEXT, " +
				"modified_by TEXT)");
			AddUpgradeStep("CREATE TABLE IF NOT EXISTS DataSourceSettings (ConnectionType TEXT NOT NULL PRIMARY KEY, Settings TEXT)");
			AddUpgradeStep("CREATE TABLE IF NOT EXISTS Attach (" +
				"ID TEXT NOT NULL COLLATE NOCASE PRIMARY KEY, " +
				"ConnectionID TEXT COLLATE NOCASE, " +
				"Data TEXT, " +
				"LastModified DATETIME, " +
				"ModifiedBy TEXT, " +
				"Content BLOB, " +
				"Size INTEGER, " +
				"Flags INTEGER, " +
				"GroupName TEXT, " +
				"SecurityGroup TEXT COLLATE NOCASE, " +
				"IsPrivate INTEGER, " +
				"HistoryID TEXT, " +
				"PrivateSubType TEXT)");
			AddUpgradeStep("CREATE VIEW IF NOT EXISTS Attachments AS SELECT ID, ConnectionID, Data AS FileName, Content FROM Attach");
			AddUpgradeStep("CREATE TABLE IF NOT EXISTS Todo (" +
				"ID TEXT NOT NULL COLLATE NOCASE PRIMARY KEY, " +
				"ConnectionID TEXT COLLATE NOCASE, " +
				"Name TEXT, " +
				"Description TEXT, " +
				"Data TEXT, " +
				"DueDate DATETIME, " +
				"Priority INTEGER NOT NULL DEFAULT 0, " +
				"CreationTime DATETIME, " +
				"UpdateTime DATETIME, " +
				"OwnerID TEXT, " +
				"PrimaryTodoUsersID TEXT, " +
				"CreatedBy TEXT, " +
				"ModifiedBy TEXT, " +
				"Active INTEGER NOT NULL DEFAULT 1)");
			AddUpgradeStep("CREATE TABLE IF NOT EXISTS TodoUser (" +
				"ID TEXT NOT NULL COLLATE NOCASE PRIMARY KEY, " +
				"TodoID TEXT COLLATE NOCASE, " +
				"ConnID TEXT COLLATE NOCASE, " +
				"UserInfoID TEXT COLLATE NOCASE, " +
				"Comment TEXT, " +
				"Status INTEGER NOT NULL DEFAULT 0, " +
				"CreationTime DATETIME, " +
				"UpdateTime DATETIME)");
			AddUpgradeStep("CREATE VIEW IF NOT EXISTS TodoList AS SELECT t.*, u.ID AS TodoUsersID, u.TodoID AS TodoUsersTodoID, " +
				"u.ConnID AS TodoUsersConnectionID, u.UserInfoID AS TodoUsersUserInfoID, u.Comment AS TodoUsersComment, u.Status AS TodoUsersStatus, " +
				"u.CreationTime AS TodoUsersCreationTime, u.UpdateTime AS TodoUsersUpdateTime FROM Todo t LEFT JOIN TodoUser u ON u.TodoID = t.ID");
		}

		/// <summary>
		/// The documents of the entries (table Attach, read by SQLiteAttachmentDataSource through the view Attachments).
		/// </summary>
		protected override AttachmentDataSourceBase CreateSchemaBuilder()
		{
			return new SQLiteAttachmentDataSource();
		}

		/// <summary>
		/// The to-do items of the entries (tables Todo and TodoUser, read through the view TodoList).
		/// </summary>
		protected override RepositoryBase CreateTypeMapper()
		{
			return new WebPage();
		}

		protected override CommandBuilder CreateCommandBuilder()
		{
			return new SqliteInfoReport();
		}

		/// <summary>
		/// Creates the database file and its tables; true when the data source can be used.
		/// </summary>
		public bool CreateDataSource()
		{
			string path = DatabasePathExpanded;
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			try
			{
				string folder = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}

				if (!File.Exists(path))
				{
					SQLiteConnection.CreateFile(path);
				}

				databaseVersion = -1;
				return Upgrade(true, null);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return false;
			}
		}

		private int ReadDatabaseVersion()
		{
			if (!File.Exists(DatabasePathExpanded))
			{
				return 0;
			}

			try
			{
				using (IDbConnection connection = OpenConnection())
				{
					connection.Open();
					using (IDbCommand command = connection.CreateCommand())
					{
						command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'Version'";
						if (command.ExecuteScalar() == null)
						{
							return 0;
						}

						command.CommandText = "SELECT MAX(VersionNumber) FROM Version";
						object value = command.ExecuteScalar();
						return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
					}
				}
			}
			catch (SQLiteException ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return -1;
			}
		}

		#endregion

		#region Availability

		public override bool PingServer()
		{
			return File.Exists(DatabasePathExpanded);
		}

		public override string GetFileName()
		{
			return DatabasePathExpanded;
		}

		protected override string GetCurrentKey()
		{
			return SettingsKey;
		}

		#endregion

		#region Data source settings

		public override DataSourceSettings GetDataSourceSettings()
		{
			DataTable table = ExecuteDataTable("SELECT ConnectionType, Settings FROM DataSourceSettings WHERE ConnectionType = ?", new[] { CreateParameter("p1", SettingsKey) });
			return ReadDataSourceSettings(table);
		}

		public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
		{
			if (dataSourceSettings == null)
			{
				return;
			}

			string xml = Serializer.Serialize(dataSourceSettings);
			int saved = ExecuteNonQuery("INSERT OR REPLACE INTO DataSourceSettings (ConnectionType, Settings) VALUES (?, ?)", new[] { CreateParameter("p1", SettingsKey), CreateParameter("p2", xml) });
		}

		#endregion

		public override void CopySettingsTo(DataSource2 serv)
		{
			base.CopySettingsTo(serv);

			SQLiteConnectionDataSource target = serv as SQLiteConnectionDataSource;
			if (target == null)
			{
				return;
			}

			target.Database = Database;
			target.SafePassword = SafePassword;
		}
	}
}

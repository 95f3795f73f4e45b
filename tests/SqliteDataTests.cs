using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The SQLite side of the local data sources: schema and its upgrade, entries, documents and to-do items,
	/// the application's log database, the offline cache, backups and the personal data source.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class SqliteDataTests
	{
		/// <summary>
		/// A SQLite data source that may go offline (the local SQLite data source itself never does), to run the offline cache on a real database.
		/// </summary>
		public class OfflineSqliteDataSource : SQLiteConnectionDataSource
		{
			public override bool SupportOfflineMode
			{
				get { return true; }
			}
		}

		private static Connection Entry(string name)
		{
			Connection connection = new Connection();
			connection.ID = Guid.NewGuid();
			connection.Name = name;
			connection.ConnectionType = ConnectionType.SSHShell;
			connection.Host = "127.0.0.1";
			return connection;
		}

		private static T Sqlite<T>(string name) where T : SQLiteConnectionDataSource, new()
		{
			T dataSource = new T();
			dataSource.ID = Guid.NewGuid();
			dataSource.Name = name;
			dataSource.Database = Path.Combine(InProcess.Home, "sqlite-" + dataSource.ID.ToString("N") + ".db");
			return dataSource;
		}

		private static OfflineSqliteDataSource OfflineCapable(string name)
		{
			OfflineSqliteDataSource dataSource = Sqlite<OfflineSqliteDataSource>(name);
			dataSource.OfflineMode = OfflineMode.Enabled;
			dataSource.CreateDataSource();
			return dataSource;
		}

		private static void Restore(DataSource2 previous, SQLiteConnectionDataSource dataSource)
		{
			dataSource.IsOffline = false;
			if (previous != null)
			{
				ConnectionHelper.CurrentDataSource = previous;
				ConnectionHelper.RefreshDataSource();
			}
		}

		private static string[] Names(IEnumerable<Connection> connections)
		{
			return connections.Select(c => c.Name).OrderBy(n => n).ToArray();
		}

		[Fact]
		public void OldSchemaIsUpgradedStepByStepAndKeepsItsEntries()
		{
			SQLiteConnectionDataSource dataSource = Sqlite<SQLiteConnectionDataSource>("upgrade");
			SQLiteConnection.CreateFile(dataSource.Database);
			using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + dataSource.Database))
			{
				connection.Open();
				new SQLiteCommand("CREATE TABLE Version (VersionNumber INTEGER NOT NULL); INSERT INTO Version VALUES (3); "
					+ "CREATE TABLE Connection (ID TEXT NOT NULL PRIMARY KEY, data TEXT, SecurityGroup TEXT, name TEXT, connectionType INTEGER, connectionSubType TEXT, "
					+ "groupName TEXT, status INTEGER NOT NULL DEFAULT 0, CreationDate DATETIME, LastModified DATETIME, created_by TEXT, modified_by TEXT); "
					+ "CREATE TABLE DataSourceSettings (ConnectionType TEXT NOT NULL PRIMARY KEY, Settings TEXT)", connection).ExecuteNonQuery();
			}

			dataSource.SaveConnection(Entry("kept"));
			Assert.Equal(3, dataSource.DatabaseVersion);
			Assert.True(dataSource.IsUpgradeRequired);

			Assert.True(dataSource.Upgrade(true));

			dataSource.DatabaseVersion = -1;
			Assert.Equal(dataSource.UpgradeStepCount, dataSource.DatabaseVersion);
			Assert.Equal(new[] { "kept" }, Names(dataSource.GetConnections()));
			Assert.Empty(dataSource.Todo.GetTodos(new TodoFilter()));
		}

		[Fact]
		public void EntriesAndSettingsAreAddedSavedAndDeleted()
		{
			SQLiteConnectionDataSource dataSource = Sqlite<SQLiteConnectionDataSource>("entries");
			Assert.True(dataSource.CreateDataSource());
			Connection web = Entry("web");
			Connection db = Entry("db");

			Assert.False(dataSource.SaveConnection(web));
			Assert.True(dataSource.SaveConnections(new[] { db, Entry("ssh") }));
			web.Name = "web renamed";
			Assert.True(dataSource.SaveConnection(web));
			Assert.True(dataSource.DeleteConnection(db));
			Assert.Equal(new[] { "ssh", "web renamed" }, Names(dataSource.GetConnections()));

			DataSourceSettings settings = dataSource.GetDataSourceSettings();
			settings.DBID = "SQLITE-DB";
			dataSource.SaveDataSourceSettings(settings);
			Assert.Equal("SQLITE-DB", dataSource.GetDataSourceSettings().DBID);
		}

		[Fact]
		public void DocumentsAndToDosOfAnEntryAreKeptBehindTheLicenceAndGoWithIt()
		{
			SQLiteConnectionDataSource dataSource = Sqlite<SQLiteConnectionDataSource>("documents");
			dataSource.CreateDataSource();
			Connection entry = Entry("server");
			dataSource.SaveConnection(entry);
			string file = Path.Combine(InProcess.Home, "document.txt");
			File.WriteAllText(file, "first");

			AttachmentItem document = new AttachmentItem();
			document.ID = Guid.NewGuid();
			document.ConnectionID = entry.ID;
			dataSource.Attachment.Insert(document, file);
			Assert.Empty(dataSource.Attachment.GetAttachments(entry));

			AttachmentRepository store = Assert.IsType<SQLiteAttachmentDataSource>(dataSource.Attachment);
			store.Save(document, file);
			File.WriteAllText(file, "second");
			store.ReplaceContent(document, file);
			AttachmentItem stored = Assert.Single(store.GetByConnection(entry));
			Assert.Equal("document.txt", stored.Filename);
			Assert.Equal("second", Encoding.UTF8.GetString(store.GetContent(stored)));
			Assert.Equal(stored.ID, store.GetByName(entry.ID.ToString(), "document.txt").ID);
			Assert.Null(store.GetByName(entry.ID.ToString(), "Document.txt"));

			TodoRecord todo = new TodoRecord { ConnectionID = entry.ID, Name = "patch" };
			dataSource.Todo.SaveTodo(todo);
			dataSource.Todo.SaveTodoUsers(new TodoAssignment { TodoID = todo.ID, ConnectionID = entry.ID, Status = 2 });
			TodoEntry found = Assert.Single(dataSource.Todo.GetTodos(new TodoFilter { ConnectionID = entry.ID, Status = new[] { 1, 2 } }));
			Assert.Equal("patch", found.Todo.Name);
			Assert.Equal(2, Assert.Single(found.Assignments).Status);

			Assert.True(dataSource.DeleteConnection(entry));
			Assert.Empty(store.GetByConnection(entry));
			Assert.Empty(dataSource.Todo.GetTodos(new TodoFilter { ConnectionID = entry.ID }));
		}

		[Fact]
		public void FileThatCannotBeReadWithoutItsKeyGivesTheError()
		{
			SQLiteConnectionDataSource dataSource = Sqlite<SQLiteConnectionDataSource>("encrypted");
			byte[] content = new byte[4096];
			new Random(1).NextBytes(content);
			File.WriteAllBytes(dataSource.Database, content);

			SQLiteException error = Assert.Throws<SQLiteException>(() => dataSource.GetConnections());
			Assert.Equal(SQLiteErrorCode.NotADb, error.ResultCode);
		}

		[Fact]
		public void LocalLogIsWrittenQueriedDeletedAndOptimised()
		{
			LocalLogDatabase.DeleteLogs(new LogFilter { StartDate = DateTime.Today.AddDays(2) }, DateRangeSelectionType.LessThan);
			LocalLogDatabase.WriteLog(LocalLogType.Information, "started");
			LocalLogDatabase.WriteLog(LocalLogType.Error, "failed once");

			LogFilter errors = new LogFilter { Message = "once", StartDate = DateTime.Today, EndDate = DateTime.Today };
			errors.Type.Add((int)LocalLogType.Error);
			Assert.Equal(1, LocalLogDatabase.QueryLogs(errors).Rows.Count);
			Assert.Contains(LocalLogDatabase.GetLogLines(), line => line.EndsWith("Error: failed once"));

			string first = LocalLogDatabase.QueryLogs(new LogFilter()).Rows[0]["ID"].ToString();
			LocalLogDatabase.DeleteLogsByIds(new List<string> { first });
			LocalLogDatabase.Optimize();
			Assert.Equal(1, LocalLogDatabase.QueryLogs(new LogFilter()).Rows.Count);
		}

		[Fact]
		public void OfflineCacheKeepsTheEntriesSettingsAndVersion()
		{
			OfflineSqliteDataSource dataSource = Sqlite<OfflineSqliteDataSource>("cached");
			dataSource.OfflineMode = OfflineMode.Enabled;
			Connection kept = Entry("kept");
			Connection removed = Entry("removed");
			SqliteOfflineCache cache = Assert.IsType<SqliteOfflineCache>(OfflineManager.GetOrCreateCache(dataSource));
			cache.Initialize(true);

			cache.SaveConnections(new List<Connection> { kept, removed });
			cache.InsertSyncRecord(DateTime.UtcNow);
			cache.SetVersion(new byte[] { 1, 2, 3 });
			cache.DeleteConnection(removed);

			SqliteOfflineCache reopened = new SqliteOfflineCache(dataSource);
			Assert.Equal(new[] { "kept" }, Names(reopened.LoadConnections()));
			Assert.Equal(new byte[] { 1, 2, 3 }, reopened.Version);
			Assert.Contains("DataSourceSettings", reopened.GetSettings());
		}

		[Fact]
		public void EditsMadeOfflineAreAppliedWhenTheDataSourceComesBackOnline()
		{
			DataSource2 previous = ConnectionHelper.CurrentDataSource;
			OfflineSqliteDataSource dataSource = OfflineCapable("offline");
			Connection edited = Entry("edited");
			dataSource.SaveConnection(edited);
			try
			{
				ConnectionHelper.CurrentDataSource = dataSource;
				ConnectionHelper.RefreshDataSource();
				OfflineManager.RequestOnlineTransition(dataSource, false);
				Assert.False(OfflineManager.IsOnlineRequested);

				dataSource.IsOffline = true;
				edited.Name = "edited offline";
				ConnectionHelper.SaveConnection(dataSource, edited, ConnectionDataSourceDestination.Default, true);
				Assert.DoesNotContain("edited offline", Names(dataSource.GetConnections()));

				OfflineManager.GoOnline();

				Assert.False(OfflineManager.IsOnlineRequested);
				Assert.Contains("edited offline", Names(dataSource.GetConnections()));
			}
			finally
			{
				Restore(previous, dataSource);
			}
		}

		[Fact]
		public void DeletePathRemovesTheEntryOnlineAndWhenAnOfflineDeleteIsSynced()
		{
			DataSource2 previous = ConnectionHelper.CurrentDataSource;
			OfflineSqliteDataSource dataSource = OfflineCapable("deleted");
			Connection alpha = Entry("alpha");
			Connection beta = Entry("beta");
			dataSource.SaveConnections(new[] { alpha, beta, Entry("gamma") });
			try
			{
				ConnectionHelper.CurrentDataSource = dataSource;
				ConnectionHelper.RefreshDataSource();

				Assert.True(ConnectionHelper.SaveConnection(dataSource, ConnectionHelper.FindConnectionById(alpha.ID, null), ConnectionDataSourceDestination.None));
				ConnectionHelper.RefreshDataSource();
				Assert.DoesNotContain("alpha", Names(dataSource.GetConnections()));
				Assert.Contains("beta", Names(dataSource.GetConnections()));

				dataSource.IsOffline = true;
				ConnectionHelper.SaveConnection(dataSource, ConnectionHelper.FindConnectionById(beta.ID, null), ConnectionDataSourceDestination.None);
				OfflineManager.GoOnline();
				ConnectionHelper.RefreshDataSource();

				Assert.DoesNotContain("beta", Names(dataSource.GetConnections()));
				Assert.Contains("gamma", Names(dataSource.GetConnections()));
			}
			finally
			{
				Restore(previous, dataSource);
			}
		}

		[Fact]
		public void BackupOfTheCurrentDataSourceIsImportedIntoANewSqliteFile()
		{
			DataSource2 previous = ConnectionHelper.CurrentDataSource;
			SQLiteConnectionDataSource dataSource = Sqlite<SQLiteConnectionDataSource>("backed-up");
			dataSource.CreateDataSource();
			dataSource.BackupConnectionType = BackupConnectionType.FileExport;
			dataSource.SaveConnection(Entry("saved in the backup"));
			List<DataSource2> configured = AppConfig.ActionQueueSettings.DataSourceList.ToList();
			Directory.CreateDirectory(Path.GetDirectoryName(AppPaths.SettingsFilePath));
			AppConfig.ActionQueueSettings.DataSourceList.Add(dataSource);
			try
			{
				ConnectionHelper.CurrentDataSource = dataSource;
				ConnectionEvents.BackupDataSourcesManual(dataSource, dataSource.GetConnections(), 1);
				string backup = ConnectionEvents.CurrentBackupFilePath;
				Assert.True(File.Exists(backup));

				Assert.True(ConnectionEvents.ImportBackupOnVirtual(null, backup, "Restored " + dataSource.ID.ToString("N")));

				SQLiteConnectionDataSource restored = Assert.IsType<SQLiteConnectionDataSource>(ConnectionHelper.CurrentDataSource);
				Assert.NotEqual(dataSource.Database, restored.Database);
				Assert.Equal(new[] { "saved in the backup" }, Names(restored.GetConnections()));
			}
			finally
			{
				AppConfig.ActionQueueSettings.DataSourceList = configured;
				AppConfig.SaveSettings(true);
				if (previous != null)
				{
					ConnectionHelper.CurrentDataSource = previous;
					ConnectionHelper.RefreshDataSource();
				}
			}
		}

		[Fact]
		public void PersonalDataSourceWritesItsBlobAndTellsWhenItIsStale()
		{
			SecurityInfo previous = ConnectionHelper.CurrentDataSource == null ? null : SecurityContext.CreateSecurityInfo();
			SecurityInfo user = previous == null ? new SecurityInfo() : SecurityContext.CreateSecurityInfo();
			user.UserInfoID = Guid.NewGuid();
			SecurityContext.ApplySecurityInfo(user);
			try
			{
				CachedXmlConnectionDataSource reader = (CachedXmlConnectionDataSource)new DataSourceProxy().CreatePersonalDataSource();
				reader.SaveConnection(Entry("mine"));
				Assert.Equal(new[] { "mine" }, Names(reader.ReadConnections()));
				Assert.False(reader.IsCacheStale());

				System.Threading.Thread.Sleep(1100);
				CachedXmlConnectionDataSource writer = (CachedXmlConnectionDataSource)new DataSourceProxy().CreatePersonalDataSource();
				writer.SaveConnection(Entry("from another view"));

				Assert.True(reader.IsCacheStale());
				Assert.Equal(new[] { "from another view", "mine" }, Names(reader.ReadConnections()));
			}
			finally
			{
				if (previous != null)
				{
					SecurityContext.ApplySecurityInfo(previous);
				}
			}
		}
	}
}

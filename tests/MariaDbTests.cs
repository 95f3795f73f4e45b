using System;
using System.IO;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using MySql.Data.MySqlClient;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The MySQL/MariaDB data sources on the MariaDB server that .ci/run starts on 127.0.0.1 (account rdm_test).
	/// They sit behind the licence check that refuses advanced data sources, so they are driven directly.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class MariaDbTests
	{
		private const string ServerConnectionString = "Server=127.0.0.1;Database=rdm_test;Uid=rdm_test;Pwd=rdm_test";

		internal static MariaDBConnectionDataSource DataSource(string password = "rdm_test")
		{
			string unused = InProcess.Home;
			MariaDBConnectionDataSource dataSource = new MariaDBConnectionDataSource();
			dataSource.ID = Guid.NewGuid();
			dataSource.Name = "MariaDB";
			dataSource.Host = "127.0.0.1";
			dataSource.Database = "rdm_test";
			dataSource.User = "rdm_test";
			dataSource.Password = password;
			return dataSource;
		}

		internal static object Query(string sql)
		{
			using (MySqlConnection connection = new MySqlConnection(ServerConnectionString))
			{
				connection.Open();
				MySqlCommand command = connection.CreateCommand();
				command.CommandText = sql;
				return command.ExecuteScalar();
			}
		}

		internal static MariaDBConnectionDataSource EmptyDatabase()
		{
			Query("DROP VIEW IF EXISTS TodoList, UserView, UserInfo; DROP TABLE IF EXISTS Version, Connection, History, Attach, Todo, TodoUser, RepositoryInfo, ConnectionSettings, UserAccount, UserSecurity, UserProfile, Repository, UserRepository");
			return DataSource();
		}

		private static MariaDBConnectionDataSource UpgradedDatabase()
		{
			MariaDBConnectionDataSource dataSource = EmptyDatabase();
			Assert.True(dataSource.Upgrade(true, null));
			return DataSource();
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

		[Fact]
		public void SchemaIsCreatedOnAnEmptyDatabaseAndUpgradedToTheLastStep()
		{
			MariaDBConnectionDataSource dataSource = EmptyDatabase();
			Assert.Equal(0, dataSource.DatabaseVersion);
			Assert.True(dataSource.IsUpgradeRequired);

			Assert.True(dataSource.Upgrade(true, null));

			MariaDBConnectionDataSource reopened = DataSource();
			Assert.Equal(reopened.UpgradeStepCount, reopened.DatabaseVersion);
			Assert.False(reopened.IsUpgradeRequired);
			Assert.Equal(1L, Convert.ToInt64(Query("SELECT COUNT(*) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = 'rdm_test' AND TABLE_NAME = 'ConnectionSettings' AND COLUMN_NAME = 'Settings'")));
		}

		[Fact]
		public void EntriesAreAddedSavedLoadedAndDeletedWithAHistoryRow()
		{
			MariaDBConnectionDataSource dataSource = UpgradedDatabase();
			Connection entry = Entry("web");

			Assert.False(dataSource.SaveConnection(entry));
			entry.Name = "web renamed";
			Assert.True(dataSource.SaveConnection(entry));
			Connection[] loaded = DataSource().GetConnections();
			Assert.Single(loaded);
			Assert.Equal("web renamed", loaded[0].Name);

			Assert.True(dataSource.DeleteConnection(entry));
			Assert.Empty(DataSource().GetConnections());
			Assert.Equal(1L, Convert.ToInt64(Query("SELECT COUNT(*) FROM History")));
		}

		[Fact]
		public void SettingsAreKeptWhenEntriesAreSaved()
		{
			MariaDBConnectionDataSource dataSource = UpgradedDatabase();
			DataSourceSettings settings = dataSource.GetDataSourceSettings();
			settings.DBID = "DB-1";
			dataSource.SaveDataSourceSettings(settings);

			dataSource.SaveConnection(Entry("web"));

			Assert.Equal("DB-1", DataSource().GetDataSourceSettings().DBID);
		}

		[Fact]
		public void AttachmentIsStoredReadFoundByNameAndDeletedWithItsEntry()
		{
			MariaDBConnectionDataSource dataSource = UpgradedDatabase();
			Connection entry = Entry("web");
			dataSource.SaveConnection(entry);
			string file = Path.Combine(InProcess.Home, "maria-attachment.txt");
			File.WriteAllText(file, "attached text");
			AttachmentItem item = new AttachmentItem();
			item.ConnectionID = entry.ID;
			item.PrivateSubType = "note";

			dataSource.Attachment.Insert(item, file);

			ItemList<AttachmentItem> attachments = dataSource.Attachment.GetAttachments(entry);
			Assert.Single(attachments);
			Assert.Equal("attached text", System.Text.Encoding.UTF8.GetString(dataSource.Attachment.GetContent(attachments[0])));
			Assert.Equal("maria-attachment.txt", dataSource.Attachment.GetByName(entry.ID.ToString(), "note").Filename);
			Assert.True(dataSource.DeleteConnection(entry));
			Assert.Equal(0L, Convert.ToInt64(Query("SELECT COUNT(*) FROM Attach")));
		}

		[Fact]
		public void TodoAssignmentReadsBackWithAllItsFields()
		{
			MariaDBConnectionDataSource dataSource = UpgradedDatabase();
			Connection entry = Entry("web");
			dataSource.SaveConnection(entry);
			TodoRecord todo = new TodoRecord { ConnectionID = entry.ID, Name = "patch" };
			dataSource.Todo.SaveTodo(todo);
			TodoAssignment assignment = new TodoAssignment { TodoID = todo.ID, ConnectionID = entry.ID, UserInfoID = Guid.NewGuid(), Comment = "tonight", Status = 2 };
			dataSource.Todo.SaveTodoUsers(assignment);

			TodoAssignment read = Assert.Single(Assert.Single(dataSource.Todo.GetTodos(new TodoFilter { ConnectionID = entry.ID })).Assignments);

			Assert.Equal(assignment.ID, read.ID);
			Assert.Equal(todo.ID, read.TodoID);
			Assert.Equal(entry.ID, read.ConnectionID);
			Assert.Equal(assignment.UserInfoID, read.UserInfoID);
			Assert.Equal("tonight", read.Comment);
			Assert.Equal(2, read.Status);
		}

		[Fact]
		public void WrongPasswordGivesTheServersErrorAndNoVersionUntilTheRightOneIsTyped()
		{
			UpgradedDatabase();
			MariaDBConnectionDataSource dataSource = DataSource("wrong");

			Assert.Contains("Access denied", MySQLConnectionDataSource.GetConnectionError(dataSource.ConnectionString));
			Assert.Equal(-1, dataSource.DatabaseVersion);
			Assert.False(dataSource.IsUpgradeRequired);

			TextReader input = Console.In;
			Console.SetIn(new StringReader("rdm_test\n"));
			try
			{
				InProcess.CaptureOutput(() => Assert.True(dataSource.AskPassword()));
			}
			finally
			{
				Console.SetIn(input);
			}

			Assert.Equal(dataSource.UpgradeStepCount, dataSource.DatabaseVersion);
		}

		[Fact]
		public void SchemaExporterCreatesTheCurrentSchemaWhereMissingAndExportsIt()
		{
			EmptyDatabase();
			Assert.False(SchemaExporter.IsSchemaInstalled("rdm_test", ServerConnectionString));

			SchemaExporter.EnsureSchemaCreated("rdm_test", ServerConnectionString);

			Assert.True(SchemaExporter.IsSchemaInstalled("rdm_test", ServerConnectionString));
			Assert.Equal(string.Empty, SchemaExporter.TestConnection(ServerConnectionString));
			MariaDBConnectionDataSource dataSource = DataSource();
			Assert.False(dataSource.IsUpgradeRequired);
			string schema = dataSource.GetSchemaDump();
			Assert.Contains("<Name>ConnectionSettings</Name>", schema);
			Assert.Contains("<Name>PRIMARY</Name>", schema);
		}

		[Fact]
		public void InfoReportNamesTheHostAndDatabase()
		{
			string report = new MySqlSourceOptions { Parent = DataSource() }.Build(OfflineMode.None);

			Assert.Contains("127.0.0.1", report);
			Assert.Contains("rdm_test", report);
		}

		[Fact]
		public void ExportedDataSourceListReadsBackEachKind()
		{
			DataSourceExporter exporter = new DataSourceExporter();
			exporter.DataSourceList.Add(new XmlConnectionDataSource { ID = Guid.NewGuid(), FileName = "/tmp/entries.xml" });
			exporter.DataSourceList.Add(new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Database = "/tmp/entries.db" });
			exporter.DataSourceList.Add(DataSource());
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DataSourceExporter));
			StringWriter writer = new StringWriter();

			serializer.Serialize(writer, exporter);
			DataSource2[] read = ((DataSourceExporter)serializer.Deserialize(new StringReader(writer.ToString()))).DataSources;

			Assert.Equal(exporter.DataSources[2].ID, Assert.IsType<MariaDBConnectionDataSource>(read[2]).ID);
			Assert.IsType<SQLiteConnectionDataSource>(read[1]);
			Assert.Equal(typeof(MariaDBConnectionDataSource), DataSourceRegistry.FindDataSourceType("MariaDBConnectionDataSource"));
		}

		[Fact]
		public void DataSourceSwitchToMariaDbStopsAtTheLicenceCheck()
		{
			using (ProgramRunner program = new ProgramRunner().Run())
			{
				string settings = Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg");
				File.WriteAllText(settings, File.ReadAllText(settings).Replace("</DataSourceList>",
					"<DataSource2 xsi:type=\"MariaDBConnectionDataSource\"><ID>bbbbbbbb-0000-0000-0000-000000000002</ID><Name>MariaDB</Name>"
					+ "<Host>127.0.0.1</Host><Database>rdm_test</Database><User>rdm_test</User></DataSource2></DataSourceList>"));

				program.Run("/DataSource:bbbbbbbb-0000-0000-0000-000000000002");

				Assert.Contains("This command can only be used with the Enterprise edition.", program.Error + program.Output);
				Assert.Contains("Loading the sessions from the data source Local Data Source", program.Output);
			}
		}
	}
}

using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The local data sources: the XML-file data source, the catalogue of configured data sources, connection strings.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class DataTests
	{
		private static Connection Entry(Guid id, string name)
		{
			Connection connection = new Connection();
			connection.ID = id;
			connection.Name = name;
			connection.ConnectionType = ConnectionType.SSHShell;
			connection.Host = "127.0.0.1";
			return connection;
		}

		private static XmlConnectionDataSource XmlDataSource(string folder)
		{
			Directory.CreateDirectory(folder);
			XmlConnectionDataSource dataSource = new XmlConnectionDataSource();
			dataSource.ID = Guid.NewGuid();
			dataSource.Name = "Xml file";
			dataSource.FileName = Path.Combine(folder, "entries.xml");
			return dataSource;
		}

		[Fact]
		public void XmlDataSourceAddsSavesAndDeletesEntriesInItsFile()
		{
			XmlConnectionDataSource dataSource = XmlDataSource(Path.Combine(InProcess.Home, "xml-crud"));
			Guid first = Guid.NewGuid();
			Guid second = Guid.NewGuid();

			Assert.Empty(dataSource.GetConnections());
			Assert.False(dataSource.SaveConnection(Entry(first, "web")));
			Assert.False(dataSource.SaveConnection(Entry(second, "db")));
			Assert.True(dataSource.SaveConnection(Entry(first, "web renamed")));
			Assert.Contains("<Name>web renamed</Name>", File.ReadAllText(dataSource.FullFileName));

			Assert.True(dataSource.DeleteConnection(Entry(second, "db")));

			Connection[] connections = dataSource.GetConnections();
			Assert.Single(connections);
			Assert.Equal("web renamed", connections[0].Name);
		}

		[Fact]
		public void XmlCopyOperationMovesTheFileBesideTheSettings()
		{
			XmlConnectionDataSource dataSource = XmlDataSource(Path.Combine(InProcess.Home, "xml-copy"));
			dataSource.SaveConnection(Entry(Guid.NewGuid(), "copied"));

			string destination = Path.Combine(Path.GetDirectoryName(AppPaths.SettingsFilePath), "entries.xml");
			Directory.CreateDirectory(Path.GetDirectoryName(destination));

			dataSource.CreateCopyOperation().ExecuteCopy();

			Assert.Equal(destination, dataSource.FileName);
			Assert.Contains("<Name>copied</Name>", File.ReadAllText(destination));
			dataSource.SaveConnection(Entry(Guid.NewGuid(), "after the copy"));
			Assert.Contains("<Name>after the copy</Name>", File.ReadAllText(destination));
		}

		[Fact]
		public void ConfiguredDataSourcesAreFoundByIdAfterTheSettingsAreReadAgain()
		{
			XmlConnectionDataSource xml = XmlDataSource(Path.Combine(InProcess.Home, "xml-catalogue"));
			AppConfig.ActionQueueSettings.DataSourceList.Add(xml);
			DataSourceProxy proxy = new DataSourceProxy();
			proxy.SaveSources();

			proxy.ReloadSources();

			XmlConnectionDataSource found = Assert.IsType<XmlConnectionDataSource>(proxy.GetDataSourceById(xml.ID));
			Assert.Equal(xml.FileName, found.FileName);
			Assert.IsType<SQLiteConnectionDataSource>(proxy.GetDataSourceByName("Local Data Source"));
			Assert.Equal(AppConfig.ActionQueueSettings.PersonalDataSourceID, proxy.CreatePersonalDataSource().ID);
		}

		[Fact]
		public void DataSourceSwitchLoadsAnXmlDataSourceBeforeTheLicenceCheck()
		{
			using (ProgramRunner program = new ProgramRunner().Run())
			{
				string file = Path.Combine(program.Home, "entries.xml");
				File.WriteAllText(file, "<?xml version=\"1.0\"?><ArrayOfConnection><Connection><ID>22222222-2222-2222-2222-222222222222</ID>"
					+ "<Name>db</Name><ConnectionType>SSHShell</ConnectionType><Host>localhost</Host></Connection></ArrayOfConnection>");
				string settings = Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg");
				File.WriteAllText(settings, File.ReadAllText(settings).Replace("</DataSourceList>",
					"<DataSource2 xsi:type=\"XmlConnectionDataSource\"><ID>aaaaaaaa-0000-0000-0000-000000000001</ID><Name>Xml file</Name>"
					+ "<FileName>" + file + "</FileName></DataSource2></DataSourceList>"));

				program.Run("/DataSource:aaaaaaaa-0000-0000-0000-000000000001", "/Session:22222222-2222-2222-2222-222222222222");

				Assert.Equal(255, program.ExitCode);
				Assert.DoesNotContain("The data source was not found.", program.Output);
				Assert.Contains("This command is only available in the Enterprise edition.", program.Output);
			}
		}

		[Fact]
		public void SqlServerDataSourceWithoutServerGivesTheConnectionError()
		{
			SQLServerConnectionDataSource dataSource = new SQLServerConnectionDataSource();
			dataSource.Server = "127.0.0.1,1";
			dataSource.Database = "rdm";
			dataSource.IntegratedSecurity = true;
			dataSource.Timeout = 2;

			Assert.ThrowsAny<System.Data.Common.DbException>(() => dataSource.ExecuteDataTable("SELECT 1"));
			Assert.Contains("127.0.0.1,1", new SqlServerInfoReport { Parent = dataSource }.Build(OfflineMode.None));
		}

		[Fact]
		public void ConnectionStringKeywordsAreReadAndSet()
		{
			string connectionString = "Server=db1;Database=rdm;Uid=me";

			Assert.Equal("db1", ConnectionStringHelper.GetFirstValue(connectionString, ConnectionStringHelper.ServerKeyNames));
			Assert.Contains("Database=other", ConnectionStringHelper.BuildConnectionString(connectionString, ConnectionStringHelper.AlternateKeywords, "other", ConnectionStringDataProviderType.SqlClient));
			Assert.Equal("Database=other", ConnectionStringHelper.BuildConnectionString(string.Empty, ConnectionStringHelper.AlternateKeywords, "other", ConnectionStringDataProviderType.SqlClient));
			Assert.Equal(ConnectionStringDataProviderType.Odbc, ConnectionStringHelper.GetProviderType(ConnectionStringHelper.GetProviderDisplayName(ConnectionStringDataProviderType.Odbc)));
		}
	}
}

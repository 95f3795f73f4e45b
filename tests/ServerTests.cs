using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The server data sources and clients (Remote Desktop Manager Server and Online): their mapping and reports, and
	/// their calls against a web API of the test on 127.0.0.1 or a closed port there.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class ServerTests
	{
		private static string ClosedServer
		{
			get { return "http://127.0.0.1:" + ApiServer.FreePort() + "/"; }
		}

		private static RDMSConnectionDataSource RdmsDataSource(string server)
		{
			RDMSConnectionDataSource dataSource = new RDMSConnectionDataSource();
			dataSource.Name = "Server";
			dataSource.Server = server;
			dataSource.UserName = "john";
			dataSource.Password = "secret";
			return dataSource;
		}

		private static RDMOConnectionDataSource RdmoDataSource(string server)
		{
			RDMOConnectionDataSource dataSource = new RDMOConnectionDataSource();
			dataSource.Name = "Online";
			dataSource.Server = server;
			dataSource.UserName = "john@example.com";
			dataSource.Password = "secret";
			return dataSource;
		}

		/// <summary>
		/// Runs the action with the answers on the standard input (an empty line takes the default) and gives what it wrote.
		/// </summary>
		private static string Run(Action action, string answers = "")
		{
			TextReader input = Console.In;
			Console.SetIn(new StringReader(answers));
			try
			{
				return InProcess.CaptureOutput(action);
			}
			finally
			{
				Console.SetIn(input);
			}
		}

		[Fact]
		public void RdmoMapperMapsUsersRolesAndEntriesBothWays()
		{
			Guid group = Guid.NewGuid();
			RDMOUserInfo user = new RDMOUserInfo { ID = Guid.NewGuid(), Name = "jdoe", FullName = "John Doe", Email = "jdoe@example.com", IsEnabled = true, IsOwner = true, CanAdd = true, CanEdit = true, CustomSecurity = "<CustomSecurity />", ConnectionOverrides = "<Overrides />", GroupInfos = new[] { group } };
			RDMORoleInfo role = new RDMORoleInfo { ID = Guid.NewGuid(), Name = "Admins", Description = "All rights", IsAdministrator = true, CanDelete = true };

			UserEntity entity = user.ToUserEntity();
			RDMOUserInfo back = RdmoMapper.ToUserInfo(entity, user.GroupInfos);
			RDMORoleInfo roleBack = RdmoMapper.ToRoleInfo(role.ToRoleEntity(), null);
			SecurityGroupRow row = new SecurityGroupRow(RdmoMapper.ToDataTable(new[] { user }).Rows[0]);

			Assert.Equal(new[] { group.ToString() }, entity.Groups);
			foreach (string field in new[] { "ID", "Name", "FullName", "Email", "IsEnabled", "IsOwner", "CanAdd", "CanEdit", "CanDelete", "IsAdministrator", "CustomSecurity", "ConnectionOverrides" })
			{
				Assert.Equal(typeof(RDMOUserInfo).GetProperty(field).GetValue(user), typeof(RDMOUserInfo).GetProperty(field).GetValue(back));
			}

			Assert.Equal(new object[] { role.ID, "Admins", "All rights", true, true }, new object[] { roleBack.ID, roleBack.Name, roleBack.Description, roleBack.IsAdministrator, roleBack.CanDelete });
			Assert.Equal(new object[] { user.ID, "jdoe", "John Doe", "jdoe@example.com", true }, new object[] { row.ID, row.Name, row.Description, row.Email, row.IsEnabled });

			Connection connection = new Connection { Name = "web", Group = "Sites", ConnectionType = ConnectionType.WebBrowser, Host = "127.0.0.1" };
			RDMOConnectionInfo info = RdmoMapper.CreateConnectionInfo(new SQLiteConnectionDataSource(), connection, SecurityProviders.ActiveProvider);
			Assert.Equal(new object[] { connection.ID, "web", "Sites", ConnectionType.WebBrowser }, new object[] { info.ID, info.MetaData.Name, info.MetaData.Group, info.MetaData.ConnectionType });
			Assert.Contains("127.0.0.1", info.Data);
		}

		[Fact]
		public void RdmoInfoReportShowsUsageWithUnlimitedMaximums()
		{
			using (ApiServer server = new ApiServer())
			{
				server.Answer("GetDataSourceInfo", "{\"Result\":1,\"Data\":{\"Name\":\"Team vault\",\"ConnectionCount\":3,\"MaxConnectionCount\":10,\"AttachmentSize\":2048,\"MaxAttachmentSize\":0}}");
				server.Answer("GetDataSourceDetailInfo", "{\"Result\":1,\"Data\":{\"IsOwner\":true}}");
				RDMOConnectionDataSource dataSource = RdmoDataSource(server.Url);
				dataSource.Client.PrepareLogin();
				dataSource.IsLogged = true;

				string report = new RdmoInfoReport { Parent = dataSource }.Build(OfflineMode.None);

				Assert.Contains("Team vault", report);
				Assert.Contains("3 of 10", report);
				Assert.Contains("2 MB of Unlimited", report);
				Assert.Contains("Free subscription", report);
			}
		}

		[Fact]
		public void RdmsInfoReportShowsTheServerDataSource()
		{
			using (ApiServer server = new ApiServer())
			{
				server.Answer("GetDataSourceInfo", "{\"Result\":1,\"Data\":{\"Name\":\"Team server\",\"Description\":\"Head office\"}}");
				RDMSConnectionDataSource dataSource = RdmsDataSource(server.Url);
				dataSource.DBID = "db-1";
				dataSource.Client.EnsureWebClient();
				dataSource.IsLogged = true;

				string report = new RdmsInfoReport { Parent = dataSource }.Build(OfflineMode.None);

				Assert.Contains("Head office", report);
				Assert.Contains(dataSource.ID.ToString().ToUpperInvariant(), report);
				Assert.Contains("DB-1", report);
			}
		}

		[Fact]
		public void WebServerInfoIsReadFromTheServer()
		{
			using (ApiServer server = new ApiServer())
			{
				server.Answer("serverinfo", "<?xml version=\"1.0\"?><WebServerInfo><DomainName>corp.example</DomainName><ProxyEnabled>true</ProxyEnabled><TwoFactorDefault>Email</TwoFactorDefault></WebServerInfo>");

				WebServerInfo info = new WebServerInfoClient(server.Url).GetServerInfo();

				Assert.Equal(new object[] { "corp.example", true, TwoFactorAuthenticationType.Email }, new object[] { info.DomainName, info.ProxyEnabled, info.TwoFactorDefault });
				Assert.Null(new WebServerInfoClient(ClosedServer).GetServerInfo());
			}
		}

		[Fact]
		public void RefusedAuthenticationStopsTheServerClientsWithTheirMessage()
		{
			using (ApiServer server = new ApiServer())
			{
				server.Answer("GetDataSourceInfo", "401");
				RDMSConnectionDataSource rdms = RdmsDataSource(server.Url);
				rdms.Client.EnsureWebClient();
				rdms.IsLogged = true;
				RDMOConnectionDataSource rdmo = RdmoDataSource(server.Url);
				rdmo.Client.PrepareLogin();
				rdmo.IsLogged = true;

				string output = Run(() =>
				{
					Assert.Throws<CancelledException>(() => rdms.Client.GetDataSourceInfo());
					server.Answer("GetDataSourceInfo", "{\"Result\":0,\"ErrorMessage\":\"RemoteAuthenticationUri_Required\"}");
					Assert.Throws<CancelledException>(() => rdmo.Client.GetDataSourceInfo());
				});

				Assert.Equal(2, output.Split(new[] { "This feature needs the web API of Daldevel Server." }, StringSplitOptions.None).Length - 1);
				Assert.Equal(new[] { "GetDataSourceInfo", "GetDataSourceInfo" }, server.Calls);
			}
		}

		[Fact]
		public void SavingAnRdmsAttachmentSavesIt()
		{
			using (ApiServer server = new ApiServer())
			{
				RDMSConnectionDataSource dataSource = RdmsDataSource(server.Url);
				dataSource.Client.EnsureWebClient();
				dataSource.IsLogged = true;

				dataSource.Attachment.SaveAttachment(new AttachmentItem { Title = "notes", ConnectionID = Guid.NewGuid() });

				Assert.Equal(new[] { "SaveAttachment" }, server.Calls);
			}
		}

		[Fact]
		public void ClosingAnRdmsLogEntrySendsItsEndAndComment()
		{
			using (ApiServer server = new ApiServer())
			{
				RDMSConnectionDataSource dataSource = RdmsDataSource(server.Url);
				dataSource.Client.EnsureWebClient();
				dataSource.IsLogged = true;
				ILogEndEvent end = new ILogEndEvent(Guid.NewGuid().ToString(), dataSource.ID.ToString(), new Connection(), null, 60);

				dataSource.Client.RecordConnectionEnd(end, new DateTime(2026, 12, 1, 10, 30, 0), "closed for the night");

				Assert.Equal(new[] { "UpdateLogEntryEnd" }, server.Calls);
				Assert.Contains("closed for the night", server.Bodies[0]);
				Assert.Contains("2026-12-01T10:30:00", server.Bodies[0]);
			}
		}

		[Fact]
		public void ServerDataSourceFromTheSettingsIsRefusedWithoutLicence()
		{
			using (ProgramRunner program = new ProgramRunner().Run())
			{
				string settings = Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg");
				File.WriteAllText(settings, File.ReadAllText(settings).Replace("</DataSourceList>",
					"<DataSource2 xsi:type=\"RDMSConnectionDataSource\"><ID>aaaaaaaa-0000-0000-0000-000000000002</ID><Name>Server</Name>"
					+ "<Server>" + ClosedServer + "</Server><UserName>john</UserName></DataSource2></DataSourceList>"));

				program.Run("/DataSource:aaaaaaaa-0000-0000-0000-000000000002");

				Assert.Equal(0, program.ExitCode);
				Assert.DoesNotContain("The data source was not found.", program.Output);
				Assert.Contains("This command can only be used with the Enterprise edition.", program.Error);
				Assert.Contains("Waiting for the initial startup delay...", program.Output);
			}
		}

		[Fact]
		public void RdmsDataSourceOnAClosedPortSaysTheServerIsNotResponding()
		{
			RDMSConnectionDataSource dataSource = RdmsDataSource(ClosedServer);
			bool? saved = true;

			string output = Run(() =>
			{
				dataSource.Connect();
				Assert.Throws<CancelledException>(() => dataSource.LoadDataSourceSettings());
				saved = dataSource.SaveConnection(new Connection { Name = "web" });
			}, "\n\n");

			Assert.False(dataSource.IsLogged);
			Assert.Contains("could not be reached (GetForcePublicIPValidation)", output);
			Assert.Contains("The Remote Desktop Manager Server is not responding.", output);
			Assert.DoesNotContain("Object reference", output);
			Assert.Null(saved);
		}

		[Fact]
		public void RdmsSecurityTodoAndAttachmentSourcesOnAClosedPortGiveTheirErrors()
		{
			RDMSConnectionDataSource dataSource = RdmsDataSource(ClosedServer);
			string file = Path.Combine(InProcess.Home, "attachment.txt");
			File.WriteAllText(file, "notes");
			bool deleted = true;

			string output = Run(() =>
			{
				deleted = dataSource.Security.DeleteUser(new UserEntity());
				dataSource.Todo.SaveTodo(new TodoRecord { Name = "patch" });
				dataSource.Attachment.UploadAttachmentFromFile(new AttachmentItem { Title = "notes" }, file);
			});

			Assert.False(deleted);
			Assert.Contains("Unable to save the to-do: Error", output);
			Assert.Contains("Unable to save the document", output);
		}

		[Fact]
		public void RdmsReadAfterAFailedLoginGivesNoResultAfterTheMessage()
		{
			RDMSConnectionDataSource dataSource = RdmsDataSource(ClosedServer);
			RDMOAttachmentItem[] attachments = new RDMOAttachmentItem[0];

			string output = Run(() => attachments = dataSource.Client.GetAllAttachmentItems(Guid.NewGuid().ToString()), "\n\n");

			Assert.Contains("The Remote Desktop Manager Server is not responding.", output);
			Assert.Null(attachments);
		}

		[Fact]
		public void RdmoDataSourceOnAClosedPortGivesTheConnectionError()
		{
			RDMOConnectionDataSource dataSource = RdmoDataSource(ClosedServer);

			string output = Run(() =>
			{
				dataSource.Connect();
				Assert.Contains(dataSource.Server + "api/ could not be reached (Login)", Assert.Throws<WebException>(() => dataSource.LoadDataSourceSettings()).Message);
				Assert.Throws<WebException>(() => dataSource.Attachment.GetAttachments(new Connection()));
			});

			Assert.False(dataSource.IsLogged);
			Assert.Contains("Connecting to Remote Desktop Manager Online...", output);
		}

		[Fact]
		public void RdmoCallAfterACanceledSignInIsCanceled()
		{
			RDMOWebApiClient client = new RDMOWebApiClient(RdmoDataSource(ClosedServer));
			client.PrepareLogin();
			client.UserCanceled = true;

			Assert.Throws<CancelledException>(() => client.AddLogEntry(new RDMOLogEntry()));
		}

		[Fact]
		public void OnlineAccountOnAClosedPortCannotSignIn()
		{
			string server = ClosedServer.TrimEnd('/');
			AppConfig.ActionQueueSettings.RDMOUrl = server;
			AppConfig.ActionQueueSettings.RDMOUserName = "john@example.com";
			AppConfig.ActionQueueSettings.RDMOPassword = "secret";
			CloudDataSource cloud = new CloudDataSource(server, "john@example.com", "secret", false, RDMOServiceType.WebApi);
			OnlineBackupProxy backup = new OnlineBackupProxy();

			Run(() =>
			{
				Assert.Contains(server, Assert.Throws<WebException>(() => cloud.ConnectClient()).Message);
				Assert.Contains(server, Assert.Throws<WebException>(() => backup.GetBackupHistory("Local")).Message);
			});

			Assert.False(cloud.IsLogged);
			Assert.False(backup.IsSignedIn);
			Assert.False(backup.HasOnlineAccess);
		}
	}
}

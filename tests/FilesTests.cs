using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using App.Connections;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The data sources kept as one file on a remote store. FTP and SFTP run against the servers that .ci/servers
	/// starts on 127.0.0.1 (account rdmtest); S3 has no service here; Dropbox goes to the DropNet stand-in.
	/// </summary>
	public class FilesTests
	{
		private const string User = "rdmtest";
		private const string Pass = "rdmtest-pass";
		private const string KeyFile = "/tmp/rdm-servers/id_rdmtest";

		private static Connection Entry(string name)
		{
			return new Connection { ID = Guid.NewGuid(), Name = name, ConnectionType = ConnectionType.SSHShell, Host = name + ".example.com" };
		}

		private static string FileName()
		{
			return "rdm-test-" + Guid.NewGuid().ToString("N") + ".xml";
		}

		private static string Names(DataSource2 dataSource)
		{
			return string.Join(",", (dataSource.GetConnections() ?? new Connection[0]).Select(c => c.Name).OrderBy(n => n));
		}

		/// <summary>
		/// Saves two entries, saves the first again under a new name, deletes the second, then adds a third.
		/// </summary>
		private static void RoundTrip(DataSource2 dataSource)
		{
			Connection first = Entry("alpha");
			Connection second = Entry("beta");
			Assert.True(dataSource.SaveConnection(first));
			Assert.True(dataSource.SaveConnection(second));
			first.Name = "alpha2";
			Assert.True(dataSource.SaveConnection(first));
			Assert.Equal("alpha2,beta", Names(dataSource));
			Assert.True(dataSource.DeleteConnection(second));
			Assert.True(dataSource.AddConnection(Entry("gamma")));
			Assert.Equal("alpha2,gamma", Names(dataSource));
		}

		private static FtpConnectionDataSource Ftp(int port, string password)
		{
			FtpConnectionDataSource dataSource = new FtpConnectionDataSource { Name = "ftp", Path = "127.0.0.1", UserName = User, Password = password, Filename = FileName() };
			dataSource.FtpConnection.Port = port;
			dataSource.FtpConnection.UseTls = port == 2990;
			return dataSource;
		}

		private static FtpConnection Sftp()
		{
			return new FtpConnection { Host = "127.0.0.1", Port = 2222, UserName = User, Password = Pass };
		}

		[Fact]
		public void FtpDataSourceKeepsItsEntriesInItsFileOnTheServer()
		{
			InProcess.CaptureOutput(() => RoundTrip(Ftp(2121, Pass)));
		}

		[Fact]
		public void FtpDataSourceWithAWrongPasswordGivesTheLoginError()
		{
			Exception error = null;
			InProcess.CaptureOutput(() => error = Record.Exception(() => Ftp(2121, "wrong").LoadConnections()));
			Assert.Contains("530", error.Message);
		}

		[Fact]
		public void SftpDataSourceWithAPrivateKeyKeepsItsEntriesOnTheServer()
		{
			SFTPConnectionDataSource dataSource = new SFTPConnectionDataSource { Name = "sftp", Filename = FileName() };
			dataSource.FtpConnection = new FtpConnection { Host = "127.0.0.1", Port = 2222, UserName = User, PrivateKeyFileName = KeyFile };
			InProcess.CaptureOutput(() => RoundTrip(dataSource));
		}

		[Fact]
		public void SftpHelperUploadsAndDownloadsThroughTheProxyItIsGiven()
		{
			int port = FreePort();
			FtpConnection connection = Sftp();
			connection.UseProxy = true;
			connection.ProxyType = FtpProxyType.Socks5;
			connection.ProxyUrl = "127.0.0.1";
			connection.ProxyPort = port;
			string path = FileName();

			// Nothing listens on the proxy port yet: the session cannot be opened.
			InProcess.CaptureOutput(() => Assert.Null(SftpHelper.ConnectSftp(connection, null)));

			using (Process proxy = Process.Start(new ProcessStartInfo("ssh", string.Format("-i {0} -p 2222 -o StrictHostKeyChecking=no -o UserKnownHostsFile=/dev/null -o BatchMode=yes -N -D 127.0.0.1:{1} {2}@127.0.0.1", KeyFile, port, User)) { UseShellExecute = false, RedirectStandardError = true }))
			{
				try
				{
					WaitForPort(port);
					Rebex.Net.Sftp sftp = SftpHelper.ConnectSftp(connection, null);
					Assert.True(SftpHelper.UploadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("through the proxy")), path, sftp));
					Assert.Equal("through the proxy", Encoding.UTF8.GetString(SftpHelper.DownloadFileToStream(path, sftp).ToArray()));
				}
				finally
				{
					proxy.Kill();
				}
			}
		}

		[Fact]
		public void FtpsServerCertificateIsAskedAboutAndAnAcceptedOneIsRemembered()
		{
			FtpConnectionDataSource dataSource = Ftp(2990, Pass);
			TextReader input = Console.In;
			try
			{
				Console.SetIn(new StringReader(string.Empty));
				string refused = InProcess.CaptureOutput(() => Assert.ThrowsAny<Exception>(() => dataSource.LoadConnections()));
				Assert.Contains(ErrorMessages.ServerCertificateWasIssuedByAnUntrustedAuthority, refused);
				Assert.Contains(ErrorMessages.ServerHostnameDoesNotMatchTheCertificate, refused);

				Console.SetIn(new StringReader("y\n"));
				string accepted = InProcess.CaptureOutput(() => Assert.True(dataSource.SaveConnection(Entry("secure"))));
				FtpConnectionDataSource other = Ftp(2990, Pass);
				other.Filename = dataSource.Filename;
				string again = InProcess.CaptureOutput(() => Assert.Equal("secure", Names(other)));
				Assert.Contains(ErrorMessages.ServerCertificateWasIssuedByAnUntrustedAuthority, accepted);
				Assert.DoesNotContain(ErrorMessages.ServerCertificateWasIssuedByAnUntrustedAuthority, again);
			}
			finally
			{
				Console.SetIn(input);
			}
		}

		[Fact]
		public void S3DataSourceWithoutCredentialsOrReachableServiceLoadsAndSavesNothing()
		{
			// The service is pointed at a closed port of this machine, tried once.
			Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:" + FreePort());
			Environment.SetEnvironmentVariable("AWS_EC2_METADATA_DISABLED", "true");
			Environment.SetEnvironmentVariable("AWS_RETRY_MODE", "standard");
			Environment.SetEnvironmentVariable("AWS_MAX_ATTEMPTS", "1");
			S3ConnectionDataSource anonymous = new S3ConnectionDataSource { BucketName = "rdm" };
			anonymous.EnsureDefaults();
			Assert.Equal("RDMConnections.xml", anonymous.KeyName);
			S3ConnectionDataSource closed = new S3ConnectionDataSource { BucketName = "rdm", KeyName = "entries.xml", AccessKeyId = "AKIDEXAMPLE", SecretAccessKey = "secret" };

			InProcess.CaptureOutput(() =>
			{
				Assert.Empty(anonymous.GetConnections());
				Assert.False(anonymous.SaveConnection(Entry("alpha")));
				Assert.Empty(closed.GetConnections());
				Assert.False(closed.SaveConnection(Entry("alpha")));
			});
		}

		[Fact]
		public void DropboxDataSourceAsksForTheTokenItSignsInWith()
		{
			DropBoxConnectionDataSource dataSource = new DropBoxConnectionDataSource { Email = "user@example.com", AlwaysAskForPassword = true };
			dataSource.InitializeDefaults();
			TextReader input = Console.In;
			try
			{
				Console.SetIn(new StringReader("token\nsecret\n"));
				string output = InProcess.CaptureOutput(() => RoundTrip(dataSource));
				Assert.Contains("Authorization of the account user@example.com", output);
				Assert.Equal("Daldevel_RDM.rdm", dataSource.FileName);

				Console.SetIn(new StringReader(string.Empty));
				Assert.Null(new TokenService().ParseToken("user@example.com"));
				Console.SetIn(new StringReader("token\n\n"));
				Assert.True(new TokenService().ParseToken("user@example.com").BadToken);
			}
			finally
			{
				Console.SetIn(input);
			}
		}

		[Fact]
		public void ProxyConfiguratorAppliesTheCustomProxyWithItsCredentials()
		{
			string unused = InProcess.Home;
			ProxySettings settings = AppConfig.ActionQueueSettings.DefaultProxy;
			settings.ProxySettingType = ProxySettingType.Custom;
			settings.Address = "127.0.0.1";
			settings.Port = 3128;
			settings.UseSpecificCredential = true;
			settings.Domain = "corp";
			settings.UserName = "proxyuser";
			settings.Password = "proxypass";
			WebClient client = new WebClient();

			ProxyConfigurator.ApplyProxySettings(client);

			WebProxy proxy = Assert.IsType<WebProxy>(client.Proxy);
			NetworkCredential credential = proxy.Credentials.GetCredential(proxy.Address, "Basic");
			Assert.Equal("http://127.0.0.1:3128/", proxy.Address.ToString());
			Assert.Equal(@"corp\proxyuser:proxypass", credential.Domain + @"\" + credential.UserName + ":" + credential.Password);
			settings.ProxySettingType = ProxySettingType.System;
		}

		[Fact]
		public void DataSourceSwitchLoadsAnSftpDataSourceFromTheServer()
		{
			string password = new FtpConnection { Password = Pass }.SafePassword;
			SFTPConnectionDataSource dataSource = new SFTPConnectionDataSource { Filename = FileName(), FtpConnection = Sftp() };
			InProcess.CaptureOutput(() => dataSource.SaveConnection(Entry("alpha")));
			using (ProgramRunner program = new ProgramRunner().Run())
			{
				string settings = Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg");
				File.WriteAllText(settings, File.ReadAllText(settings).Replace("</DataSourceList>",
					"<DataSource2 xsi:type=\"SFTPConnectionDataSource\"><ID>cccccccc-0000-0000-0000-000000000001</ID><Name>SFTP list</Name><Filename>" + dataSource.Filename + "</Filename>"
					+ "<FtpConnection><Host>127.0.0.1</Host><Port>2222</Port><UserName>" + User + "</UserName><SafePassword>" + password + "</SafePassword></FtpConnection></DataSource2></DataSourceList>"));

				program.Run("/DataSource:cccccccc-0000-0000-0000-000000000001");

				Assert.Equal(0, program.ExitCode);
				// Downloaded at the first try: an empty or missing file is tried three times.
				Assert.Single(program.Output.Split('\n'), line => line.Contains("Security file is being downloaded from remote datasource SFTP list"));
			}
		}

		[Fact]
		public void AddOnDataSourceHandsItsEntriesToTheAddOnFoundByItsId()
		{
			AddOnConnectionDataSource missing = new AddOnConnectionDataSource { AddOnID = Guid.NewGuid() };
			Assert.Equal("Unknown add-on", missing.TypeName);
			Assert.Empty(missing.GetConnections());
			Assert.Null(missing.SaveConnection(Entry("alpha")));

			MemoryAddOn addOn = new MemoryAddOn();
			DataSourceRegistry.RegisterAddOn(addOn, true);
			AddOnConnectionDataSource dataSource = new AddOnConnectionDataSource { AddOnID = addOn.AddOnID, Properties = "memory" };
			Connection entry = Entry("alpha");
			Assert.True(dataSource.SaveConnection(entry));
			Assert.Equal("memory", addOn.Store.Properties);
			Assert.Equal("alpha", Names(dataSource));
			Assert.True(dataSource.DeleteConnection(entry));
			Assert.Equal(string.Empty, Names(dataSource));
		}

		/// <summary>
		/// An add-on that keeps the entries of its data source in memory.
		/// </summary>
		private sealed class MemoryAddOn : RemoteDesktopManager.AddOn.ISessionDataSourceAddOn
		{
			public Guid AddOnID { get; } = Guid.NewGuid();

			public string Name => "Memory";

			public ImageResource LargeImage => null;

			public ImageResource SmallImage => null;

			public MemoryStore Store { get; private set; }

			public RemoteDesktopManager.AddOn.ISessionDataSource CreateDataSource(Guid dataSourceId, string properties)
			{
				return Store = new MemoryStore { Properties = properties };
			}
		}

		private sealed class MemoryStore : RemoteDesktopManager.AddOn.ISessionDataSource
		{
			private readonly System.Collections.Generic.Dictionary<Guid, string> entries = new System.Collections.Generic.Dictionary<Guid, string>();

			public string Properties { get; set; }

			public bool IsReadOnly => false;

			public string[] GetConnections() => entries.Values.ToArray();

			public bool? SaveConnection(Guid connectionId, string serializedConnection)
			{
				entries[connectionId] = serializedConnection;
				return true;
			}

			public bool DeleteConnection(Guid connectionId) => entries.Remove(connectionId);
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static void WaitForPort(int port)
		{
			for (int i = 0; i < 100; i++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
					{
						return;
					}
				}
				catch (SocketException)
				{
					System.Threading.Thread.Sleep(100);
				}
			}
		}
	}
}

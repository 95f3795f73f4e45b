using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The entry core on entries of the local data source: the cache and its counters, saves, credentials,
	/// the data-source cycle, opening, upgrades, data entries, documents, opened sessions and scheduling.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class EntriesTests
	{
		public EntriesTests()
		{
			string unused = InProcess.Home;
		}

		[Fact]
		public void SavedEntriesAreFoundCountedAndClassifiedAfterARefresh()
		{
			// The first refresh of a new data source upgrades it and saves its root entry.
			ConnectionHelper.RefreshDataSource();
			ConnectionHelper.RefreshDataSource();
			int groups = ConnectionHelper.GroupCount;
			int documents = ConnectionHelper.DocumentCount;
			int sessions = ConnectionHelper.SessionCount;
			Connection folder = Save(ConnectionType.Group, "Folder");
			Connection session = Save(ConnectionType.SSHShell, "Session");
			Connection document = Save(ConnectionType.Document, "Manual");

			Assert.True(ConnectionHelper.RefreshDataSource());

			Assert.Equal(session.Name, ConnectionHelper.FindConnectionById(session.ID.ToString()).Name);
			Assert.Contains(ConnectionHelper.AllConnections, entry => entry.ID == folder.ID);
			Assert.Equal(groups + 1, ConnectionHelper.GroupCount);
			Assert.Equal(documents + 1, ConnectionHelper.DocumentCount);
			Assert.Equal(sessions + 1, ConnectionHelper.SessionCount);
			Assert.True(ConnectionHelper.IsType25Template(ConnectionHelper.FindConnectionById(folder.ID, null), true));
			Assert.False(ConnectionHelper.IsSupportedConnection(ConnectionHelper.FindConnectionById(document.ID, null), true));
		}

		[Fact]
		public void SaveOnAnExpiredDataSourceIsRefused()
		{
			DataSource2 current = ConnectionHelper.CurrentDataSource;
			Connection entry = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			string output;
			ConnectionHelper.CurrentDataSource = new ExpiredDataSource { ID = current.ID, Name = "Expired" };
			try
			{
				output = InProcess.CaptureOutput(() => ConnectionHelper.SaveConnection(current, entry, ConnectionDataSourceDestination.Default, true));
			}
			finally
			{
				ConnectionHelper.CurrentDataSource = current;
			}

			ConnectionHelper.RefreshDataSource();
			Assert.Contains("invalid or expired", output);
			Assert.Null(ConnectionHelper.FindConnectionById(entry.ID, null));
		}

		[Fact]
		public void DeletingAnEntryFromTheRemoteDestinationDeletesItFromTheCurrentDataSource()
		{
			Connection entry = Save(ConnectionType.SSHShell, "remote");
			AdminOverrides.LocalDataSource = new XmlConnectionDataSource { ID = Guid.NewGuid(), FileName = Path.Combine(InProcess.Home, "local-store.xml") };
			try
			{
				Assert.True(ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, entry, ConnectionDataSourceDestination.Remote));
			}
			finally
			{
				AdminOverrides.LocalDataSource = null;
			}

			ConnectionHelper.RefreshDataSource();
			Assert.Null(ConnectionHelper.FindConnectionById(entry.ID, null));
		}

		[Fact]
		public void CloneTakesANewIdAndASnapshotRestoresTheFields()
		{
			Connection entry = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			entry.Group = "Servers";
			entry.Tools.PreparedUserName = "ops";
			ConnectionHelper.ConnectionSnapshot snapshot = new ConnectionHelper.ConnectionSnapshot(entry);
			entry.Tools.PreparedUserName = "other";
			entry.GroupMain = "Elsewhere";

			snapshot.ApplyTo(entry);

			Assert.Equal("ops", entry.Tools.PreparedUserName);
			Assert.Equal("Servers", entry.GroupMain);
			Assert.NotEqual(entry.ID, ConnectionHelper.CloneConnection(entry, false).ID);
		}

		[Fact]
		public void AnEntryTakesTheCredentialsOfItsCredentialEntry()
		{
			Connection credential = ConnectionHelper.CreateConnection(ConnectionType.Credential);
			credential.Credentials.UserName = "admin";
			credential.Credentials.Password = "s3cret";
			credential.Credentials.Domain = "CORP";
			Connection linked = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			linked.HostUserName = "own";
			linked.CredentialConnectionID = credential.ID.ToString();
			Save(credential);
			Save(linked);
			ConnectionHelper.RefreshDataSource();

			ConnectionOpenResult credentials = ConnectionHelper.GetCredentials(ConnectionHelper.FindConnectionById(linked.ID, null), true, true);

			Assert.Equal("s3cret", credentials.Password);
			Assert.Equal("admin", credentials.UserName);
			Assert.False(CredentialService.IsCredentialRepositorySupported(credential));
		}

		[Fact]
		public void ASubConnectionTakesTheCredentialsOfItsParentThroughVariables()
		{
			Connection parent = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			parent.HostUserName = "parent";
			parent.HostPassword = "parent-pw";
			parent.AllowPasswordVariable = true;
			Connection child = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			child.HostUserName = "$PARENT_USERNAME$";
			child.HostPassword = "$PARENT_PASSWORD$";
			parent.Children = new[] { child };
			Save(parent);
			ConnectionHelper.RefreshDataSource();

			ConnectionOpenResult credentials = ConnectionHelper.GetCredentials(ConnectionHelper.FindConnectionById(parent.ID, null).Children[0], true, true);

			Assert.Equal("parent", credentials.UserName);
			Assert.Equal("parent-pw", credentials.Password);
		}

		[Fact]
		public void AnExportedEntriesFileHoldsASubConnectionOnceUnderItsEntry()
		{
			Connection parent = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			parent.Name = "parent";
			Connection child = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			child.Name = "child";
			parent.Children = new[] { child };
			string file = Path.Combine(InProcess.Home, "exported.rdm");

			ConnectionOperations.ExportConnectionItems(new[] { parent }, file, "xml");

			Connection exported = Assert.Single(ConnectionOperations.LoadConnections(file));
			Assert.Equal("child", Assert.Single(exported.Children).Name);
		}

		[Fact]
		public void ADataSourceThatNeedsALicenceIsRefusedWhileUnlicensed()
		{
			DataSource2 current = ConnectionHelper.CurrentDataSource;
			RDMSConnectionDataSource server = new RDMSConnectionDataSource { Name = "Server", Server = "http://127.0.0.1:1/" };
			AppConfig.ActionQueueSettings.DataSourceList.Add(server);
			try
			{
				string output = InProcess.CaptureOutput(() => ConnectionHelper.CurrentDataSource = server);

				Assert.Contains("Enterprise edition", output);
				Assert.Same(current, ConnectionHelper.CurrentDataSource);
			}
			finally
			{
				AppConfig.ActionQueueSettings.DataSourceList.Remove(server);
			}
		}

		[Fact]
		public void LogOffEmptiesTheCacheUntilTheNextRefresh()
		{
			Connection entry = Save(ConnectionType.SSHShell, "Kept");
			ConnectionHelper.RefreshDataSource();

			ConnectionHelper.LogOff();
			Assert.False(ConnectionHelper.IsReady);

			Assert.True(ConnectionHelper.RefreshDataSource());
			Assert.True(ConnectionHelper.IsReady);
			Assert.NotNull(ConnectionHelper.FindConnectionById(entry.ID, null));
		}

		[Fact]
		public void ADataSourceThatRefusesThisClientIsNotLoaded()
		{
			DataSource2 current = ConnectionHelper.CurrentDataSource;
			DataSourceSettings settings = current.GetDataSourceSettings();
			settings.AllowAccessMacRDM = false;
			current.SaveDataSourceSettings(settings);
			string output;
			try
			{
				output = InProcess.CaptureOutput(() => ConnectionHelper.RefreshDataSource());
				Assert.False(ConnectionHelper.IsReady);
			}
			finally
			{
				settings.AllowAccessMacRDM = true;
				current.SaveDataSourceSettings(settings);
				ConnectionHelper.RefreshDataSource();
			}

			Assert.Contains("refuses connections", output);
		}

		[Fact]
		public void AnUnavailableDataSourceWithoutOfflineCopyIsReportedOffline()
		{
			string database = ((SQLiteConnectionDataSource)ConnectionHelper.CurrentDataSource).DatabasePathExpanded;
			File.Move(database, database + ".away");
			string output;
			try
			{
				output = InProcess.CaptureOutput(() => ConnectionHelper.RefreshDataSource());
				Assert.False(ConnectionHelper.IsReady);
			}
			finally
			{
				File.Move(database + ".away", database);
				ConnectionHelper.RefreshDataSource();
			}

			Assert.Contains("The data source is offline.", output);
		}

		[Fact]
		public void OpeningAnEntryHandsItToItsSessionType()
		{
			Connection entry = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			entry.Name = "Shell";
			entry.Host = "127.0.0.1";

			ConnectionLaunchInfo launch = null;
			string output = InProcess.CaptureOutput(() => launch = ConnectionHelper.OpenConnection(entry, OpenConnectionMode.FromLocal));

			Assert.NotNull(launch);
			Assert.Contains("Opening SSH shell session \"Shell\" to 127.0.0.1", output);
		}

		[Fact]
		public void LoadingUpgradesEntriesOfAnOlderFormat()
		{
			Connection entry = ConnectionHelper.CreateConnection(ConnectionType.MicrosoftRemoteDesktopConnectionManager);
			entry.Group = "Legacy\\";
			ConnectionHelper.CurrentDataSource.SaveConnection(entry);

			ConnectionHelper.RefreshDataSource();

			Connection loaded = ConnectionHelper.FindConnectionById(entry.ID, null);
			Assert.Equal(ConnectionType.RDPConfigured, loaded.ConnectionType);
			Assert.Equal("Legacy", loaded.Group);
		}

		[Fact]
		public void TheRootEntryOfAnIntelligentlyCachedDataSourceIsFoundAgainWhenItIsLoadedAgain()
		{
			DataSource2 current = ConnectionHelper.CurrentDataSource;
			CachedDataSource cached = new CachedDataSource { ID = Guid.NewGuid(), Name = "Cached", SessionCachingType = SessionCachingType.Intelligent };
			cached.Database = Path.Combine(InProcess.Home, "cached-" + cached.ID.ToString("N") + ".db");
			cached.CreateDataSource();
			try
			{
				for (int load = 0; load < 3; load++)
				{
					ConnectionHelper.CurrentDataSource = cached;
					ConnectionHelper.RefreshDataSource();
					ConnectionHelper.CurrentDataSource = current;
					ConnectionHelper.RefreshDataSource();
				}
			}
			finally
			{
				ConnectionHelper.CurrentDataSource = current;
			}

			Assert.Single(cached.GetConnections(), c => c.ConnectionType == ConnectionType.TemporaryConnectionRepresentative);
		}

		[Fact]
		public void TheUserNameStaysApartFromTheDomainUnlessTheEntryAsksToJoinThem()
		{
			Connection entry = new Connection { ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostUserName = "alice", HostDomain = "LAB" };
			Assert.Equal("alice", ConnectionHelper.GetUserName(entry, true));

			entry.UserNameFormat = ConnectionUserNameFormat.DomainBackSlashUsername;
			Assert.Equal("LAB\\alice", ConnectionHelper.GetUserName(entry, true));
		}

		[Fact]
		public void DataEntriesComeFromTheirTemplatesAndFallBackToTheirWebFields()
		{
			LoginTemplate template = ConnectionRegistry.LoginTemplates.First();
			Connection fromTemplate = ConnectionRegistry.CreateConnection(template);
			Connection entry = ConnectionHelper.CreateConnection(ConnectionType.DataEntry);
			entry.DataEntry.WebUserName = "web";
			entry.DataEntry.WebPassword = "pw";
			SerialDataEntryConfiguration serial = SerialDataEntryConfiguration.FromXml(new SerialDataEntryConfiguration { Serial = "AAA\nBBB", Software = "Tool" }.ToXml());

			Assert.Equal(58, ConnectionRegistry.LoginTemplates.Length);
			Assert.Equal(ConnectionType.DataEntry, fromTemplate.ConnectionType);
			Assert.Equal("web", ConnectionRegistry.GetUserName(entry));
			Assert.Equal("pw", ConnectionRegistry.GetPassword(entry));
			Assert.Equal("AAA", serial.FirstSerial);
			Assert.Equal("Tool", serial.Software);
		}

		[Fact]
		public void DocumentsAreReadFromAFileEmbeddedDataOrAnHttpAddress()
		{
			string file = Path.Combine(InProcess.Home, "notes.txt");
			File.WriteAllText(file, "from the file");
			Connection local = ConnectionHelper.CreateConnection(ConnectionType.Document);
			local.Document.Filename = file;
			Connection embedded = ConnectionHelper.CreateConnection(ConnectionType.Document);
			embedded.Document.DocumentDataMode = DocumentDataMode.Connection;
			embedded.Document.Data = Encoding.UTF8.GetBytes("embedded");
			Connection web = ConnectionHelper.CreateConnection(ConnectionType.Document);
			web.Document.Filename = "http://127.0.0.1:18431/notes.txt";

			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:18431/");
				listener.Start();
				listener.BeginGetContext(result =>
				{
					HttpListenerContext context = listener.EndGetContext(result);
					byte[] body = Encoding.UTF8.GetBytes("over http");
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}, null);

				Assert.Equal("over http", DocumentHandlers.GetDocumentText(web));
			}

			Assert.Equal("from the file", new DocumentConnectionAdapter().GetConnectionPath(local));
			Assert.Equal("embedded", DocumentHandlers.GetDocumentText(embedded));
			Assert.Equal("PDF document", DocumentHandlers.FindHandler(DocumentConnectionType.Pdf, string.Empty).Description);
		}

		[Fact]
		public void EmbeddedResourcesAreReadAndExtracted()
		{
			string file = Path.Combine(InProcess.Home, "strings.txt");

			EmbeddedResources.ExtractResourceToFile(file, "Services$");

			Assert.StartsWith("1\tDocument types", EmbeddedResources.ReadResourceText("Services$"));
			Assert.Equal(EmbeddedResources.ReadResourceText("Services$"), File.ReadAllText(file));
			Assert.Null(EmbeddedResources.GetResourceStream("Missing$"));
		}

		[Fact]
		public void CloseSwitchEndsTheTrackedSessionOfTheEntry()
		{
			Connection entry = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
			Process process = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
			OpenedConnectionTracker.RegisterConnection(new OpenedConnection(new ProcessLaunchResult(entry, process), null));

			QuickConnectLauncher.ConnectionIDs = new[] { entry.ID };
			QuickConnectLauncher.Close = true;
			QuickConnectLauncher.Launch();

			Assert.True(process.WaitForExit(5000));
			OpenedConnectionTracker.CleanupClosedConnections();
			Assert.False(OpenedConnectionTracker.HasTrackedConnections);
		}

		[Fact]
		public void ScheduledActionsRunAtTheirTickOnThePool()
		{
			ManualResetEvent ran = new ManualResetEvent(false);
			TickScheduler.Schedule(TickScheduler.TickCount + 2, () => ran.Set());

			TickScheduler.Tick();
			Assert.False(ran.WaitOne(200));
			TickScheduler.Tick();
			Assert.True(ran.WaitOne(5000));
		}

		[Fact]
		public void FixedConcurrencySchedulerRunsNoMoreThanItsLevelAtOnce()
		{
			int running = 0;
			int most = 0;
			TaskFactory factory = new TaskFactory(new FixedConcurrencyTaskScheduler(2));

			Task.WaitAll(Enumerable.Range(0, 6).Select(i => factory.StartNew(() =>
			{
				int now = Interlocked.Increment(ref running);
				InterlockedMax(ref most, now);
				Thread.Sleep(100);
				Interlocked.Decrement(ref running);
			})).ToArray());

			Assert.Equal(2, most);
		}

		private static void InterlockedMax(ref int target, int value)
		{
			int seen;
			while ((seen = target) < value && Interlocked.CompareExchange(ref target, value, seen) != seen)
			{
			}
		}

		private static Connection Save(ConnectionType type, string name)
		{
			Connection entry = ConnectionHelper.CreateConnection(type);
			entry.Name = name + " " + Guid.NewGuid().ToString("N");
			entry.Group = type == ConnectionType.Group ? entry.Name : string.Empty;
			return Save(entry);
		}

		private static Connection Save(Connection entry)
		{
			ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, entry, ConnectionDataSourceDestination.Default, true);
			return entry;
		}

		private class CachedDataSource : SQLiteConnectionDataSource
		{
			public override bool SupportIntelligentCaching
			{
				get { return true; }
			}
		}

		private class ExpiredDataSource : SQLiteConnectionDataSource
		{
			public override bool IsExpired
			{
				get { return true; }
			}
		}
	}
}

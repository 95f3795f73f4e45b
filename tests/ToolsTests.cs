using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using MonoMac.Foundation;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The entry tools on entries of the local data source: templates, play lists, smart searches, favourites and
	/// recent entries, variables, quick connect, terminal conversions, private keys, notifications, reports, 1Password.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class ToolsTests
	{
		public ToolsTests()
		{
			string unused = InProcess.Home;
		}

		[Fact]
		public void TemplateSwitchAtTheStartStopsAtTheLicenceCheck()
		{
			using (ProgramRunner program = new ProgramRunner().Run("/Template:" + Guid.NewGuid(), "/Host:server01"))
			{
				Assert.Equal(255, program.ExitCode);
				Assert.Contains("can only be used with the Enterprise edition", program.Output + program.Error);
			}
		}

		[Fact]
		public void LocalTemplatesAreKeptInTheSettingsAndSharedOnesInTheDataSource()
		{
			Connection local = New(ConnectionType.SSHShell, "local template");
			Connection shared = New(ConnectionType.RDPConfigured, "shared template");
			TemplateManager.AddLocalTemplate(local);
			TemplateManager.AddSharedTemplate(shared);
			AppConfig.ReloadSettings();
			InProcess.CaptureOutput(() => ConnectionHelper.RefreshDataSource());

			Assert.Equal(local.Name, TemplateManager.FindLocalTemplate(local.ID.ToString().ToUpper()).Name);
			Assert.Equal(shared.Name, TemplateManager.FindSharedTemplate(shared.ID.ToString()).Name);
			Connection copy = TemplateManager.CloneConnectionTemplate(local.ID.ToString());
			Assert.Equal(local.ID.ToString(), copy.TemplateSourceID);
			Assert.NotEqual(local.ID, copy.ID);
			TemplateManager.RemoveLocalTemplate(TemplateManager.FindLocalTemplate(local.ID.ToString()));
			Assert.Null(TemplateManager.FindTemplate(local.ID.ToString()));
		}

		[Fact]
		public void EditedTemplatesAreSavedToTheirOwnFilesOnlyWhenConfirmed()
		{
			Answer("n\n", () => TemplateManager.EditDefaultPrivateKeyTemplate());
			Assert.Null(TemplateManager.LoadDefaultPrivateKeyTemplate(true));

			Assert.True(Answer("y\n", () => TemplateManager.EditDefaultPrivateKeyTemplate()));
			Assert.Equal(CredentialResolverConnectionType.SshKey, TemplateManager.LoadDefaultPrivateKeyTemplate(true).Credentials.CredentialType);
			Assert.True(Answer("y\n", () => TemplateManager.EditTemplate("Telnet", "Lab")));
			Assert.True(TemplateManager.TemplateFileExists("Telnet", "Lab"));
			Assert.False(TemplateManager.TemplateFileExists("Telnet", null));
		}

		[Fact]
		public void PlayListIsSavedRenamedOpenedInTabsAndTheOpenedTabsAreSavedAsTheSelection()
		{
			Connection first = Save(New(ConnectionType.SSHShell, "play one"));
			Connection second = Save(New(ConnectionType.Telnet, "play two"));
			PlayListStore store = new PlayListStore();
			Assert.True(store.SavePlayList(new ConnectionPlayList("Morning", new[] { first, second })));
			Assert.True(PlayListManager.RenamePlayList("Morning", "Daily"));
			int opened = NativeSessions.Sessions.Length;

			InProcess.CaptureOutput(() => PlayListManager.OpenPlayList("Daily", true));
			PlayListManager.SaveCurrentPlayList();

			Assert.Equal(new[] { first.ID, second.ID }, NativeSessions.Sessions.Skip(opened).Select(s => s.Connection.ID));
			Assert.Contains(second.ID, PlayListManager.LoadPlayList("Selection").List.Select(i => i.ConnectionID));
			Assert.DoesNotContain("Selection", PlayListManager.GetPlayListNames());
			Assert.DoesNotContain("Morning", store.LoadAllPlayLists().Select(p => p.Name));
			store.DeletePlayList("Daily");
			Assert.Null(PlayListManager.LoadPlayList("Daily"));
		}

		[Fact]
		public void DefaultPlayListIsNotOpenedInTheFreeEdition()
		{
			Connection entry = Save(New(ConnectionType.SSHShell, "default play"));
			PlayListManager.SavePlayList(new ConnectionPlayList("Default", new[] { entry }));
			PlayListManager.SetDefaultPlayList("Default");
			int opened = NativeSessions.Sessions.Length;

			Answer("y\n", () => { PlayListManager.OpenDefaultPlayList(); return 0; });

			Assert.Equal(opened, NativeSessions.Sessions.Length);
			PlayListManager.SetDefaultPlayList(string.Empty);
		}

		[Fact]
		public void SmartSearchRunsOverTheEntriesAndImportSkipsAnExistingNameByDefault()
		{
			Connection match = Save(New(ConnectionType.SSHShell, "search web", "web.searched.test"));
			Save(New(ConnectionType.SSHShell, "search db", "db.searched.test"));
			SavedSearchService service = new SavedSearchService();
			SearchItemParameters search = new SearchItemParameters();
			search.Data.Add(new SearchItemData { SearchItemType = SearchItemType.Host, Value = "SEARCHED.test" });
			search.Data.Add(new SearchItemData { SearchItemType = SearchItemType.Name, Value = "web" });
			service.SaveSearch(search, "Searched web", "description");
			string file = Path.Combine(InProcess.Home, "searches.xml");
			service.SerializeSearches(file, new[] { search });

			Assert.Equal(new[] { match.ID }, service.FindConnections(search).Select(c => c.ID));
			search.Description = "changed";
			Answer(string.Empty, () => { service.LoadSearches(file); return 0; });
			Assert.Equal("changed", AppConfig.ActionQueueSettings.SavedSearchItemParametersList.Single(s => s.Name == "Searched web").Description);
			Answer("3\n", () => { service.LoadSearches(file); return 0; });
			Assert.Equal("description", AppConfig.ActionQueueSettings.SavedSearchItemParametersList.Single(s => s.Name == "Searched web").Description);
		}

		[Fact]
		public void FavouritesAreAddedRemovedAndKeptInTheSettings()
		{
			Connection entry = Save(New(ConnectionType.SSHShell, "favourite"));
			ConnectionListAdapter favourites = new ConnectionListAdapter();
			favourites.Add(entry);
			favourites.Update(entry);
			AppConfig.ReloadSettings();
			Assert.Contains(entry.ID, favourites.Connections.Select(c => c.ID));

			Assert.True(favourites.Remove(entry));
			Assert.False(favourites.Contains(entry));
			Assert.DoesNotContain(entry.ID, AppConfig.UserSettings.UserFavorites);
		}

		[Fact]
		public void RecentEntriesAreTheNewestFirstUpToTheBound()
		{
			Connection[] entries = Enumerable.Range(1, 3).Select(i => Save(New(ConnectionType.Telnet, "recent " + i))).ToArray();
			int max = AppConfig.ActionQueueSettings.MRUMaxItem;
			AppConfig.ActionQueueSettings.MRUMaxItem = 2;
			try
			{
				InProcess.CaptureOutput(() => Array.ForEach(entries, e => ConnectionHelper.OpenConnection(e, OpenConnectionMode.Default)));
				Assert.Equal(new[] { entries[2].ID, entries[1].ID }, MruConnections.RecentConnections.Select(r => r.Connection.ID));
			}
			finally
			{
				AppConfig.ActionQueueSettings.MRUMaxItem = max;
			}
		}

		[Fact]
		public void VariablesOfTheEntryItsParentAndTheEnvironmentAreExpandedAndExported()
		{
			Connection parent = New(ConnectionType.SSHShell, "gateway", "gateway.lab.test");
			Connection child = New(ConnectionType.SSHShell, "web01", "$NAME$.lab.test");
			child.Name = "web01";
			child.HostUserName = "alice";
			child.MetaInformation.CustomField1Value = "rack 4 & 5";
			parent.Children = new[] { child };
			Save(parent);
			child = ConnectionHelper.FindConnectionById(parent.ID, null).Children[0];

			Assert.Equal("alice@web01.lab.test rack 4 & 5 gateway.lab.test " + Environment.GetEnvironmentVariable("HOME"),
				VariableExpander.ExpandVariables("$USERNAME$@$HOST$ $CUSTOM_FIELD1$ $PARENT_HOST$ %HOME%", false, false, child));
			Assert.True(VariableExpander.ContainsAnyVariable("%HOME%"));
			Assert.False(VariableExpander.ContainsAnyVariable("plain text"));
			VariableExpander.ExportVariables();
			Assert.Contains("Default,$HOST$,Host of the entry", File.ReadAllLines(Path.Combine(Path.GetTempPath(), "Variables.csv")));
		}

		[Fact]
		public void QuickConnectBuildsAnEntryOfTheTypeNamedAndKeepsTheHostInTheHistory()
		{
			string output = InProcess.CaptureOutput(() => Assert.True(QuickConnectHelper.OpenQuickConnect("quick.test", "alice", null, "RDP", OpenConnectionMode.Default)));
			output += InProcess.CaptureOutput(() => Assert.False(QuickConnectHelper.OpenQuickConnect("quick.test", null, null, Guid.NewGuid().ToString(), OpenConnectionMode.Default)));

			Assert.Contains("(RDP) session \"quick.test\"", output);
			Assert.Contains(ErrorMessages.UnableToFindTheSelectedTemplate, output);
			Assert.Equal("quick.test", AppConfig.ActionQueueSettings.QuickConnect[0]);
		}

		[Fact]
		public void PuttyEntryIsConvertedToATerminalEntryAndBack()
		{
			Connection putty = New(ConnectionType.Putty, "router");
			putty.Putty.Host = "127.0.0.1";
			putty.Putty.Port = 2222;
			string[] forwards = { "web:80", "8080:web:80", "127.0.0.1:9000:db:5432" };
			putty.Putty.PortFowardingArray = forwards;
			putty.Putty.TelnetEncoding = "UTF-8";
			Save(putty);
			ConvertPuttyRebexToTerminalAction toTerminal = new ConvertPuttyRebexToTerminalAction();
			ConvertTerminalToPuttyRebexAction toPutty = new ConvertTerminalToPuttyRebexAction();

			BatchActionArgs args = Answer("Terminal_SSH2\n", () => toTerminal.CreateContext(new[] { putty }));
			Assert.Equal(BatchActionResultStatus.Success, Answer(string.Empty, () => toTerminal.Perform(putty, args)).Status);
			Connection terminal = Reload(putty);
			Assert.Equal(ConnectionType.SSHShell, terminal.ConnectionType);
			Assert.Equal(TerminalEncoding.Utf8, terminal.Terminal.Encoding);
			Assert.True(toPutty.IsApplicable(terminal, args));

			args = Answer(string.Empty, () => toPutty.CreateContext(new[] { terminal }));
			Answer(string.Empty, () => toPutty.Perform(terminal, args));
			Connection back = Reload(putty);
			Assert.Equal(ConnectionType.Putty, back.ConnectionType);
			Assert.Equal(1, back.SubMode);
			Assert.Equal(2222, back.Putty.Port);
			Assert.Equal(forwards, back.Putty.PortFowardingArray);
		}

		[Fact]
		public void ScriptIsSentLineByLineToANewTerminalSessionOfTheEntry()
		{
			Connection entry = New(ConnectionType.SSHShell, "scripted", "127.0.0.1");
			Assert.False(ConnectionHelpers.SendScriptToTerminal(New(ConnectionType.RDPConfigured, "rdp"), new[] { "ls" }, 0));

			InProcess.CaptureOutput(() => Assert.True(ConnectionHelpers.SendScriptToTerminal(entry, new[] { "cd /tmp\nls -l" }, 0)));

			NSObject terminal = (NSObject)NativeSessions.Sessions.Last().Terminal;
			for (int i = 0; i < 50 && API.Messaging.SentTo(terminal.Handle).Count(m => m.StartsWith("send:")) < 2; i++)
			{
				System.Threading.Thread.Sleep(100);
			}
			Assert.Equal(new[] { "send: cd /tmp", "send: ls -l" }, API.Messaging.SentTo(terminal.Handle).Where(m => m.StartsWith("send:")));
			Assert.StartsWith(ErrorMessages.ErrorPasswordAuthenticationDenied, ConnectionHelpers.GetSshErrorMessage(SshTerminalConnectionEventCode.PasswordAuthenticationDenied, "x"));
		}

		[Fact]
		public void DetectedMacAddressOfTheHostIsSavedInTheMetaInformation()
		{
			string[] neighbour = File.ReadAllLines("/proc/net/arp").Skip(1).Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).First(parts => parts[2] != "0x0");
			Connection entry = New(ConnectionType.SSHShell, "gateway", neighbour[0]);
			entry.HostPassword = "wake 00-1a-2b-3c-4d-5e";
			Connection none = New(ConnectionType.SSHShell, "no mac", "127.0.0.1");
			none.HostPassword = "wake 00-1a-2b-3c-4d-5e";
			DetectMacAddressesAction action = new DetectMacAddressesAction();

			Assert.Equal(BatchActionResultStatus.Success, Answer(string.Empty, () => action.Perform(Save(entry), null)).Status);
			Assert.Equal(BatchActionResultStatus.SuccessWithWarning, Answer(string.Empty, () => action.Perform(Save(none), null)).Status);
			Assert.Equal(neighbour[3].ToUpperInvariant(), Reload(entry).MetaInformation.MAC);
		}

		[Fact]
		public void PrivateKeyOfALinkedEntryIsCopiedIntoTheEntry()
		{
			Connection key = New(ConnectionType.Credential, "key");
			key.Credentials.CredentialType = CredentialResolverConnectionType.SshKey;
			key.Credentials.PrivateKeyData = "KEY";
			Connection link = New(ConnectionType.Credential, "link");
			link.PrivateKeyConnectionID = key.ID.ToString();
			Connection entry = New(ConnectionType.SSHShell, "uses key");
			entry.PrivateKeyConnectionID = link.ID.ToString();
			Save(key);
			Save(link);

			new PrivateKeyConnectionHandler().MigratePrivateKey(entry);

			Assert.Equal("KEY", entry.Credentials.PrivateKeyData);
			Assert.Equal(string.Empty, entry.PrivateKeyConnectionID);
			Assert.False(PrivateKeyHelper.SupportsPrivateKey(entry));
		}

		[Fact]
		public void PendingNotificationsAreListedIgnoredByKindAndAnEditMovesTheEntry()
		{
			Connection expired = New(ConnectionType.SSHShell, "expired", "127.0.0.1");
			expired.MetaInformation.Expiration = DateTime.Now.AddDays(-1);
			Connection orphan = New(ConnectionType.SSHShell, "orphan", "127.0.0.1");
			orphan.CredentialConnectionID = Guid.NewGuid().ToString();
			Connection mine = New(ConnectionType.SSHShell, "mine", "127.0.0.1");
			mine.IsPrivate = true;
			Save(expired);
			Save(orphan);
			Save(mine);
			NotificationManager.RebuildPendingList();
			Func<string, ConnectionReference> pending = id => NotificationManager.PendingConnections.FirstOrDefault(r => r.DescriptorID == id);

			Assert.Equal(ConnectionDataSourceDestination.Alternate, pending("PrivateEntry").SourceDestination);
			NotificationManager.IgnoreNotification(pending("ExpiredEntry"));
			NotificationManager.IgnoreNotification(pending("MissingCredential"));
			Assert.Null(pending("ExpiredEntry"));
			Assert.NotNull(pending("MissingCredential"));
			Assert.False(Answer("n\n", () => NotificationManager.EditAndMoveConnection(pending("PrivateEntry"))));
			Assert.True(Answer("y\n", () => NotificationManager.EditAndMoveConnection(pending("PrivateEntry"))));
			AppConfig.ActionQueueSettings.IgnoredNotificationList.Clear();
		}

		[Fact]
		public void ReportIsWrittenWithItsStyleSheetAndHiddenPasswords()
		{
			Connection credential = New(ConnectionType.Credential, "report account");
			credential.Credentials.UserName = "admin";
			credential.Credentials.Password = "top-secret";
			Save(credential);
			string css = Path.Combine(InProcess.Home, "report.css");
			File.WriteAllText(css, "h2 { color: navy; }");
			AppConfig.ActionQueueSettings.Reports.Add(new ReportSetting { ReportID = new ReportProviderTwo().Id, CssFilename = css });
			string file = Path.Combine(InProcess.Home, "report.html");

			Answer("2\n" + file + "\n", () => { InProcess.CaptureOutput(ProviderRegistry.RunFirstProvider); return 0; });

			string report = File.ReadAllText(file);
			Assert.Contains("<style>h2 { color: navy; }</style>", report);
			Assert.Contains("report account", report);
			Assert.DoesNotContain("top-secret", report);
			Assert.StartsWith("1\t", new ResourceStrings().ReadText("Services$"));
		}

		[Fact]
		public void OnePasswordItemOfTheEntryIsReadFromTheDataFolder()
		{
			string folder = Path.Combine(InProcess.Home, "1Password.agilekeychain");
			Directory.CreateDirectory(Path.Combine(folder, "data", "default"));
			File.WriteAllText(Path.Combine(folder, "data", "default", "A1.1password"), "{\"uuid\":\"A1\",\"title\":\"Mail\",\"secureContents\":{\"fields\":[{\"designation\":\"username\",\"value\":\"alice\"},{\"designation\":\"password\",\"value\":\"pw\"}]}}");
			CredentialsConnection credentials = new CredentialsConnection { OnePasswordDatabase = folder, OnePasswordDatabasePassword = "master", OnePasswordName = "Mail" };

			OnePasswordManagement.KeychainItem item = Answer(string.Empty, () => new OnePasswordKeychainProvider().GetKeychainItem(credentials));

			Assert.Equal("alice", item.UserName);
			Assert.Equal("pw", item.Password);
			credentials.OnePasswordDatabase = Path.Combine(InProcess.Home, "missing");
			Assert.Null(Answer(string.Empty, () => new OnePasswordKeychainProvider().GetKeychainItem(credentials)));

			string later = Path.Combine(InProcess.Home, "later.agilekeychain");
			Assert.Null(Answer("typed\n", () => OnePasswordKeychainCache.OpenKeychain(later)));
			Directory.CreateDirectory(Path.Combine(later, "data", "default"));
			Assert.Null(Answer(string.Empty, () => OnePasswordKeychainCache.OpenKeychain(later)));

			credentials.OnePasswordDatabase = "%XDG_DATA_HOME%/../1Password.agilekeychain";
			Assert.Equal("alice", Answer(string.Empty, () => new OnePasswordKeychainProvider().GetKeychainItem(credentials)).UserName);
			credentials.OnePasswordAlwaysPromptForPassword = true;
			Assert.Equal("alice", Answer("master\n", () => new OnePasswordKeychainProvider().GetKeychainItem(credentials)).UserName);
		}

		private static Connection New(ConnectionType type, string name, string host = "")
		{
			Connection entry = ConnectionHelper.CreateConnection(type);
			entry.Name = name + " " + Guid.NewGuid().ToString("N");
			entry.Host = host;
			return entry;
		}

		private static Connection Save(Connection entry)
		{
			InProcess.CaptureOutput(() =>
			{
				ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, entry, ConnectionDataSourceDestination.Default, true);
				ConnectionHelper.RefreshDataSource();
			});
			return Reload(entry);
		}

		private static Connection Reload(Connection entry)
		{
			InProcess.CaptureOutput(() => ConnectionHelper.RefreshDataSource());
			return ConnectionHelper.FindConnectionById(entry.ID, null);
		}

		/// <summary>
		/// Runs the action with the given text as the standard input (its questions read their answers from it).
		/// </summary>
		private static T Answer<T>(string input, Func<T> action)
		{
			TextReader previous = Console.In;
			Console.SetIn(new StringReader(input));
			try
			{
				T result = default(T);
				InProcess.CaptureOutput(() => result = action());
				return result;
			}
			finally
			{
				Console.SetIn(previous);
			}
		}
	}
}

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.Security;
using MonoMac.WebKit;
using NativeBindings;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The Mac-only services and the native bindings, driven in-process on the MonoMac stand-in.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class MacTests
	{
		[Fact]
		public void OpeningAnSshEntryConnectsItsTerminalInATabAndClosingDisconnectsIt()
		{
			Connection connection = new Connection { Name = "box", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostPort = 2222, HostPassword = "pw" };
			NativeSessions.NativeSession session = null;
			InProcess.CaptureOutput(() => session = AppServices.SessionService.OpenConnection(connection, OpenConnectionMode.Tab) as NativeSessions.NativeSession);

			Assert.IsType<SshTerminal>(session.Terminal);
			Assert.Contains(session.Tab, NativeSessions.TabView.Items);
			session.Terminal.Send("ls");
			session.Close();

			string[] sent = API.Messaging.SentTo(((NSObject)session.Terminal).Handle);
			Assert.Equal(new[] { "setHostName: 127.0.0.1", "setPort: 2222", "setPassword: pw", "connect", "send: ls", "disconnect" }, sent.Where(m => !m.StartsWith("setEventDelegate:")).ToArray());
			Assert.DoesNotContain(session.Tab, NativeSessions.TabView.Items);
		}

		[Fact]
		public void TheNativeEventOfATerminalReachesItsSession()
		{
			Connection connection = new Connection { Name = "tel", ConnectionType = ConnectionType.Telnet, Host = "127.0.0.1" };
			NativeSessions.NativeSession session = null;
			string output = InProcess.CaptureOutput(() =>
			{
				session = (NativeSessions.NativeSession)NativeSessions.Open(connection);
				session.Events.PerformSelector(new Selector("connected"), null, 0);
				session.Close();
			});

			Assert.Equal(SessionStatus.Connected, session.Status);
			Assert.Contains("setPort: 23", API.Messaging.SentTo(((NSObject)session.Terminal).Handle));
			Assert.Contains("\"tel\": connected", output);
		}

		[Fact]
		public void AnRdpEntryHandsItsSettingsToTheRdpController()
		{
			Connection connection = new Connection { Name = "rdp", ConnectionType = ConnectionType.RDPConfigured, Host = "127.0.0.1" };
			connection.RDP.NetworkLevelAuthentication = true;
			NativeSessions.NativeSession session = NativeSessions.Open(connection);
			session.Close();

			string[] sent = API.Messaging.SentTo(session.Rdp.Handle);
			Assert.Contains("setStringSettingForIdentifier:withValue: 20 127.0.0.1", sent);
			Assert.Contains("setIntegerSettingForIdentifier:withValue: 19 3389", sent);
			Assert.Contains("setBooleanSettingForIdentifier:withValue: 1090 True", sent);
			Assert.Equal(new[] { "configure", "start", "rdpView", "stop" }, sent.Where(m => !m.Contains(":")).ToArray());
		}

		[Fact]
		public void NativeContainerTracksTheStatusItsViewReportsAndDisconnectsOnlyWhenConnected()
		{
			iTermViewController controller = null;
			NativeContainer container = new NativeContainer((owner, settings) => controller = new iTermViewController(owner, settings));
			int changes = 0;
			container.SessionStatusChanged += (sender, e) => changes++;

			container.Disconnect();
			container.PerformSelector(new Selector("sessionStatusChanged:"), new NSNumber((int)SessionStatus.Connected), 0);
			container.PerformSelector(new Selector("sessionStatusChanged:"), new NSNumber((int)SessionStatus.Connected), 0);
			container.Disconnect();

			Assert.Equal(SessionStatus.Connected, container.SessionStatus);
			Assert.Equal(1, changes);
			Assert.Equal(1, API.Messaging.SentTo(controller.Handle).Count(m => m == "disconnect"));
		}

		[Fact]
		public void KeychainStoresFindsUpdatesAndDeletesPasswords()
		{
			string target = "mac-test-" + Guid.NewGuid();
			string userName, password;

			Assert.True(KeyChainHelper.SaveCredential(target, "u", "first", "c", default(CredentialApi.CRED_PERSIST), default(CredentialApi.CRED_TYPE)));
			KeyChainHelper.SaveCredential(target, "u", "second", "c", default(CredentialApi.CRED_PERSIST), default(CredentialApi.CRED_TYPE));
			Assert.True(KeyChainHelper.TryGetCredential(target, out userName, out password));
			Assert.Equal("second", password);
			Assert.Equal("u", userName);
			Assert.NotEmpty(KeyChainHelper.GetItems());

			KeyChainHelper.Delete(target);
			Assert.False(KeyChainHelper.Exists(target));

			SecKeyChain.Add(new SecRecord(SecKind.InternetPassword) { ApplicationLabel = ApplicationHost.Application.ApplicationIdentifier, Server = target, Account = string.Empty, ValueData = NSData.FromString("web") });
			Assert.True(KeyChainHelper.TryGetCredential(target, out userName, out password));
			Assert.Equal("web", password);
		}

		[Fact]
		public void IdentityPanelIsGivenItsTrustPoliciesAsAnArray()
		{
			SFChooseIdentityPanel panel = new SFChooseIdentityPanel();
			NSMutableArray policies = new NSMutableArray();

			panel.Policies = policies;

			Assert.Contains("setPolicies: " + policies, API.Messaging.SentTo(panel.Handle));
		}

		[Fact]
		public void ClipboardServiceCopiesTextAndClearsItAfterTheDelay()
		{
			string unused = InProcess.Home;
			ConnectionService clipboard = new ConnectionService();
			AppConfig.ActionQueueSettings.ClearClipboardDelay = 1;

			Assert.True(clipboard.IsReadOnly("secret"));
			Assert.Equal("secret", ClipboardHelper.GetText());
			ClipboardHelper.Tick();
			Assert.Equal("secret", ClipboardHelper.GetText());
			ClipboardHelper.Tick();
			Assert.True(string.IsNullOrEmpty(ClipboardHelper.GetText()));
		}

		[Fact]
		public void ClipboardServiceLeavesWhatTheUserCopiedAfterTheSecret()
		{
			string unused = InProcess.Home;
			ConnectionService clipboard = new ConnectionService();
			AppConfig.ActionQueueSettings.ClearClipboardDelay = 1;

			Assert.True(clipboard.IsReadOnly("secret"));
			ClipboardHelper.CopyText("mine");
			Thread.Sleep(700);
			ClipboardHelper.Tick();
			Assert.Equal("mine", ClipboardHelper.GetText());
		}

		[Fact]
		public void TrialNotificationIsNotShownOutsideATrial()
		{
			string unused = InProcess.Home;
			new NotificationHandler().ClearAll();

			Assert.False(Edition.IsTrial);
			Assert.Empty(NSUserNotificationCenter.DefaultUserNotificationCenter.DeliveredNotifications);
		}

		[Fact]
		public void PlatformInfoComesFromThisMachine()
		{
			OsInfo info = new OsInfo();

			Assert.Equal(Environment.MachineName, info.MachineName);
			Assert.Equal(Environment.UserName, info.UserName);
			Assert.StartsWith("Mac OS X ", info.OsVersionDescription);
		}

		[Fact]
		public void DomHelpersFindDescendantsInDocumentOrderAndReadTheInputType()
		{
			DomDocument document = new DomDocument();
			DomHtmlElement form = (DomHtmlElement)document.AppendChild(new DomHtmlElement());
			DomHtmlInputElement user = (DomHtmlInputElement)form.AppendChild(new DomHtmlInputElement());
			DomHtmlInputElement submit = (DomHtmlInputElement)form.AppendChild(new DomHtmlInputElement());
			DomHtmlInputElement search = (DomHtmlInputElement)document.AppendChild(new DomHtmlInputElement());
			submit.SetAttribute("type", "submit");
			WebFrame main = new WebFrame(document, null);
			DomDocument inner = new DomDocument();
			DomHtmlInputElement framed = (DomHtmlInputElement)inner.AppendChild(new DomHtmlInputElement());
			new WebFrame(inner, main);

			Assert.Equal(new[] { user, submit, search }, document.Descendants<DomHtmlInputElement>().ToArray());
			Assert.Equal(new DomHtmlElement[] { form, user, submit, search }, document.Descendants<DomHtmlElement>().ToArray());
			Assert.Equal(new[] { user, submit, search, framed }, main.GetFrameElements<DomHtmlInputElement>().ToArray());
			Assert.Equal("submit", submit.GetInputValue());
			Assert.Equal("text", user.GetInputValue());
		}

		[Fact]
		public void ToTableCopiesColumnsAndRows()
		{
			DataTable source = new DataTable();
			source.Columns.Add("Name", typeof(string));
			source.Columns.Add("Port", typeof(int));
			source.Rows.Add("a", 22);

			SchemaDataTable table = source.ToTable(true);

			Assert.Equal(typeof(int), table.Columns["Port"].DataType);
			Assert.Equal(22, table.Rows[0]["Port"]);
			Assert.Same(source, table.OriginalDataTable);
		}

		[Fact]
		public void AppleScriptBatchActionReportsTheScriptResultForEachEntry()
		{
			string unused = InProcess.Home;
			AppleScriptBatchAction action = new AppleScriptBatchAction();
			Connection connection = new Connection { Name = "a" };

			ActionOutcome done = action.Perform(connection, new AppleScriptBatchAction.AppleScriptInput { Script = "return 1" });
			ActionOutcome missing = action.Perform(connection, new BatchActionArgs());

			Assert.Equal(BatchActionResultStatus.Success, done.Status);
			Assert.Equal(connection.ID, done.ConnectionId);
			Assert.Equal(BatchActionResultStatus.Error, missing.Status);
			Assert.Equal(ErrorMessages.NullParameter, missing.Message);
		}

		[Fact]
		public void EventUnionLaysEveryPayloadAtOffsetZero()
		{
			EventDataEntry entry = new EventDataEntry { TypeCode = 1 };
			entry.Payload.PointerData.X = 0x01020304;

			Assert.Equal(IntPtr.Zero, Marshal.OffsetOf(typeof(EventDataUnion), "KeyboardData"));
			Assert.Equal(IntPtr.Zero, Marshal.OffsetOf(typeof(EventDataUnion), "MouseData"));
			Assert.Equal(0x0304, entry.Payload.KeyboardData.KeyCode);
		}

		[Fact]
		public void AMacroWithItsTokensAndSubstitutionsBecomesTheKeysSent()
		{
			Connection connection = new Connection { Name = "vnc", ConnectionType = ConnectionType.VNC, Host = "127.0.0.1", HostUserName = "alice", HostDomain = "LAB", UserNameFormat = ConnectionUserNameFormat.Username, HostPassword = "p%s" };
			connection.Events.AfterConnectionTypingMacroPassword = "mp";
			string[] expected = { "sendKeys: LAB\\alice", "sendKey:modifiers:isDown: 48 0 True", "sendKey:modifiers:isDown: 48 0 False", "sendKeys: p", "sendKeys: %", "sendKeys: s", "sendKey:modifiers:isDown: 48 131072 True", "sendKey:modifiers:isDown: 48 131072 False", "sendKey:modifiers:isDown: 96 0 True", "sendKey:modifiers:isDown: 96 0 False", "sendKeys: mp", "sendKey:modifiers:isDown: 36 0 True", "sendKey:modifiers:isDown: 36 0 False" };

			Assert.Equal(expected, RunMacro("$DOMAIN$\\$USERNAME${TAB}$PASSWORD$+{TAB}{F5}$MACRO_PASSWORD${ENTER}", connection, expected.Length));
		}

		[Fact]
		public void AMacroWhoseWindowIsNotFoundAsksAndTypesTheRestWhereTheFocusIs()
		{
			TextReader input = Console.In;
			Console.SetIn(new StringReader(string.Empty));
			string[] sent = null;
			string output = InProcess.CaptureOutput(() => sent = RunMacro("{WINDOW:Nowhere}x", null, 1));
			Console.SetIn(input);

			Assert.Contains(string.Format(ErrorMessages.UnableToFindAWindowContainingTheTitleX, "Nowhere"), output);
			Assert.Equal(new[] { "sendKeys: x" }, sent);
		}

		[Fact]
		public void AMacroOfAnEntryOpenedInTheRdpViewIsTypedByTheView()
		{
			Connection connection = new Connection { Name = "rdp", ConnectionType = ConnectionType.RDPConfigured, Host = "127.0.0.1", HostUserName = "bob" };
			NativeSessions.NativeSession session = NativeSessions.Open(connection);
			new ConnectionProxy().OpenConnection("$USERNAME${ENTER}", 0, 0, connection, true);
			session.Close();

			Assert.Contains("sendKeystrokes: bob{ENTER}", API.Messaging.SentTo(session.Rdp.Handle));
		}

		/// <summary>
		/// Runs the macro of the entry as the program does, and gives the messages the native keystroke injector then received.
		/// </summary>
		private static string[] RunMacro(string macro, Connection connection, int count)
		{
			string unused = InProcess.Home;
			IntPtr injector = ((KeyboardSender)TypingMacros.Keyboard).Helper.Handle;
			int before = API.Messaging.SentTo(injector).Length;
			new ConnectionProxy().OpenConnection(macro, 0, 0, connection, true);
			for (int wait = 0; wait < 100 && API.Messaging.SentTo(injector).Length < before + count; wait++)
			{
				Thread.Sleep(50);
			}

			Thread.Sleep(100);
			return API.Messaging.SentTo(injector).Skip(before).ToArray();
		}
	}
}

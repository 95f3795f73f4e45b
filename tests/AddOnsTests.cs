using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Daldevel.PasswordBoxManagement;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using MonoMac.WebKit;
using Newtonsoft.Json.Linq;
using RemoteDesktopManager.AddOn;
using RemoteDesktopManager.AddOn.SecureCRTAddOn;
using RemoteDesktopManager.AddOn.VPNAddOn;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// Add-ons, the browser extension link, web autofill, password managers, Active Directory and Intel AMT.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class AddOnsTests
	{
		private const string LoginPage = "<html><head><script>var x = '<input>';</script></head><body><form id=\"login\" action=\"/login\" method=\"post\">"
			+ "<input type=\"text\" id=\"user\" name=\"user\"><br><input type=\"password\" id=\"pass\" name=\"pass\"><input type=\"submit\" id=\"go\" value=\"Sign in\"></form></body></html>";

		private static readonly byte[] Key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();

		public AddOnsTests()
		{
			Directory.CreateDirectory(InProcess.Home);
		}

		#region Add-ons

		[Fact]
		public void CataloguesListEachAddOnWithItsDescription()
		{
			BaseSessionAddOn3[] sessions = AppServices.SessionAddOns.Entries.OfType<SessionAddOnWrapper>().Select(w => w.SessionAddOn).ToArray();
			string[] vpns = AppServices.VpnAddOns.Entries.Select(e => e.Name).ToArray();

			Assert.Equal(new[] { "SecureCRT", "Explorer", "Azure Storage Explorer", "Office Documents", "PDF Document", "Visio Document", "VMWare (RDM)", "Text Document" }, sessions.Select(a => a.Name));
			BaseSessionAddOn3 visio = sessions.Single(a => a.Name == "Visio Document");
			Assert.Equal(new[] { "Addon to view Visio documents.", "File", "document,visio", "DocumentVisioSmall" }, new[] { visio.AddOnDescription, visio.ConnectionCategory.ToString(), string.Join(",", visio.Keywords), visio.SmallImage.Key });
			Assert.Equal(new[] { "pdf", "document" }, sessions.Single(a => a.Name == "PDF Document").Keywords);
			Assert.Equal(new[] { "Cisco AnyConnect VPN", "TheGreenBow VPN" }, vpns);
		}

		[Fact]
		public void ExplorerEntryOfAnEntriesFileOpensItsFolderInExplorer()
		{
			string bin = Path.Combine(Path.GetTempPath(), "rdm-explorer-" + Guid.NewGuid().ToString("N"));
			string folder = Path.Combine(bin, "share");
			Directory.CreateDirectory(folder);
			string script = WriteScript(Path.Combine(bin, "explorer.exe"));
			string file = Path.Combine(bin, "explorer.rdm");
			File.WriteAllText(file, "<ArrayOfConnection><Connection><Name>Share</Name><ConnectionType>AddOn</ConnectionType><ConnectionSubType>e8057c05-b2e9-4b04-bddf-ef61d6992128</ConnectionSubType><Host>" + folder + "</Host></Connection></ArrayOfConnection>");
			string path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
			try
			{
				using (ProgramRunner runner = new ProgramRunner().Run(file))
				{
					Assert.Equal(0, runner.ExitCode);
					Assert.Equal(folder, WaitForFile(script + ".args"));
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(bin, true);
			}
		}

		[Fact]
		public void SecureCrtEntryStartsSecureCrtOnItsSessionAndReadsTheSessionHost()
		{
			string folder = Path.Combine(InProcess.Home, "securecrt");
			Directory.CreateDirectory(Path.Combine(folder, "Sessions"));
			File.WriteAllText(Path.Combine(folder, "Sessions", "lab.ini"), "S:\"Protocol Name\"=SSH2\nS:\"Hostname\"=server1.lab\n");
			string script = WriteScript(Path.Combine(folder, "SecureCRT.exe"));
			CustomInstallationPath install = new CustomInstallationPath { Name = "SecureCRT", Path = folder };
			AppConfig.ActionQueueSettings.ExecutableOverrideList.Add(install);
			Connection entry = new Connection { Name = "Lab", ConnectionType = ConnectionType.AddOn, ConnectionSubType = "20316338-514c-47f4-9892-8b4b35eb0ec1", HostUserName = "alice", HostPassword = "pa ss" };
			entry.AddOnParameters = "<SecureCRTConfiguration><SessionName>lab</SessionName><SharedSessionsDirectory>" + folder + "</SharedSessionsDirectory></SecureCRTConfiguration>";
			try
			{
				InProcess.CaptureOutput(() => ConnectionHelper.OpenConnection(entry, OpenConnectionMode.FromLocal));

				Assert.Equal("ssh /cfgpath " + folder + " /s lab /l alice /pw pa ss", WaitForFile(script + ".args"));
				Assert.Equal("server1.lab", new SecureCRTAddOn().GetHost(entry.AddOnParameters));
			}
			finally
			{
				AppConfig.ActionQueueSettings.ExecutableOverrideList.Remove(install);
			}
		}

		[Fact]
		public void CiscoAnyConnectKeepsItsSettingsAndReportsItsApplicationMissing()
		{
			CiscoAnyConnectVPNAddOn addOn = new CiscoAnyConnectVPNAddOn();
			string parameters = addOn.SetPassword(addOn.SetUserName(addOn.SetHost(string.Empty, "vpn.lab"), "alice"), "pw");
			HostAvailabilityResult opened = new HostAvailabilityResult();

			string output = InProcess.CaptureOutput(() => opened = addOn.Open(parameters));

			Assert.Equal(new[] { "vpn.lab", "alice", "pw" }, new[] { addOn.GetHost(parameters), addOn.GetUserName(parameters), addOn.GetPassword(parameters) });
			Assert.Null(opened);
			Assert.Contains("Cisco AnyConnect VPN", output);
		}

		[Fact]
		public void AddOnInfoRoundTripsThroughXml()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(AddOnInfo));
			AddOnInfo info = new AddOnInfo { AddOnID = Guid.NewGuid(), Name = "PDF Document", LanguageID = "EN", IsEnterpriseOnly = true, Type = AddOnInfo.AddOnType.SessionAddOn, ImageSmallBytes = new byte[] { 1, 2 } };
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, info);

			AddOnInfo read = (AddOnInfo)serializer.Deserialize(new StringReader(writer.ToString()));

			Assert.Equal(new object[] { info.AddOnID, "PDF Document", "EN", true, AddOnInfo.AddOnType.SessionAddOn, "PDFDocument.html" }, new object[] { read.AddOnID, read.Name, read.LanguageID, read.IsEnterpriseOnly, read.Type, read.TrackPageView });
			Assert.NotNull(read.ImageSmall);
		}

		#endregion

		#region Browser extension link

		[Fact]
		public void RunningProgramAnswersTheBrowserExtensionOnThePortOfItsSettings()
		{
			int port = FreePort();
			using (ProgramRunner runner = new ProgramRunner())
			{
				string settings = Path.Combine(runner.DataFolder, "RemoteDesktopManager.cfg");
				Directory.CreateDirectory(runner.DataFolder);
				File.WriteAllText(settings, "<ApplicationSettings><BrowserExtensionPort>" + port + "</BrowserExtensionPort></ApplicationSettings>");
				runner.Start();
				Assert.True(runner.WaitForOutput("is running"));

				JObject answer = Send(port, Command(RequestType.GetInfo, Guid.NewGuid().ToString(), null));
				runner.End();

				Assert.Equal("GetInfo", (string)answer["RequestType"]);
				Assert.Null(answer["Success"]);
			}
		}

		[Fact]
		public void LinkIsNotStartedWhenTheSettingsDisableIt()
		{
			AppConfig.ActionQueueSettings.DisableHttpLinker = true;
			try
			{
				Assert.False(new Linker().DoKeyExists());
			}
			finally
			{
				AppConfig.ActionQueueSettings.DisableHttpLinker = false;
			}
		}

		[Fact]
		public void BrowserExtensionPairsAndGetsTheCredentialsOfItsPage()
		{
			string url = SaveWebEntry("alice", "s3cret");
			WithLink("y\n", port =>
			{
				string id = Pair(port);
				JObject credentials = Send(port, Command(RequestType.GetCredentials, id, "Url", url));
				JObject forged = Send(port, new JObject { ["RequestType"] = RequestType.GetCredentials, ["Id"] = id, ["Nonce"] = "AAAAAAAAAAAAAAAAAAAAAA==", ["Verifier"] = "AAAAAAAAAAAAAAAAAAAAAA==" });
				bool registered = System.Runtime.Remoting.RemotingConfiguration.GetRegisteredWellKnownServiceTypes().Any(t => t.ObjectType == typeof(Linker) && t.ObjectUri == "RemoteDesktopManager4-HttpBrowserLinkService");

				Assert.Equal(new[] { "alice", "s3cret" }, Credentials(credentials).Single());
				Assert.Empty(forged["Entries"]);
				Assert.True(registered);
				Assert.Equal(new[] { "alice", "s3cret" }, new Linker().GetPublicKeyEntries(url));
			});
		}

		[Fact]
		public void BrowserExtensionSavesNewCredentialsAndUpdatesAnEntryOnceConfirmed()
		{
			string url = SaveWebEntry("alice", "old");
			string host = new Uri(url).Host;
			WithLink("y\ny\n", port =>
			{
				string id = Pair(port);
				JObject found = Send(port, Command(RequestType.GetCredentials, id, "Url", url));
				string uuid = Decrypt((string)found["Entries"][0]["Uuid"], (string)found["Nonce"]);

				Send(port, Command(RequestType.SaveCredentials, id, "Url", url, "Login", "alice", "Password", "new", "Uuid", uuid));
				Send(port, Command(RequestType.SaveCredentials, id, "Url", "https://mail." + host + "/", "Login", "bob", "Password", "pw"));

				Assert.Equal(new[] { "alice", "new" }, Credentials(Send(port, Command(RequestType.GetCredentials, id, "Url", url))).Single());
				ConnectionHelper.RefreshDataSource();
				Connection saved = ConnectionHelper.FlattenedConnections.Single(c => c.Name == "mail." + host + " - bob");
				Assert.Equal(new[] { "bob", "pw" }, new[] { saved.DataEntry.UserName, saved.DataEntry.Password });
			});
		}

		#endregion

		#region Web autofill

		[Fact]
		public void LoginFormOfAPageIsFoundFilledAndSubmitted()
		{
			int port = FreePort();
			List<string> posted = new List<string>();
			using (Serve(port, r => r.HttpMethod == "POST" ? Posted(posted, r) : LoginPage))
			{
				string url = "http://127.0.0.1:" + port + "/";
				WebView view = new WebView();
				WebExtensions.SetMainFrameUrl(view, url);
				AutofillDiscoveryResult found = LoginFormLocator.FindLoginForm(view.MainFrame, new Connection { WebBrowserUrl = url });
				bool byIds = Fill(view, url, new LoginFormConfig { UserName = "alice", Password = "s3cret", FormId = "login", UserNameControlId = "user", PasswordControlId = "pass", SubmitControlId = "go", AutoSubmit = true });
				bool byPlace = Fill(view, url, new LoginFormConfig { UserName = "bob", Password = "pw", UserNameControlId = "ID", PasswordControlId = "NEXTTEXT", SubmitControlId = "DOCUMENT", AutoSubmit = true });

				Assert.Equal(new[] { "login", "user", "pass", "go" }, new[] { found.FormId, found.UserNameControlId, found.PasswordControlId, found.SubmitControlId });
				Assert.True(byIds && byPlace);
				Assert.Equal(new[] { "user=alice&pass=s3cret", "user=bob&pass=pw" }, posted);
			}
		}

		[Fact]
		public void PageThatCannotBeLoadedIsReportedByTheDiscovery()
		{
			WebView view = new WebView();
			WebExtensions.SetMainFrameUrl(view, "http://127.0.0.1:" + FreePort() + "/");
			ActionOutcome outcome = new ActionOutcome();

			Assert.False(LoginFormLocator.FindLoginForm(view.MainFrame, new Connection { WebBrowserUrl = view.MainFrameUrl }, outcome).Discovered);
			Assert.Equal(ErrorMessages.CouldNotLoadTheHTMLDocument, outcome.Message);
		}

		[Fact]
		public void AutofillBatchActionsSaveTheFieldsOfTheLoginFormOnTheEntry()
		{
			int port = FreePort();
			using (Serve(port, r => LoginPage))
			{
				Connection entry = new Connection { Name = "Autofill", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = "http://127.0.0.1:" + port + "/" };
				ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, entry, ConnectionDataSourceDestination.Default, true);
				ConnectionHelper.RefreshDataSource();

				ActionOutcome discovered = null;
				InProcess.CaptureOutput(() => discovered = new AutoDiscoverAutofillWebAction().Perform(entry, null));
				ConnectionHelper.RefreshDataSource();
				WebBrowserConnection found = ConnectionHelper.FindConnectionById(entry.ID, null).Web;
				string[] foundIds = { found.FormId, found.UserNameControlId, found.PasswordControlId, found.SubmitControlId };
				InProcess.CaptureOutput(() => new AutomaticAutofillWebAction().Perform(entry, null));
				ConnectionHelper.RefreshDataSource();
				WebBrowserConnection automatic = ConnectionHelper.FindConnectionById(entry.ID, null).Web;

				Assert.Equal(BatchActionResultStatus.OK, discovered.Status);
				Assert.Equal(new[] { "login", "user", "pass", "go" }, foundIds);
				Assert.Equal(new[] { "ID", "NEXTTEXT" }, new[] { automatic.UserNameControlId, automatic.PasswordControlId });
			}
		}

		[Fact]
		public void WebHelpersDownloadPostAndCheckTheSizeAndModificationOfAFile()
		{
			int port = FreePort();
			DateTime modified = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
			List<string> posted = new List<string>();
			using (Serve(port, r => r.HttpMethod == "POST" ? Posted(posted, r) : r.Headers["If-Modified-Since"] != null ? null : "content", modified))
			{
				string url = "http://127.0.0.1:" + port + "/file.txt";
				DateTime last = DateTime.MinValue;
				DownloadResult first = LoginFormFiller2.DownloadIfModified(url, ref last);
				DownloadResult second = LoginFormFiller2.DownloadIfModified(url, ref last);

				Assert.Equal(7, LoginFormFiller2.GetRemoteFileSize(url));
				Assert.Equal("content", Encoding.UTF8.GetString(first.ByteArray));
				Assert.Equal(modified, last.ToUniversalTime());
				Assert.Equal(HttpStatusCode.NotModified, second.HttpResponse.StatusCode);
				Assert.Equal("content", LoginFormFiller2.DownloadString(url));
				HttpWebResponse answer = LoginFormFiller2.PostData(url, "a=1&b=2");
				Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
				Assert.Equal("ok", new StreamReader(answer.GetResponseStream()).ReadToEnd());
				Assert.Equal(new[] { "a=1&b=2" }, posted);
				Assert.Equal(-1, LoginFormFiller2.GetRemoteFileSize("http://127.0.0.1:" + FreePort() + "/"));
			}
		}

		#endregion

		#region Password managers, Active Directory, Intel AMT

		[Fact]
		public void PasswordManagerProSendsTheAuthTokenAndGivesTheAccountAndItsPassword()
		{
			int port = FreePort();
			using (Serve(port, r => r.QueryString["AUTHTOKEN"] != "tok" ? "{'operation':{'result':{'status':'Failed','message':'Invalid AUTHTOKEN'}}}"
				: r.Url.AbsolutePath.EndsWith("/301/accounts") ? "{'operation':{'result':{'status':'Successful'},'details':{'accounts':[{'accountID':'601','accountName':'sa'}]}}}"
				: r.Url.AbsolutePath.EndsWith("/resources/301/accounts/601/password") ? "{'operation':{'result':{'status':'Successful'},'details':{'password':'Db-Pa55'}}}"
				: "{'operation':{'result':{'status':'Failed','message':'No such resource'}}}"))
			{
				CredentialsConnection entry = new CredentialsConnection { PMProWebUrl = "http://127.0.0.1", PMProPort = port, PMProAuthToken = "tok", PMProResourceID = "301", PMProAccountID = "601" };
				CredentialFacade facade = new CredentialFacade();
				string[] found = { facade.GetUsername(entry), facade.GetPassword(entry) };
				entry.PMProAuthToken = "other";
				string refused = "set";
				string output = InProcess.CaptureOutput(() => refused = facade.GetPassword(entry));

				Assert.Equal(new[] { "sa", "Db-Pa55" }, found);
				Assert.Null(refused);
				Assert.Contains("Invalid AUTHTOKEN", output);
			}
		}

		[Fact]
		public void PasswordBoxVaultThatRefusesTheSignInIsNotLoaded()
		{
			PasswordBoxVaultService vault = new PasswordBoxVaultService();
			CredentialsConnection entry = new CredentialsConnection { PasswordBoxAccountName = "alice@example.com", PasswordBoxAlwaysPromptForPassword = true };

			string output = WithInput("typed passphrase\n", () => vault.OpenVault(entry));

			Assert.False(vault.IsVaultLoaded);
			Assert.True(string.IsNullOrEmpty(entry.PasswordBoxPassword));
			Assert.Contains(ErrorMessages.PasswordBoxExceptionMessage_InvalidResponse, output);
			Account account;
			Assert.Throws<InvalidOperationException>(() => vault.TryGetAccount("id", out account));
		}

		[Fact]
		public void AuthAnvilWithoutItsServerStaysDisconnected()
		{
			string certificate = Path.Combine(InProcess.Home, "aaps.cer");
			File.WriteAllBytes(certificate, Convert.FromBase64String("MIIBcjCCARmgAwIBAgIUcsfYsgh4EpR2m2qAuVnhsFgwcuYwCgYIKoZIzj0EAwIwDzENMAsGA1UEAwwEYWFwczAeFw0yNjEyMTAyMDUzMjhaFw0zNjEyMDcyMDUzMjhaMA8xDTALBgNVBAMMBGFhcHMwWTATBgcqhkjOPQIBBggqhkjOPQMBBwNCAATHhHLGrfR6Thf27XRqKyTgthqdhha2cwYvCTKJpPgpTC9tJZI6yiNbM5wtO4e9+SSMyh0UypW6FEbOb3ErsuDso1MwUTAdBgNVHQ4EFgQU4WJ+nNg5K8SWTS/igwpENQJcl/wwHwYDVR0jBBgwFoAU4WJ+nNg5K8SWTS/igwpENQJcl/wwDwYDVR0TAQH/BAUwAwEB/zAKBggqhkjOPQQDAgNHADBEAiAFn5I6185RcEPLUynR/ZI5LFOBn+7ovo+m96E3H1K/8QIgbaVnqPw9e3H5mwWo77O390teBglzt4pKZGWM3ot6Isc="));
			CredentialsConnection entry = new CredentialsConnection { AuthAnvilPasswordServerWebUrl = "http://127.0.0.1:" + FreePort() + "/AAPS.svc", AuthAnvilPasswordServerCertificatePathMac = certificate, AuthAnvilPasswordServerUsername = "alice", AuthAnvilPasswordServerPassword = "pw" };
			AuthAnvilPasswordProvider provider = null;

			string output = InProcess.CaptureOutput(() => provider = new AuthAnvilPasswordProvider(entry));

			Assert.Contains(ErrorMessages.UnableToConnectToTheSpecifiedURL, output);
			Assert.False(provider.IsConnected);
			Assert.Empty(provider.GetPasswordList());
		}

		[Fact]
		public void UserNamesAreFormattedForEachFormAndGroupsNeedADirectory()
		{
			UserNameService service = new UserNameService();
			string user, domain;

			Assert.Equal(new[] { "LAB\\alice", "alice@LAB", "alice" }, new[] { ConnectionUserNameFormat.DomainBackSlashUsername, ConnectionUserNameFormat.AtSignFormat, ConnectionUserNameFormat.Username }.Select(f => UserNameHelper.FormatUserNameForDomain("alice", "LAB", f)));
			Assert.Equal(new[] { "LAB\\alice", "LAB\\alice" }, new[] { service.QualifyUserName("alice", "LAB"), UserNameHelper.FormatUserNameForDomain("OLD\\alice", "LAB", ConnectionUserNameFormat.DomainBackSlashUsername) });
			Assert.True(service.TryParseUserName("alice@lab.local", out user, out domain) && user == "alice" && domain == "lab.local");
			Assert.False(service.TryParseUserName("LAB\\alice@lab.local", out user, out domain));
			Assert.Null(InProcessResult(() => UserNameHelper.GetUserGroups("127.0.0.1:" + FreePort(), "LAB", "alice", "pw")));
		}

		[Fact]
		public void IntelAmtIsRefusedWhileUnlicensedAndPostsThePowerStateBehindTheCheck()
		{
			List<string> requests = new List<string>();
			using (HttpListener device = new HttpListener())
			{
				device.Prefixes.Add("http://127.0.0.1:16992/");
				device.Start();
				new Thread(() => AnswerAmt(device, requests)) { IsBackground = true }.Start();
				Connection entry = new Connection { Name = "Server", ConnectionType = ConnectionType.IntelAMT, Host = "127.0.0.1" };
				entry.Intel.Host = "127.0.0.1";
				entry.Intel.Username = "admin";
				entry.Intel.Password = "pw";

				string output = InProcess.CaptureOutput(() => IntelAmtPowerCommands.PowerOn(entry, null));
				Assert.Contains("only available in the Ultimate edition", output);
				Assert.Empty(requests);

				Type closure = typeof(IntelAmtPowerCommands).GetNestedTypes(System.Reflection.BindingFlags.NonPublic).Single(t => t.GetField("connection") != null);
				object work = Activator.CreateInstance(closure);
				closure.GetField("connection").SetValue(work, entry);
				closure.GetField("command").SetValue(work, IntelAMTPowerCommand.HardCycle);
				closure.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Single(m => m.Name.Contains("SendPowerCommand")).Invoke(work, null);

				Assert.Equal(new[] { "GET /remote.asp ", "POST /remoteform t=f00d&amt_html_rc_radio_group=3&amt_html_rc_confirm=1" }, requests);
			}
		}

		#endregion

		#region Helpers

		private static void AnswerAmt(HttpListener device, List<string> requests)
		{
			while (device.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = device.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}

				string authorization = context.Request.Headers["Authorization"] ?? string.Empty;
				if (!authorization.StartsWith("Digest username=\"admin\"", StringComparison.Ordinal))
				{
					context.Response.StatusCode = 401;
					context.Response.AddHeader("WWW-Authenticate", "Digest realm=\"Digest:AMT\", nonce=\"6d6f636b\", qop=\"auth\"");
					context.Response.Close();
					continue;
				}

				requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
				byte[] page = Encoding.UTF8.GetBytes("<form action=\"/remoteform\"><input type=hidden name=t value=\"f00d\"></form>");
				context.Response.OutputStream.Write(page, 0, page.Length);
				context.Response.Close();
			}
		}

		private static object InProcessResult(Func<object> call)
		{
			object result = "unset";
			InProcess.CaptureOutput(() => result = call());
			return result;
		}

		private static bool Fill(WebView view, string url, LoginFormConfig config)
		{
			WebExtensions.SetMainFrameUrl(view, url);
			bool submitted;
			return LoginFormFiller.TryFillLoginForm(view, config, false, out submitted) && submitted;
		}

		private static string Posted(List<string> posted, HttpListenerRequest request)
		{
			lock (posted)
			{
				posted.Add(new StreamReader(request.InputStream).ReadToEnd());
			}

			return "ok";
		}

		private static string WriteScript(string path)
		{
			File.WriteAllText(path, "#!/bin/sh\necho \"$*\" > \"$0.args\"\n");
			System.Diagnostics.Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
			return path;
		}

		private static string WaitForFile(string path)
		{
			for (int i = 0; i < 100 && !File.Exists(path); i++)
			{
				Thread.Sleep(100);
			}

			Thread.Sleep(100);
			return File.ReadAllText(path).Trim();
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>
		/// A web server on 127.0.0.1 that answers each request with the text the function gives (304 Not Modified for
		/// none), its Last-Modified date set when one is given.
		/// </summary>
		private static HttpListener Serve(int port, Func<HttpListenerRequest, string> answer, DateTime? modified = null)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = listener.GetContext();
					}
					catch (HttpListenerException)
					{
						return;
					}

					string text = answer(context.Request);
					byte[] body = Encoding.UTF8.GetBytes(text ?? string.Empty);
					context.Response.StatusCode = text == null ? 304 : 200;
					if (modified.HasValue)
					{
						context.Response.Headers["Last-Modified"] = modified.Value.ToString("R");
					}

					context.Response.ContentLength64 = body.Length;
					if (context.Request.HttpMethod != "HEAD")
					{
						context.Response.OutputStream.Write(body, 0, body.Length);
					}

					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		private static string WithInput(string input, Action action)
		{
			TextReader standardInput = Console.In;
			Console.SetIn(new StringReader(input));
			try
			{
				return InProcess.CaptureOutput(action);
			}
			finally
			{
				Console.SetIn(standardInput);
			}
		}

		/// <summary>
		/// Saves a web entry offered to the browser extension, on a host of its own; gives its URL.
		/// </summary>
		private static string SaveWebEntry(string userName, string password)
		{
			string url = "http://intranet-" + Guid.NewGuid().ToString("N") + ".lab/login";
			Connection entry = new Connection { Name = "Intranet", ConnectionType = ConnectionType.WebBrowser, WebBrowserUrl = url, HostUserName = userName, HostPassword = password };
			entry.Web.EnableWebBrowserExtension = true;
			ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, entry, ConnectionDataSourceDestination.Default, true);
			ConnectionHelper.RefreshDataSource();
			return url;
		}

		/// <summary>
		/// Runs the test with the link started as the running program starts it, on a free port, the questions it asks
		/// answered from the input.
		/// </summary>
		private static void WithLink(string answers, Action<int> test)
		{
			int port = FreePort();
			AppConfig.ActionQueueSettings.BrowserExtensionPort = port;
			Linker linker = new Linker();
			Assert.True(linker.DoKeyExists());
			Linker.RegisterRemoting(typeof(Linker));
			try
			{
				WithInput(answers, () => test(port));
			}
			finally
			{
				linker.Terminate();
			}
		}

		private static string Pair(int port)
		{
			JObject answer = Send(port, Command(RequestType.GetEntries, null, null));
			Assert.True((bool)answer["Success"]);
			return (string)answer["Id"];
		}

		/// <summary>
		/// A request of the extension: its values encrypted with the key, the nonce as IV and the verifier proving the key.
		/// </summary>
		private static JObject Command(string type, string id, params string[] fields)
		{
			byte[] iv = Guid.NewGuid().ToByteArray();
			string nonce = Convert.ToBase64String(iv);
			JObject command = new JObject { ["RequestType"] = type, ["Nonce"] = nonce, ["Verifier"] = Encrypt(nonce, iv) };
			command[id == null ? "Key" : "Id"] = id ?? Convert.ToBase64String(Key);
			for (int i = 0; fields != null && i < fields.Length; i += 2)
			{
				command[fields[i]] = Encrypt(fields[i + 1], iv);
			}

			return command;
		}

		private static JObject Send(int port, JObject command)
		{
			using (WebClient client = new WebClient())
			{
				return JObject.Parse(client.UploadString("http://127.0.0.1:" + port + "/", command.ToString()));
			}
		}

		private static IEnumerable<string[]> Credentials(JObject answer)
		{
			string nonce = (string)answer["Nonce"];
			return answer["Entries"].Select(e => new[] { Decrypt((string)e["Login"], nonce), Decrypt((string)e["Password"], nonce) });
		}

		private static string Encrypt(string text, byte[] iv)
		{
			using (Aes aes = new AesManaged { Key = Key, IV = iv })
			{
				byte[] data = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}

		private static string Decrypt(string text, string nonce)
		{
			using (Aes aes = new AesManaged { Key = Key, IV = Convert.FromBase64String(nonce) })
			{
				byte[] data = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}

		#endregion
	}
}

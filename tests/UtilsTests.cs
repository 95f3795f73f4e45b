using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// The application services and utilities, in the test process as the program joins them.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class UtilsTests
	{
		[Fact]
		public void CountriesConvertNamesAndCodesAndGiveEmptyForUnknownOnes()
		{
			TextCatalogFacade countries = new TextCatalogFacade();

			Assert.Equal(247, countries.SharedValue.Count);
			Assert.Equal("CA", countries.Translate("canada"));
			Assert.Equal("Germany", countries.Normalize("de"));
			Assert.Equal(string.Empty, countries.Translate("Atlantis"));
			Assert.Equal(string.Empty, countries.Normalize("QQ"));
		}

		[Fact]
		public void LocalizationNamesValuesAndFallsBackForAnUnknownCulture()
		{
			LocalizationFacade localization = new LocalizationFacade();

			Assert.Equal("RDP configured", localization.FormatValue(ConnectionType.RDPConfigured));
			Assert.Equal("fr-CA", localization.GetCulture("fr-CA").Name);
			Assert.Equal(localization.FallbackCulture, localization.GetCulture("xx-unknown"));
		}

		[Fact]
		public void DurationsAndSizesAreWorded()
		{
			Assert.Equal("2 days 1 hour 3 mins 1 sec", DateTimeHumanizer.FormatDuration(2 * 86400 + 3600 + 3 * 60 + 1));
			Assert.Equal("1 day 5 secs", DateTimeHumanizer.FormatTimeBetween(new DateTime(2024, 1, 1), new DateTime(2024, 1, 2, 0, 0, 5)));
			Assert.Equal(CountryCodes.Overdue, DateTimeHumanizer.FormatTimeUntil(DateTime.Now.AddDays(-2)));
			Assert.Equal("1.50 MB", DateTimeHumanizer.FormatFileSize(1572864).Replace(',', '.'));
		}

		[Fact]
		public void OptionsComeFromTheSettingsFile()
		{
			string unused = InProcess.Home;
			OptionsFacade options = new OptionsFacade();
			options.PingTimeout = 4321;
			AppConfig.SaveSettings(true);
			options.PingTimeout = 1;

			options.RefreshOptions();

			Assert.Equal(4321, options.PingTimeout);
			Assert.Contains("<PingTimeout>4321</PingTimeout>", File.ReadAllText(AppPaths.SettingsFilePath));
		}

		[Fact]
		public void PublishedNotificationReachesOnlyCurrentSubscribers()
		{
			NotificationHub hub = new NotificationHub();
			string received = null;
			Subscriber subscriber = notification => received += notification.Title + ": " + notification.Message + ";";

			hub.Subscribe(subscriber);
			hub.Notify("Backup", "done", null);
			hub.Unsubscribe(subscriber);
			hub.Notify("Backup", "unheard", null);

			Assert.Equal("Backup: done;", received);
		}

		[Fact]
		public void LinkCarriesTargetLocaleAndTheQueryOfTheUrl()
		{
			string locale = ApplicationHost.Application.CurrentCultureName;

			Assert.Equal("https://help.example.com/page?target=RecentWindow&locale=" + locale + "&topic=rdp", LinkOpener.BuildLink("https://help.example.com/page?topic=rdp", "RecentWindow"));
		}

		[Fact]
		public void RdpOptionsConvertAndKeyboardLayoutsAreFoundByTheirKey()
		{
			PreferencesFacade preferences = new PreferencesFacade();

			Assert.Equal(24, preferences.ToColorDepth(ScreenColor.color24bit));
			Assert.Equal(2u, preferences.ToAuthCode(preferences.GetAuthLevel(2)));
			Assert.Equal(0x0C0C, preferences.ParseIndex("00000C0C"));
			Assert.Equal(new System.Globalization.CultureInfo("fr-CA").DisplayName, preferences.ReadValue("00000C0C"));
		}

		[Fact]
		public void ToolPathIsSavedAndDecidesWhetherTheDefaultRdpClientIsInstalled()
		{
			string unused = InProcess.Home;
			ApplicationInfo2 rdp = RemoteAppCatalog.DefaultApplication;
			string folder = Path.Combine(InProcess.Home, "Applications");
			WriteInfoPlist(Path.Combine(folder, "Microsoft Remote Desktop.app"), "10.9.5");
			try
			{
				ApplicationLocator.SetInstallationPath(rdp, folder, "/opt/rdp/client");

				Assert.True(ApplicationLocator.IsInstalled(rdp.Name));
				Assert.True(new PreferencesFacade().IsEnabled);
				Assert.Equal("/opt/rdp/client", ApplicationLocator.GetCustomExecutablePath(rdp.Name));
				Assert.Contains("<RDPInstallationPath>" + folder + "</RDPInstallationPath>", File.ReadAllText(AppPaths.SettingsFilePath));

				ApplicationLocator.SetInstallationPath(rdp, Path.Combine(folder, "missing"), null);

				Assert.False(ApplicationLocator.IsInstalled(rdp.Name));
				Assert.Null(ApplicationLocator.GetCustomExecutablePath(rdp.Name));
			}
			finally
			{
				ApplicationLocator.SetInstallationPath(rdp, string.Empty, null);
			}
		}

		[Fact]
		public void DefaultRdpClientBeforeVersionSixIsNotEnough()
		{
			string folder = Path.Combine(InProcess.Home, "OldApplications");
			WriteInfoPlist(Path.Combine(folder, "Microsoft Remote Desktop.app"), "2.1.1");
			try
			{
				ApplicationLocator.SetInstallationPath(RemoteAppCatalog.DefaultApplication, folder, null);

				Assert.False(new PreferencesFacade().IsEnabled);
			}
			finally
			{
				ApplicationLocator.SetInstallationPath(RemoteAppCatalog.DefaultApplication, string.Empty, null);
			}
		}

		[Fact]
		public void IconsComeFromTypeDescriptorsAndBundledImageFiles()
		{
			IconProvider icons = new IconProvider();
			string folder = AppPaths.BundledResourcesFolder;
			Directory.CreateDirectory(folder);
			WriteBitmap(Path.Combine(folder, "UtilsTest_32.bmp"), 48);
			WriteBitmap(Path.Combine(folder, "UtilsTest_16.bmp"), 16);
			try
			{
				Assert.Equal("RDPConfiguredLarge", icons.GetIcon(ConnectionType.RDPConfigured, string.Empty).Key);
				Assert.Equal("SSHShellSmall", icons.GetStatusIcon(ConnectionType.SSHShell, string.Empty).Key);
				Assert.Equal("BusinessLarge", icons.GetIcon(ContactConnectionType.Business, string.Empty).Key);

				ImageDocument large = (ImageDocument)IconCache.GetLargeImage("UtilsTest");
				Assert.Equal(32, large.Width);
				Assert.Null(IconCache.GetLargeImage("UtilsTestMissing"));
				IconCache.Reload();
				Assert.Contains(IconCache.GetEntries(), image => image.ImageName == "UtilsTest");
			}
			finally
			{
				File.Delete(Path.Combine(folder, "UtilsTest_32.bmp"));
				File.Delete(Path.Combine(folder, "UtilsTest_16.bmp"));
			}
		}

		[Fact]
		public void FreePortsSkipExcludedRangesReservedPortsAndPortsOfEntries()
		{
			string unused = InProcess.Home;
			Connection entry = new Connection { Name = "Port user", ConnectionType = ConnectionType.SSHShell, Host = "127.0.0.1", HostPort = 3395 };
			ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, entry, false);

			int[] ports = Catalog.GetFreePorts(3385, 3400, true, false, true, new[] { 3386 }, 30);

			Assert.Equal(Enumerable.Range(3385, 16).Except(new[] { 3386, 3389, 3395 }).OrderBy(port => port), ports.OrderBy(port => port));
			Assert.Equal(-1, Catalog.GetFreePort(3389, 3389, true, false, false));
		}

		[Fact]
		public void TcpConnectsToAListeningPortAndFailsInTimeOnAClosedOne()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			using (TcpClient client = new TimedTcpConnector("127.0.0.1", port, 2000).Connect())
			{
				Assert.True(client.Connected);
			}

			listener.Stop();
			DateTime start = DateTime.Now;
			Assert.Throws<SocketException>(() => new TimedTcpConnector("127.0.0.1", port, 2000).Connect());
			Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(2));
		}

		[Fact]
		public void DataSourceIdsAreRegisteredCheckedAndUnregistered()
		{
			DataSource2 dataSource = new Daldevel.RemoteDesktopManager.Business.DataSources.SQLiteConnectionDataSource { Name = "Ids" };
			IdRegistryAdapter registry = new IdRegistryAdapter();

			Assert.True(ConnectionIdRegistry.Register(dataSource));
			Assert.True(registry.Contains(dataSource));
			registry.Unregister(dataSource);
			Assert.False(registry.Contains(dataSource));
			Assert.Equal(46, ResourceKeys.Keys.Length);
		}

		[Fact]
		public void ComponentLicencesAndSecurityProvidersAreListed()
		{
			LogSourceAdapter providers = new LogSourceAdapter();

			Assert.Equal(10, OpenSourceLicenseCatalog.OpenSourceLicenses.Count(licence => !string.IsNullOrEmpty(licence.Name) && !string.IsNullOrEmpty(licence.LicenseName)));
			Assert.Contains(providers.Entry, providers.Entries);
		}

		[Fact]
		public void InventoryFromItsRecordsIsRenderedAsAnHtmlReport()
		{
			SystemInventory inventory = new SystemInventory();
			inventory.UpdateFromOperatingSystem(new RemoteOperatingSystem { Name = "Windows 10 Pro|C:\\WINDOWS", Version = "10.0.19045", CSName = "PC-01", TotalVisibleMemorySize = 16777216 });
			inventory.UpdateFromTimeZone(new RemoteTimeZone { Description = "Eastern Time" });
			inventory.UpdateFromLogicalDisks(new[] { new RemoteLogicalDisk { Name = "C:", Size = 500L << 30, FreeSpace = 125L << 30, DriveType = 3 } });
			inventory.UpdateFromAccounts(new[] { new RemoteAccount { Name = "admin", Description = "Built-in <admin>" } });
			inventory.UpdateFromPrograms(new[] { new RemoteProgram { Name = "7-Zip", Vendor = "Igor Pavlov", HelpLink = "https://7-zip.org" } });
			ProbeResult probe = new ProbeResult { Success = true, RemoteSystemInformation = inventory };
			probe.AddEntry(new PrefixedMessage("reached", "WMI"));

			string html = SystemReportBuilder.BuildSystemReport(new Connection(), probe.RemoteSystemInformation, "Inventory of PC-01", true);

			Assert.Equal("WMI: reached", probe.Entries[0].FullMessage);
			Assert.Contains("<title>Inventory of PC-01</title>", html);
			Assert.Contains(">Windows 10 Pro<", html);
			Assert.Contains(">16.00 GB<", html);
			Assert.Contains(">125.00 GB (25%)<", html);
			Assert.Contains("Built-in &lt;admin&gt;", html);
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(html, "Help link: https://7-zip.org"));
		}

		[Fact]
		public void UpdateSwitchFindsANewerVersionInTheFeedOfTheSettingsAndHandsItToSparkle()
		{
			using (ProgramRunner program = RunUpdate("2999.1.0.0"))
			{
				Assert.Contains("A version newer than", program.Output);
				Assert.Contains("Sparkle: checking the update feed", program.Output);
			}
		}

		[Fact]
		public void UpdateSwitchSaysWhenTheFeedHasNoNewerVersion()
		{
			using (ProgramRunner program = RunUpdate("0.9"))
			{
				Assert.Contains("No version newer than", program.Output);
				Assert.DoesNotContain("Sparkle", program.Output);
			}
		}

		[Fact]
		public void ConnectionStringProviderNamesConvertBothWays()
		{
			ConnectionStringProvider provider = new ConnectionStringProvider();

			Assert.Contains(provider.GetProviderString(ConnectionStringDataProviderType.Oracle), provider.ProviderNames);
			Assert.Equal(ConnectionStringDataProviderType.Oracle, provider.ParseProviderType(provider.GetProviderString(ConnectionStringDataProviderType.Oracle)));
			Assert.Equal(ConnectionStringDataSourceType.AccessDatabase, provider.ParseSourceType(provider.GetSourceName(ConnectionStringDataSourceType.AccessDatabase)));
		}

		/// <summary>
		/// Runs /update with the settings naming a feed that this test serves on 127.0.0.1, with one version.
		/// </summary>
		private static ProgramRunner RunUpdate(string version)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			byte[] feed = Encoding.UTF8.GetBytes("<rss xmlns:sparkle=\"" + AppCast.SparkleNamespace + "\"><appcast><item><enclosure sparkle:version=\"" + version + "\" /></item></appcast></rss>");
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				new Thread(() =>
				{
					HttpListenerContext context = listener.GetContext();
					context.Response.OutputStream.Write(feed, 0, feed.Length);
					context.Response.Close();
				}) { IsBackground = true }.Start();
				ProgramRunner program = new ProgramRunner();
				Directory.CreateDirectory(program.DataFolder);
				File.WriteAllText(Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg"), "<ApplicationSettings><UpdateFeedUrl>" + url + "appcast.xml</UpdateFeedUrl></ApplicationSettings>");
				return program.Run("/update");
			}
		}

		private static void WriteInfoPlist(string bundle, string version)
		{
			Directory.CreateDirectory(Path.Combine(bundle, "Contents"));
			File.WriteAllText(Path.Combine(bundle, "Contents", "Info.plist"), "<?xml version=\"1.0\"?><plist version=\"1.0\"><dict><key>CFBundleVersion</key><string>" + version + "</string></dict></plist>");
		}

		private static void WriteBitmap(string path, int size)
		{
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(size, size))
			{
				bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
			}
		}
	}
}

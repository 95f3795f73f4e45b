using System;
using System.IO;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// Protocol URLs, the exit and the hand-over of a second start, through the program's own classes.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class LaunchTests
	{
		[Fact]
		public void ProtocolUrlOpensTheEntryOfTheDataSource()
		{
			Connection entry = SaveEntry("Mail server", "mail.example.com");
			string url = ProtocolUrlHelper.BuildConnectionLink(entry) + "&Host=backup.example.com&Port=2200&UserName=ops";

			string output = InProcess.CaptureOutput(() =>
			{
				Assert.Null(ProtocolUrlHelper.ApplyUrlSettings(url));
				Assert.Equal(ConnectionHelper.CurrentDataSource.ID, QuickConnectLauncher.DataSourceID);
				Assert.Equal(new[] { entry.ID }, QuickConnectLauncher.ConnectionIDs);
				Assert.Equal("backup.example.com", QuickConnectLauncher.HostName);
				Assert.Equal(2200, QuickConnectLauncher.Port);
				Assert.Equal("ops", QuickConnectLauncher.UserName);
				QuickConnectLauncher.Launch();
			});

			Assert.Contains("Opening SSH shell session \"Mail server\" to backup.example.com:2200", output);
		}

		[Fact]
		public void ProtocolUrlWithAnUnknownActionIsIgnored()
		{
			string unused = InProcess.Home;
			QuickConnectLauncher.HostName = "unchanged";

			Assert.Null(ProtocolUrlHelper.ApplyUrlSettings("rdm://delete?DataSource=" + Guid.NewGuid() + "&Host=other"));

			Assert.Equal("unchanged", QuickConnectLauncher.HostName);
		}

		[Fact]
		public void ExitDeletesTheDocumentsFolderAndStopsTheIpcServer()
		{
			string unused = InProcess.Home;
			IpcProxyHost.StartServer();
			string documents = AppPaths.DocumentsFolderPath;
			File.WriteAllText(Path.Combine(documents, "download.pdf"), "data");

			ApplicationHost.CleanupOnExit();

			Assert.False(Directory.Exists(documents));
			Assert.False(IpcProxyHost.IsStarted);
		}

		[Fact]
		public void ExitWithoutDocumentsOrIpcServerEndsQuietly()
		{
			string unused = InProcess.Home;
			IpcProxyHost.StopServer();
			Directory.Delete(AppPaths.DocumentsFolderPath, true);
			string log = Path.Combine(AppPaths.ApplicationFolder, "RemoteDesktopManager.log");
			long logLength = File.Exists(log) ? new FileInfo(log).Length : 0;

			ApplicationHost.CleanupOnExit();

			Assert.False(IpcProxyHost.IsStarted);
			Assert.Equal(logLength, File.Exists(log) ? new FileInfo(log).Length : 0);
		}

		[Fact]
		public void SecondStartHandsItsArgumentsToTheRunningInstance()
		{
			string unused = InProcess.Home;
			IpcProxyHost.StartServer();
			AppServices.Dialogs.LocalFilter = string.Empty;

			// No program runs beside the tests: this process is the first instance.
			SingleInstance.OneInstance = true;
			Assert.True(SingleInstance.IsFirstInstance(true));

			bool sent = false;
			InProcess.CaptureOutput(() => sent = AppServices.ErrorReporter.SendArguments(new[] { "/Filter:web" }));

			Assert.True(sent);
			Assert.Equal("web", AppServices.Dialogs.LocalFilter);
		}

		[Fact]
		public void ArgumentsCannotBeHandedOverWithoutARunningInstance()
		{
			string unused = InProcess.Home;
			IpcProxyHost.StopServer();

			bool sent = true;
			string output = InProcess.CaptureOutput(() => sent = AppServices.ErrorReporter.SendArguments(new[] { "/Filter:web" }));

			Assert.False(sent);
			Assert.Contains("Unable to reach the running instance", output);
		}

		private static Connection SaveEntry(string name, string host)
		{
			string unused = InProcess.Home;
			Connection entry = new Connection { Name = name, ConnectionType = ConnectionType.SSHShell, Host = host };
			ConnectionHelper.CurrentDataSource.SaveConnection(entry);
			ConnectionHelper.RefreshSession(ConnectionHelper.CurrentDataSource);
			return entry;
		}
	}
}

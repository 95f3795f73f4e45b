using System.IO;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// A start without a command keeps running, and a second start hands it its arguments over IPC.
	/// </summary>
	public class RunTests
	{
		private const string Running = "Remote Desktop Manager is running";

		public RunTests()
		{
			// The in-process tests' IPC server would answer in place of the running program.
			IpcProxyHost.StopServer();
		}

		[Fact]
		public void StartWithoutArgumentsRunsUntilTheInputEnds()
		{
			using (ProgramRunner running = new ProgramRunner().Start())
			{
				Assert.True(running.WaitForOutput(Running));
				System.Threading.Thread.Sleep(1000);

				running.End();

				Assert.Equal(0, running.ExitCode);
				Assert.True(File.Exists(Path.Combine(running.DataFolder, "Connections.db")));
			}
		}

		[Fact]
		public void SecondStartOpensItsEntriesFileInTheRunningInstance()
		{
			using (ProgramRunner running = new ProgramRunner().Start())
			using (ProgramRunner second = new ProgramRunner())
			{
				Assert.True(running.WaitForOutput(Running));

				second.Run(WriteEntries(second.Home));

				Assert.Equal(0, second.ExitCode);
				Assert.DoesNotContain("Opening", second.Output);
				Assert.True(running.WaitForOutput("Opening SSH shell session \"Build server\" to build.example.com"));
				Assert.Equal(0, running.End().ExitCode);
			}
		}

		[Fact]
		public void SecondStartSetsTheFilterOfTheRunningInstance()
		{
			using (ProgramRunner running = new ProgramRunner().Start())
			using (ProgramRunner second = new ProgramRunner())
			{
				Assert.True(running.WaitForOutput(Running));

				Assert.Equal(0, second.Run("/Filter:web").ExitCode);

				Assert.True(running.WaitForOutput("Filter: web"));
				running.End();
			}
		}

		[Fact]
		public void StartAfterTheRunningInstanceEndedIsTheFirstAgain()
		{
			using (ProgramRunner running = new ProgramRunner().Start())
			{
				Assert.True(running.WaitForOutput(Running));
				running.End();

				running.Run(WriteEntries(running.Home));

				Assert.Equal(0, running.ExitCode);
				Assert.Contains("Opening SSH shell session \"Build server\"", running.Output);
			}
		}

		[Fact]
		public void EncryptedFileHandedOverIsRefusedByTheRunningInstanceThatKeepsRunning()
		{
			using (ProgramRunner running = new ProgramRunner().Start())
			using (ProgramRunner second = new ProgramRunner())
			{
				Assert.True(running.WaitForOutput(Running));
				string file = Path.Combine(second.Home, "secret.rdm");
				File.WriteAllBytes(file, new byte[] { 0x1f, 0x8b, 0x08, 0x00, 0x42 });

				Assert.Equal(0, second.Run(file).ExitCode);
				second.Run(WriteEntries(second.Home));

				Assert.True(running.WaitForOutput("Opening SSH shell session \"Build server\""));
				Assert.Equal(0, running.End().ExitCode);
				Assert.Contains("Unable to open an encrypted file.", running.Error);
			}
		}

		[Fact]
		public void QuestionOfTheRunningInstanceTakesTheAnswerTypedOnItsInput()
		{
			using (ProgramRunner running = new ProgramRunner().Start())
			using (ProgramRunner second = new ProgramRunner())
			{
				Assert.True(running.WaitForOutput(Running));
				string database = Path.Combine(running.Home, "old.db");
				System.Data.SQLite.SQLiteConnection.CreateFile(database);
				using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + database))
				{
					connection.Open();
					new System.Data.SQLite.SQLiteCommand("CREATE TABLE Version (VersionNumber INTEGER NOT NULL); INSERT INTO Version VALUES (3); "
						+ "CREATE TABLE Connection (ID TEXT NOT NULL PRIMARY KEY, data TEXT, SecurityGroup TEXT, name TEXT, connectionType INTEGER, connectionSubType TEXT, "
						+ "groupName TEXT, status INTEGER NOT NULL DEFAULT 0, CreationDate DATETIME, LastModified DATETIME, created_by TEXT, modified_by TEXT); "
						+ "CREATE TABLE DataSourceSettings (ConnectionType TEXT NOT NULL PRIMARY KEY, Settings TEXT)", connection).ExecuteNonQuery();
				}

				string settings = Path.Combine(running.DataFolder, "RemoteDesktopManager.cfg");
				File.WriteAllText(settings, File.ReadAllText(settings).Replace("</DataSourceList>", "<DataSource2 xsi:type=\"SQLiteConnectionDataSource\">"
					+ "<ID>dddddddd-0000-0000-0000-000000000001</ID><Name>Old</Name><Database>" + database + "</Database></DataSource2></DataSourceList>"));

				second.Start("/DataSource:dddddddd-0000-0000-0000-000000000001");
				Assert.True(running.WaitForOutput("Current version 3"));
				running.Type("y");

				Assert.Equal(0, second.End().ExitCode);
				Assert.True(running.WaitForOutput("The database upgrade succeeded."));
				running.End();
			}
		}

		private static string WriteEntries(string folder)
		{
			string file = Path.Combine(folder, "servers.rdm");
			File.WriteAllText(file, "<?xml version=\"1.0\"?><ArrayOfConnection>"
				+ "<Connection><Name>Build server</Name><ConnectionType>SSHShell</ConnectionType><Host>build.example.com</Host></Connection>"
				+ "</ArrayOfConnection>");
			return file;
		}
	}
}

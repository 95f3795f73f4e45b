using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Connections.Tests
{
	/// <summary>
	/// The typed commands, run from the program's start under Mono as a user runs them.
	/// </summary>
	public class TypedCommandTests
	{
		// Main ends with -1 for a refused command; the system reports it as 255.
		private const int Refused = 255;

		[Fact]
		public void HelpSwitchPrintsCopyrightAndHelp()
		{
			using (ProgramRunner program = new ProgramRunner().Run("/help"))
			{
				Assert.Equal(0, program.ExitCode);
				Assert.Contains("Copyright © 2006-" + DateTime.Now.Year + " Daldevel", program.Output);
				Assert.Contains("/DataSource:<id>", program.Output);
			}
		}

		[Fact]
		public void UnknownSwitchShowsHelpWithoutRunningACommand()
		{
			using (ProgramRunner program = new ProgramRunner().Run("/NoSuchSwitch"))
			{
				Assert.Equal(0, program.ExitCode);
				Assert.Contains("/RegisterSerial:<serial>", program.Output);
			}
		}

		[Fact]
		public void RegistrationSerialIsRefused()
		{
			using (ProgramRunner program = new ProgramRunner().Run("/RegisterName:John Smith", "/RegisterSerial:ABCD-1234-EFGH"))
			{
				Assert.Equal(Refused, program.ExitCode);
				Assert.Contains("The serial number is invalid.", program.Output);
				Assert.DoesNotContain("ABCD-1234-EFGH", File.ReadAllText(Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg")));
			}
		}

		[Fact]
		public void RegistrationWithoutSerialIsRefused()
		{
			using (ProgramRunner program = new ProgramRunner().Run("/RegisterName:John Smith"))
			{
				Assert.Equal(Refused, program.ExitCode);
				Assert.Contains("The registration serial number must be specified.", program.Output);
			}
		}

		[Fact]
		public void UnknownDataSourceIsNotFound()
		{
			using (ProgramRunner program = new ProgramRunner().Run("/DataSource:" + Guid.NewGuid(), "/Session:" + Guid.NewGuid()))
			{
				Assert.Equal(Refused, program.ExitCode);
				Assert.Contains("The data source was not found.", program.Output);
			}
		}

		[Fact]
		public void DataSourceIdThatIsNoGuidIsInvalid()
		{
			using (ProgramRunner program = new ProgramRunner().Run("/DataSource:local"))
			{
				Assert.Equal(Refused, program.ExitCode);
				Assert.Contains("The data source id is invalid.", program.Output);
			}
		}

		[Fact]
		public void EntriesFileOpensItsPrimaryEntry()
		{
			using (ProgramRunner program = new ProgramRunner())
			{
				string file = Path.Combine(program.Home, "servers.rdm");
				File.WriteAllText(file, "<?xml version=\"1.0\"?><ArrayOfConnection>"
					+ "<Connection><Name>Build server</Name><ConnectionType>SSHShell</ConnectionType><DisplayMode>Embedded</DisplayMode><Host>build.example.com</Host><HostPort>2222</HostPort></Connection>"
					+ "</ArrayOfConnection>");

				program.Run(file);

				Assert.Equal(0, program.ExitCode);
				Assert.Contains("Opening SSH shell session \"Build server\" to build.example.com:2222 (FromLocal, embedded)", program.Output);
			}
		}

		[Fact]
		public void EntriesFileThatIsNotXmlIsRefused()
		{
			using (ProgramRunner program = new ProgramRunner())
			{
				string file = Path.Combine(program.Home, "secret.rdm");
				File.WriteAllBytes(file, new byte[] { 0x1f, 0x8b, 0x08, 0x00, 0x42 });

				program.Run(file);

				Assert.Equal(Refused, program.ExitCode);
				Assert.Contains("Unable to open an encrypted file.", program.Error);
			}
		}

		[Fact]
		public void NoArgumentRunsTheSetup()
		{
			using (ProgramRunner program = new ProgramRunner().Run())
			{
				Assert.Equal(0, program.ExitCode);
				string settings = File.ReadAllText(Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg"));
				Assert.Contains("<Name>Local Data Source</Name>", settings);
				Assert.True(File.Exists(Path.Combine(program.DataFolder, "Connections.db")));
				string log = Path.Combine(program.DataFolder, "RemoteDesktopManager.log");
				Assert.DoesNotContain("Exception", File.Exists(log) ? File.ReadAllText(log) : string.Empty);
			}
		}

		[Fact]
		public void BrokenSettingsFileFallsBackToDefaults()
		{
			using (ProgramRunner program = new ProgramRunner())
			{
				Directory.CreateDirectory(program.DataFolder);
				File.WriteAllText(Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg"), "<ApplicationSettings><DataSourceList>");

				program.Run();

				Assert.Equal(0, program.ExitCode);
				Assert.Contains("<Name>Local Data Source</Name>", File.ReadAllText(Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg")));
			}
		}
	}
}

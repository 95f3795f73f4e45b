using System;
using System.Diagnostics;
using System.IO;

namespace App.Connections.Tests
{
	/// <summary>
	/// Starts the built program under Mono, as a user would, with its own empty home folder.
	/// </summary>
	internal sealed class ProgramRunner : IDisposable
	{
		public ProgramRunner()
		{
			Home = Path.Combine(Path.GetTempPath(), "rdm-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Home);
		}

		public string Home { get; private set; }

		public string DataFolder
		{
			get { return Path.Combine(Home, ".local", "share", "com.daldevel.remotedesktopmanager"); }
		}

		public int ExitCode { get; private set; }

		public string Output { get; private set; }

		public string Error { get; private set; }

		public ProgramRunner Run(params string[] args)
		{
			// CodeBase: the built program beside its libraries, not a shadow copy of it.
			string program = new Uri(typeof(Program).Assembly.CodeBase).LocalPath;
			ProcessStartInfo info = new ProcessStartInfo("mono", Quote(program) + " " + string.Join(" ", Array.ConvertAll(args, Quote)));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			info.RedirectStandardInput = true;
			info.EnvironmentVariables["HOME"] = Home;
			info.EnvironmentVariables.Remove("XDG_DATA_HOME");
			info.EnvironmentVariables.Remove("XDG_CACHE_HOME");
			using (Process process = Process.Start(info))
			{
				process.StandardInput.Close();
				string error = null;
				System.Threading.Thread reader = new System.Threading.Thread(() => error = process.StandardError.ReadToEnd());
				reader.Start();
				Output = process.StandardOutput.ReadToEnd();
				reader.Join();
				if (!process.WaitForExit(120000))
				{
					process.Kill();
					throw new TimeoutException("The program did not end.");
				}

				Error = error;
				ExitCode = process.ExitCode;
			}

			return this;
		}

		public void Dispose()
		{
			try
			{
				Directory.Delete(Home, true);
			}
			catch (IOException)
			{
			}
		}

		private static string Quote(string value)
		{
			return "\"" + value.Replace("\"", "\\\"") + "\"";
		}
	}
}

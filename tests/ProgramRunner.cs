using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace App.Connections.Tests
{
	/// <summary>
	/// Starts the built program under Mono, as a user would, with its own empty home folder.
	/// </summary>
	internal sealed class ProgramRunner : IDisposable
	{
		private Process process;
		private StringBuilder output;
		private StringBuilder error;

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
			return Start(args).End();
		}

		/// <summary>
		/// Starts the program with its standard input open, as a user's terminal keeps it: a start without a command
		/// keeps running until End closes that input.
		/// </summary>
		public ProgramRunner Start(params string[] args)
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
			process = Process.Start(info);
			output = new StringBuilder();
			error = new StringBuilder();
			process.OutputDataReceived += (sender, e) => Append(output, e.Data);
			process.ErrorDataReceived += (sender, e) => Append(error, e.Data);
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			return this;
		}

		/// <summary>
		/// Waits until the output holds the text.
		/// </summary>
		public bool WaitForOutput(string text)
		{
			for (int i = 0; i < 600; i++)
			{
				lock (output)
				{
					if (output.ToString().Contains(text))
					{
						return true;
					}
				}

				System.Threading.Thread.Sleep(100);
			}

			return false;
		}

		/// <summary>
		/// Types a line on the standard input.
		/// </summary>
		public void Type(string line)
		{
			process.StandardInput.WriteLine(line);
			process.StandardInput.Flush();
		}

		/// <summary>
		/// Ends the standard input and waits for the program to end.
		/// </summary>
		public ProgramRunner End()
		{
			using (process)
			{
				process.StandardInput.Close();
				if (!process.WaitForExit(120000))
				{
					process.Kill();
					throw new TimeoutException("The program did not end.");
				}

				process.WaitForExit();
				Output = output.ToString();
				Error = error.ToString();
				ExitCode = process.ExitCode;
				process = null;
			}

			return this;
		}

		public void Dispose()
		{
			if (process != null && !process.HasExited)
			{
				process.Kill();
			}

			try
			{
				Directory.Delete(Home, true);
			}
			catch (IOException)
			{
			}
		}

		private static void Append(StringBuilder text, string line)
		{
			if (line != null)
			{
				lock (text)
				{
					text.AppendLine(line);
				}
			}
		}

		private static string Quote(string value)
		{
			return "\"" + value.Replace("\"", "\\\"") + "\"";
		}
	}
}

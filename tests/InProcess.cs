using System;
using System.IO;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// Starts the program's own classes in the test process, once, as Program.Main does before it runs a command:
	/// the host (setup, local data source) and its initialization (main window, IPC server), in a home folder of its own.
	/// </summary>
	public sealed class InProcessCleanup : IDisposable
	{
		public void Dispose()
		{
			InProcess.DeleteHome();
		}
	}

	/// <summary>
	/// The test classes that share the in-process program; its home folder is deleted after the last of them.
	/// </summary>
	[CollectionDefinition(Name)]
	public class InProcessCollection : ICollectionFixture<InProcessCleanup>
	{
		public const string Name = "In process";
	}

	internal static class InProcess
	{
		private static readonly object syncRoot = new object();
		private static string home;

		public static string Home
		{
			get
			{
				lock (syncRoot)
				{
					if (home == null)
					{
						home = Path.Combine(Path.GetTempPath(), "rdm-inprocess-" + Guid.NewGuid().ToString("N"));
						Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
						Environment.SetEnvironmentVariable("XDG_CACHE_HOME", Path.Combine(home, "cache"));
						ApplicationHost.RunApplication(new string[0]);
						ApplicationHost.Initialize(new string[0]);
					}

					return home;
				}
			}
		}

		/// <summary>
		/// Deletes the home folder after the tests that used it.
		/// </summary>
		public static void DeleteHome()
		{
			lock (syncRoot)
			{
				if (home != null && Directory.Exists(home))
				{
					Directory.Delete(home, true);
				}
			}
		}

		/// <summary>
		/// Runs the action and gives what it wrote on the console.
		/// </summary>
		public static string CaptureOutput(Action action)
		{
			string unused = Home;
			TextWriter output = Console.Out;
			TextWriter error = Console.Error;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			Console.SetError(writer);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(output);
				Console.SetError(error);
			}

			return writer.ToString();
		}
	}
}

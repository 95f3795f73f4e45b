// Stand-in for MonoMac's Foundation.NSTask: macOS Cocoa is the host and is not rebuilt.
// Launch starts the program at LaunchPath as a child process.
using System;
using System.Diagnostics;
using System.Linq;

namespace MonoMac.Foundation
{
	public class NSTask : NSObject
	{
		public string LaunchPath { get; set; }

		public string[] Arguments { get; set; }

		public NSObject StandardInput { get; set; }

		public void Launch()
		{
			if (string.IsNullOrEmpty(LaunchPath))
			{
				throw new InvalidOperationException("The task has no launch path.");
			}

			ProcessStartInfo startInfo = new ProcessStartInfo(LaunchPath)
			{
				UseShellExecute = false,
				Arguments = string.Join(" ", (Arguments ?? new string[0]).Select(Quote)),
				RedirectStandardInput = StandardInput is NSPipe
			};

			Process.Start(startInfo);
		}

		static string Quote(string argument)
		{
			if (argument == null)
			{
				return "\"\"";
			}

			if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
			{
				return argument;
			}

			return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}
	}
}

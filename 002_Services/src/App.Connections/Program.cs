using System;

namespace App.Connections
{
	/// <summary>
	/// The program's start: the application host, then the typed command, then the quick connect launcher.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			int? exitCode = ApplicationHost.RunApplication(args);
			if (!exitCode.HasValue)
			{
				ApplicationHost.Initialize(args);
				exitCode = CommandLineHandler.ExecuteArguments(args);
				if (!exitCode.HasValue)
				{
					QuickConnectLauncher.Launch();
				}
			}

			ApplicationHost.CleanupOnExit();
			int code = exitCode.GetValueOrDefault();

			// End the process here: on returning from Main, Mono aborts the pool threads that still wait for work
			// (the offline changes queue) and they would log the abort as an error.
			Environment.Exit(code);
			return code;
		}
	}
}

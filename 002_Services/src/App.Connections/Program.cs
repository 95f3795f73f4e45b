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
			return exitCode.GetValueOrDefault();
		}
	}
}

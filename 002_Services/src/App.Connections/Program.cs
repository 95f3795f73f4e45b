using System;
using System.Threading;
using Daldevel.RemoteDesktopManager;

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
					if (args.Length == 0)
					{
						RunUntilQuit();
					}
				}
			}

			ApplicationHost.CleanupOnExit();
			int code = exitCode.GetValueOrDefault();

			// End the process here: on returning from Main, Mono aborts the pool threads that still wait for work
			// (the offline changes queue) and they would log the abort as an error.
			Environment.Exit(code);
			return code;
		}

		/// <summary>
		/// The application's run loop in its console form: a start that opened nothing runs until the user quits,
		/// with Ctrl-C or at the end of the standard input; the running instance meanwhile serves a second start.
		/// </summary>
		private static void RunUntilQuit()
		{
			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				quit.Set();
			};
			Thread input = new Thread(() =>
			{
				ConsoleInteraction.ReadInputUntilEnd();
				quit.Set();
			});
			input.IsBackground = true;
			input.Start();

			// The application's tick loop (TickScheduler) runs on the timer that ticks every second.
			ServiceLocator.SecondTimerElapsed += TickScheduler.Tick;

			// The link with the web browser extension (unless the settings disable it) and its .NET Remoting service.
			LinkerBootstrap.Link();
			LinkerBootstrap.Initialize();
			ConsoleInteraction.WriteMessage("Remote Desktop Manager is running: press Ctrl-C or end the input (Ctrl-D) to quit.");
			quit.WaitOne();
			LinkerBootstrap.Instance.Terminate();
			ServiceLocator.SecondTimerElapsed -= TickScheduler.Tick;
		}
	}
}

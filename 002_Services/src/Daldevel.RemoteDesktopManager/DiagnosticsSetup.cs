using System;
using System.Diagnostics;
using System.IO;
using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Sets up the program's diagnostics at start: unhandled exceptions are written to the error log, and the
	/// traces (profiler) go to the trace file beside the application log when the profiler is enabled.
	/// </summary>
	public static class DiagnosticsSetup
	{
		private static bool initialized;

		public static void Initialize()
		{
			if (initialized)
			{
				return;
			}

			initialized = true;
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

			if (Profiler.IsEnabled)
			{
				try
				{
					string traceFile = Path.ChangeExtension(AppPaths.ApplicationLogFilePath, ".trace.log");
					Trace.Listeners.Add(new TextWriterTraceListener(traceFile, "Profiler"));
					Trace.AutoFlush = true;
				}
				catch (Exception ex)
				{
					ConnectionLogHelper.LogError(ex, false);
				}
			}
		}

		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				Exception ex = e.ExceptionObject as Exception;
				if (ex is System.Threading.ThreadAbortException)
				{
					ConnectionLogHelper.HandleThreadAbort(ex);
				}
				else if (ex != null)
				{
					ConnectionLogHelper.LogException(ex.ToString());
				}
			}
			catch
			{
			}
		}
	}
}

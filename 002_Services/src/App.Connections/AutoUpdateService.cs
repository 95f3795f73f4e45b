using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The automatic update (AppServices.AutoUpdater). The vendor's update feed is not available here, so an
	/// update ends on its error path. Also hands profiling messages to the profiler.
	/// </summary>
	public class AutoUpdateService
	{
		/// <summary>
		/// The program does not follow the beta channel.
		/// </summary>
		public bool IsBeta
		{
			get { return string.Equals(ApplicationHost.Application.Channel, "Beta", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// Runs the update asked on the command line; an error is logged and shown.
		/// </summary>
		public bool ExecuteUpdate()
		{
			try
			{
				RunUpdate();
				return true;
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogException(ex.ToString());
				AppServices.Dialogs.ShowError(ErrorMessages.ConsoleManagerTheApplicationIsUnableToExecuteTheAutoUpdate, false);
				return false;
			}
		}

		/// <summary>
		/// Downloads and installs the latest version from the update feed; throws when it cannot.
		/// </summary>
		public void RunUpdate()
		{
			ConnectionLogHelper.WriteDebugLog("Auto update: current version " + ApplicationHost.Application.Version, DebugLevel.Info, false);
			throw new InvalidOperationException("The update feed of " + ApplicationHost.ProductName + " is not available.");
		}

		public bool IsProfilingEnabled(ProfilerLevel level)
		{
			return Profiler.IsLevelEnabled(level);
		}

		public void WriteDebugLog(string message, ProfilerLevel level)
		{
			AppServices.Profiler.WriteDebugLog(message, level);
		}
	}
}

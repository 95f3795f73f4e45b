using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The automatic update (AppServices.AutoUpdater): the update service reads the update feed that the settings
	/// name, and Sparkle's updater installs a newer version. Also hands profiling messages to the profiler.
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
		/// Looks for a newer version in the update feed; when there is one, Sparkle's updater downloads and installs it.
		/// </summary>
		public void RunUpdate()
		{
			ApplicationInfo application = ApplicationHost.Application;
			ConnectionLogHelper.WriteDebugLog("Auto update: current version " + application.Version, DebugLevel.Info, false);
			UpdateService updates = new UpdateService();
			if (!updates.IsUpdateAvailable())
			{
				AppServices.Dialogs.ShowMessage("No version newer than " + application.Version + " was found in the update feed " + application.FeedUrl + ".", false);
				return;
			}

			AppServices.Dialogs.ShowMessage("A version newer than " + application.Version + " is in the update feed " + application.FeedUrl + ".", false);
			updates.RunUpdateCheck();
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

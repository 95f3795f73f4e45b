using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The profiler as a service (AppServices.Profiler and AppServices.Tracer): the same state as the static Profiler.
	/// </summary>
	public class ProfilerService
	{
		public bool IsEnabled
		{
			get { return Profiler.IsEnabled; }
		}

		public bool IsLevelEnabled(ProfilerLevel level)
		{
			return Profiler.IsLevelEnabled(level);
		}

		/// <summary>
		/// Runs profiling code only while the profiler is enabled.
		/// </summary>
		public void Run(Action action)
		{
			if (action != null && Profiler.IsEnabled)
			{
				action();
			}
		}

		public void Trace(string message)
		{
			if (Profiler.IsEnabled)
			{
				Profiler.Trace(message);
			}
		}

		public void WriteDebugLog(string message, ProfilerLevel level)
		{
			if (Profiler.IsLevelEnabled(level))
			{
				Profiler.Trace(message);
			}
		}
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A running profiling measure (see Profiler.BeginProfile): it can be paused and resumed around the parts
	/// of a loop it measures, counts the items it handled, and ends when disposed.
	/// </summary>
	public interface IConnectionLoadSink : IDisposable
	{
		/// <summary>
		/// Number of items the measured operation handled (written in the trace).
		/// </summary>
		int Count { get; set; }

		/// <summary>
		/// Starts (or restarts) timing.
		/// </summary>
		void Start(bool reset);

		void Stop();

		void Pause();

		void Resume(bool reset);

		/// <summary>
		/// Keeps the measure from being ended by a nested measure until Cleanup.
		/// </summary>
		void Protect(bool value);

		void Cleanup();
	}
}

using System;
using System.Diagnostics;
using System.Globalization;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Measures how long the program's operations take. Off by default; when enabled, the measures up to
	/// Level are traced (System.Diagnostics.Trace, see DiagnosticsSetup).
	/// </summary>
	public static class Profiler
	{
		/// <summary>
		/// The most detailed level that is traced.
		/// </summary>
		private const ProfilerLevel Level = ProfilerLevel.Normal;

		public static bool IsEnabled { get; set; }

		public static bool IsLevelEnabled(ProfilerLevel profilerLevel)
		{
			return IsEnabled && profilerLevel <= Level;
		}

		/// <summary>
		/// Starts a measure; disposing of the result ends it and traces its duration.
		/// </summary>
		public static IConnectionLoadSink BeginProfile(string label, bool traceStart, ProfilerLevel profilerLevel)
		{
			return new Measure(label, null, traceStart, true, profilerLevel);
		}

		/// <summary>
		/// Starts a measure nested in another one; a measure not started running times only between
		/// Resume and Pause.
		/// </summary>
		public static IConnectionLoadSink BeginProfile(string label, IConnectionLoadSink parent, bool traceStart, bool running, ProfilerLevel profilerLevel)
		{
			return new Measure(label, parent as Measure, traceStart, running, profilerLevel);
		}

		/// <summary>
		/// Prefixes a message with the time and the thread it comes from.
		/// </summary>
		public static string FormatMessage(string message)
		{
			return string.Format(CultureInfo.InvariantCulture, "[{0:HH:mm:ss.fff}] [{1}] {2}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, message);
		}

		/// <summary>
		/// Formats a log message with its arguments.
		/// </summary>
		public static string LogFormatter(string format, params object[] args)
		{
			if (format == null)
			{
				return string.Empty;
			}

			if (args == null || args.Length == 0)
			{
				return format;
			}

			try
			{
				return string.Format(CultureInfo.InvariantCulture, format, args);
			}
			catch (FormatException)
			{
				return format + " " + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture)));
			}
		}

		public static void Trace(string message)
		{
			System.Diagnostics.Trace.WriteLine(FormatMessage(message), "Profiler");
		}

		private sealed class Measure : IConnectionLoadSink
		{
			private readonly string label;
			private readonly ProfilerLevel profilerLevel;
			private readonly Stopwatch stopwatch = new Stopwatch();
			private bool isProtected;
			private bool ended;

			public Measure(string label, Measure parent, bool traceStart, bool running, ProfilerLevel profilerLevel)
			{
				this.label = parent == null ? label : parent.label + " / " + label;
				this.profilerLevel = profilerLevel;
				if (traceStart && IsLevelEnabled(profilerLevel))
				{
					Trace("Begin " + this.label);
				}

				if (running)
				{
					stopwatch.Start();
				}
			}

			public int Count { get; set; }

			public void Start(bool reset)
			{
				if (reset)
				{
					stopwatch.Reset();
				}

				stopwatch.Start();
			}

			public void Stop()
			{
				stopwatch.Stop();
			}

			public void Pause()
			{
				stopwatch.Stop();
			}

			public void Resume(bool reset)
			{
				Start(reset);
			}

			public void Protect(bool value)
			{
				isProtected = value;
			}

			/// <summary>
			/// Ends the measure, protected or not.
			/// </summary>
			public void Cleanup()
			{
				isProtected = false;
				End();
			}

			public void Dispose()
			{
				if (!isProtected)
				{
					End();
				}
			}

			private void End()
			{
				if (ended)
				{
					return;
				}

				ended = true;
				stopwatch.Stop();
				if (IsLevelEnabled(profilerLevel))
				{
					Trace(string.Format(CultureInfo.InvariantCulture, "End {0}: {1} ms, {2} item(s)", label, stopwatch.ElapsedMilliseconds, Count));
				}
			}
		}
	}
}

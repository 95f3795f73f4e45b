using System;
using System.Threading;
using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Finds the program's shared objects: the application information and a timer that ticks every second.
	/// </summary>
	public static class ServiceLocator
	{
		private static readonly Lazy<ApplicationInfo> current = new Lazy<ApplicationInfo>(() => new ApplicationInfo(), true);
		private static readonly object timerLock = new object();
		private static Action secondTimerElapsed;
		private static Timer secondTimer;

		public static Lazy<ApplicationInfo> Current
		{
			get { return current; }
		}

		/// <summary>
		/// Raised every second while someone listens.
		/// </summary>
		public static event Action SecondTimerElapsed
		{
			add
			{
				lock (timerLock)
				{
					secondTimerElapsed += value;
					if (secondTimer == null)
					{
						secondTimer = new Timer(OnSecondElapsed, null, 1000, 1000);
					}
				}
			}
			remove
			{
				lock (timerLock)
				{
					secondTimerElapsed -= value;
					if (secondTimerElapsed == null && secondTimer != null)
					{
						secondTimer.Dispose();
						secondTimer = null;
					}
				}
			}
		}

		/// <summary>
		/// Runs the automatic update; throws when it cannot be done.
		/// </summary>
		public static void RunAutoUpdate()
		{
			AppServices.AutoUpdater.RunUpdate();
		}

		private static void OnSecondElapsed(object state)
		{
			Action handlers = secondTimerElapsed;
			if (handlers == null)
			{
				return;
			}

			try
			{
				handlers();
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
			}
		}
	}
}

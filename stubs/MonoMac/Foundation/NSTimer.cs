// Stand-in for MonoMac's Foundation.NSTimer: macOS Cocoa is the host and is not rebuilt.
// There is no run loop: a scheduled timer fires on a thread-pool timer until it is invalidated.
using System;
using System.Threading;

namespace MonoMac.Foundation
{
	public class NSTimer : NSObject
	{
		readonly object sync = new object();
		readonly Action action;
		Timer timer;

		NSTimer(double seconds, Action action)
		{
			this.action = action;
			int period = Math.Max(1, (int)(seconds * 1000));
			timer = new Timer(Fire, null, period, period);
		}

		public bool IsValid
		{
			get
			{
				lock (sync)
				{
					return timer != null;
				}
			}
		}

		public static NSTimer CreateRepeatingScheduledTimer(double seconds, Action action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			return new NSTimer(seconds, action);
		}

		public void Invalidate()
		{
			lock (sync)
			{
				if (timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			Invalidate();
			base.Dispose(disposing);
		}

		void Fire(object state)
		{
			if (IsValid)
			{
				action();
			}
		}
	}
}

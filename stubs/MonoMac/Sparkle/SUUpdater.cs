// Stand-in for the binding of Sparkle's SUUpdater (Sparkle.framework): the update window of Sparkle belongs to
// the macOS host and is not rebuilt. A check writes what Sparkle would do.
using System;
using MonoMac.Foundation;

namespace NativeBindings
{
	public class SUUpdater : NSObject
	{
		static readonly SUUpdater sharedUpdater = new SUUpdater();

		public static SUUpdater SharedUpdater
		{
			get { return sharedUpdater; }
		}

		public void CheckForUpdates(NSObject sender)
		{
			Console.WriteLine("Sparkle: checking the update feed; its update window would offer to download and install the new version.");
		}

		public void CheckForUpdatesInBackground()
		{
			Console.WriteLine("Sparkle: checking the update feed in the background.");
		}
	}
}

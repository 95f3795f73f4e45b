// Stand-in for MonoMac's Foundation.NSRunLoop: macOS Cocoa is the host and is not rebuilt.
// No input source is ever attached to a run loop here, so running it returns at once, as Cocoa's does then.
using System.Threading;

namespace MonoMac.Foundation
{
	public class NSRunLoop : NSObject
	{
		static readonly ThreadLocal<NSRunLoop> current = new ThreadLocal<NSRunLoop>(() => new NSRunLoop());

		public static NSRunLoop Current
		{
			get { return current.Value; }
		}

		public void RunUntil(NSRunLoopMode mode, NSDate limitDate)
		{
			Thread.Yield();
		}
	}
}

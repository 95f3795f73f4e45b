// Stand-in for MonoMac's Foundation.NSThread: macOS Cocoa is the host and is not rebuilt.
// The main thread is the thread the process started on.
using System;
using System.Threading;

namespace MonoMac.Foundation
{
	public class NSThread : NSObject
	{
		const int MainManagedThreadId = 1;

		[ThreadStatic]
		static NSThread current;

		NSThread()
		{
		}

		public static NSThread Current
		{
			get
			{
				if (current == null)
				{
					current = new NSThread();
				}

				return current;
			}
		}

		public static bool IsMain
		{
			get { return Thread.CurrentThread.ManagedThreadId == MainManagedThreadId; }
		}
	}
}

// Stand-in for MonoMac's AppKit.NSApplication: macOS Cocoa is the host and is not rebuilt.
// There is no application run loop: terminating the application ends the process, and a modal session goes on
// until it is ended (nothing stops it).
using System;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSApplication : NSObject
	{
		static readonly NSApplication sharedApplication = new NSApplication();

		NSApplication()
		{
		}

		public static NSApplication SharedApplication
		{
			get { return sharedApplication; }
		}

		public IntPtr BeginModalSession(NSWindow theWindow)
		{
			return new IntPtr(1);
		}

		public int RunModalSession(IntPtr session)
		{
			return (int)NSRunResponse.Continues;
		}

		public void EndModalSession(IntPtr session)
		{
		}

		public void Terminate(NSObject sender)
		{
			Environment.Exit(0);
		}
	}
}

// Stand-in for MonoMac's AppKit.NSApplication: macOS Cocoa is the host and is not rebuilt.
// There is no application run loop: terminating the application ends the process.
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

		public void Terminate(NSObject sender)
		{
			Environment.Exit(0);
		}
	}
}

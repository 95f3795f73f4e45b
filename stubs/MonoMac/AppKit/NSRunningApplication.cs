// Stand-in for MonoMac's AppKit.NSRunningApplication: macOS Cocoa is the host and is not rebuilt.
// The only application known here is this process.
using System;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSRunningApplication : NSObject
	{
		static readonly NSRunningApplication currentApplication = new NSRunningApplication();

		NSRunningApplication()
		{
		}

		public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier)
		{
			if (string.Equals(bundleIdentifier, NSBundle.MainBundle.BundleIdentifier, StringComparison.Ordinal))
			{
				return new[] { currentApplication };
			}

			return new NSRunningApplication[0];
		}

		/// <summary>This process has no windows to bring forward: activation has nothing to do and succeeds.</summary>
		public bool Activate(NSApplicationActivationOptions options)
		{
			return true;
		}
	}
}

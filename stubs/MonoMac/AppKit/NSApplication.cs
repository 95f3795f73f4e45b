// Stand-in for MonoMac's AppKit.NSApplication: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.AppKit
{
	public class NSApplication
	{
	}
}

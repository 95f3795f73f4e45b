// Stand-in for MonoMac AppKit enumerations: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.AppKit
{
	[Flags]
	public enum NSApplicationActivationOptions { ActivateAllWindows = 1, ActivateIgnoringOtherApps = 2 }

	[Flags]
	public enum NSEventModifierMask : uint { ShiftKeyMask = 131072, ControlKeyMask = 262144 }
}

// Stand-in for MonoMac AppKit enumerations: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.AppKit
{
	public enum NSApplicationActivationOptions { ActivateAllWindows = 1, ActivateIgnoringOtherApps = 2 }
	public enum NSEventModifierMask : uint { AlphaShiftKeyMask = 65536, ShiftKeyMask = 131072, ControlKeyMask = 262144, AlternateKeyMask = 524288, CommandKeyMask = 1048576 }
}

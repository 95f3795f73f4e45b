// Stand-in for MonoMac's AppKit.NSEvent: macOS Cocoa is the host and is not rebuilt.
// No keyboard events reach this process: no modifier key is ever held.
namespace MonoMac.AppKit
{
	public class NSEvent
	{
		public static NSEventModifierMask CurrentModifierFlags
		{
			get { return 0; }
		}
	}
}

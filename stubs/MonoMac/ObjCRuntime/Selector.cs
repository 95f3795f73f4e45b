// Stand-in for MonoMac's ObjCRuntime.Selector: macOS Cocoa is the host and is not rebuilt.
// There is no Objective-C runtime here, so no selector is registered: the handle is always zero.
using System;

namespace MonoMac.ObjCRuntime
{
	public class Selector
	{
		public static IntPtr GetHandle(string name)
		{
			return IntPtr.Zero;
		}
	}
}

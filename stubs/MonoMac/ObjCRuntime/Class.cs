// Stand-in for MonoMac's ObjCRuntime.Class: macOS Cocoa is the host and is not rebuilt.
// There is no Objective-C runtime here, so no native class is found: the handle is always zero.
using System;

namespace MonoMac.ObjCRuntime
{
	public class Class
	{
		public static IntPtr GetHandle(string name)
		{
			return IntPtr.Zero;
		}
	}
}

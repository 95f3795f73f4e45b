// Stand-in for the Objective-C messaging class that MonoMac bindings call: macOS Cocoa is the host and is not rebuilt.
// No message reaches a native object: every send answers with a null handle.
using System;
using System.Reflection;

namespace API
{
	public static class Messaging
	{
		public static readonly Assembly this_assembly = typeof(Messaging).Assembly;

		public static IntPtr IntPtr_objc_msgSend(IntPtr receiver, IntPtr selector)
		{
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper(IntPtr receiver, IntPtr selector)
		{
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			return IntPtr.Zero;
		}
	}
}

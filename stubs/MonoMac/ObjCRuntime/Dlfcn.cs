// Stand-in for MonoMac's ObjCRuntime.Dlfcn: macOS Cocoa is the host and is not rebuilt.
// The macOS frameworks are not on this host: no library opens and no constant is found.
using System;
using MonoMac.Foundation;

namespace MonoMac.ObjCRuntime
{
	public static class Dlfcn
	{
		public static IntPtr dlopen(string path, int mode)
		{
			return IntPtr.Zero;
		}

		public static int dlclose(IntPtr handle)
		{
			return 0;
		}

		public static NSString GetStringConstant(IntPtr handle, string symbol)
		{
			return null;
		}
	}
}

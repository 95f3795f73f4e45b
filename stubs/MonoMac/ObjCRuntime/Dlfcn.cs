// Stand-in for MonoMac's ObjCRuntime.Dlfcn: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.ObjCRuntime
{
	public class Dlfcn
	{
	}
}

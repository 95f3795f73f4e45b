// Stand-in for MonoMac's ObjCRuntime.Runtime: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.ObjCRuntime
{
	public class Runtime
	{
	}
}

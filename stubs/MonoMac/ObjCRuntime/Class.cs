// Stand-in for MonoMac's ObjCRuntime.Class: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.ObjCRuntime
{
	public class Class
	{
	}
}

// Stand-in for MonoMac's ObjCRuntime.Selector: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.ObjCRuntime
{
	public class Selector
	{
	}
}

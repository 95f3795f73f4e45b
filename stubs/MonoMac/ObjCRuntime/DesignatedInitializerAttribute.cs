// Stand-in for MonoMac's ObjCRuntime.DesignatedInitializerAttribute: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.ObjCRuntime
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
	public class DesignatedInitializerAttribute : Attribute
	{
	}
}

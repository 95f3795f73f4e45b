// Stand-in for the Objective-C messaging class that MonoMac bindings call: macOS Cocoa is the host and is not rebuilt.
using System;
using System.Reflection;

namespace API
{
	public static class Messaging
	{
	}
}

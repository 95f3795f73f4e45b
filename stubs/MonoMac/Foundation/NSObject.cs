// Stand-in for MonoMac's Foundation.NSObject: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Foundation
{
	public class NSObject
	{
	}
}

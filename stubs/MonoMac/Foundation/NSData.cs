// Stand-in for MonoMac's Foundation.NSData: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Foundation
{
	public class NSData
	{
	}
}

// Stand-in for MonoMac's Foundation.NSDate: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Foundation
{
	public class NSDate
	{
	}
}

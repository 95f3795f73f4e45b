// Stand-in for MonoMac's Foundation.NSCoder: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Foundation
{
	public class NSCoder
	{
	}
}

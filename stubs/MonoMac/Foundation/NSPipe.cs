// Stand-in for MonoMac's Foundation.NSPipe: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Foundation
{
	public class NSPipe
	{
	}
}

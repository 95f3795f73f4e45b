// Stand-in for MonoMac's Security.SecRecord: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Security
{
	public class SecRecord
	{
	}
}

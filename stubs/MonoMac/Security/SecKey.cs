// Stand-in for MonoMac's Security.SecKey: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Security
{
	public class SecKey
	{
		public SecKey(IntPtr handle)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; private set; }
	}
}

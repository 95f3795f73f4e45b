// Stand-in for MonoMac's CoreFoundation.CFString: macOS Cocoa is the host and is not rebuilt. It holds its text.
using System;
using MonoMac.ObjCRuntime;

namespace MonoMac.CoreFoundation
{
	public class CFString
	{
		readonly string value;

		public CFString(string str)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str");
			}

			value = str;
			Handle = Runtime.NewHandle();
		}

		public IntPtr Handle { get; private set; }

		public override string ToString()
		{
			return value;
		}
	}
}

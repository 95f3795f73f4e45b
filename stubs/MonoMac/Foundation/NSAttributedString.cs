// Stand-in for MonoMac's Foundation.NSAttributedString: macOS Cocoa is the host and is not rebuilt. It holds its text.
using System;

namespace MonoMac.Foundation
{
	public class NSAttributedString : NSObject
	{
		readonly string value;

		public NSAttributedString(string str)
		{
			value = str;
		}

		public NSAttributedString(IntPtr handle)
			: base(handle)
		{
		}

		public string Value
		{
			get { return value; }
		}

		public override string ToString()
		{
			return value;
		}
	}
}

// Stand-in for MonoMac's Foundation.NSAppleScript: macOS Cocoa is the host and is not rebuilt.
// There are no scriptable applications here: a script does nothing and reports no result.
using System;

namespace MonoMac.Foundation
{
	public class NSAppleScript : NSObject
	{
		public NSAppleScript(string source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
		}

		public NSAppleEventDescriptor ExecuteAndReturnError(out NSDictionary errorInfo)
		{
			errorInfo = null;
			return null;
		}
	}
}

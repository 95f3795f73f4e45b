// Stand-in for MonoMac's Foundation.NSDate: macOS Cocoa is the host and is not rebuilt. It holds its moment.
using System;
using System.Globalization;

namespace MonoMac.Foundation
{
	public class NSDate : NSObject
	{
		readonly DateTime value;

		internal NSDate(DateTime value)
		{
			this.value = value.ToUniversalTime();
		}

		public override string ToString()
		{
			return value.ToString("yyyy-MM-dd HH:mm:ss +0000", CultureInfo.InvariantCulture);
		}
	}
}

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

		/// <summary>A moment in the far future (as in Cocoa, the year 4001).</summary>
		public static NSDate DistantFuture
		{
			get { return new NSDate(new DateTime(4001, 1, 1, 0, 0, 0, DateTimeKind.Utc)); }
		}

		public static NSDate FromTimeIntervalSinceNow(double secs)
		{
			return new NSDate(DateTime.UtcNow.AddSeconds(secs));
		}

		public override string ToString()
		{
			return value.ToString("yyyy-MM-dd HH:mm:ss +0000", CultureInfo.InvariantCulture);
		}
	}
}

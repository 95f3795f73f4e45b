// Stand-in for MonoMac's Foundation.NSNumber: macOS Cocoa is the host and is not rebuilt. It holds its value.
using System;
using System.Globalization;

namespace MonoMac.Foundation
{
	public class NSNumber : NSObject
	{
		readonly object value;

		internal NSNumber(object value)
		{
			this.value = value;
		}

		public NSNumber(int value)
		{
			this.value = value;
		}

		public int IntValue
		{
			get { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
		}

		public static NSNumber FromBoolean(bool value)
		{
			return new NSNumber(value);
		}

		public override string ToString()
		{
			// Cocoa describes a boolean number as 1 or 0.
			if (value is bool)
			{
				return (bool)value ? "1" : "0";
			}

			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public override bool Equals(object obj)
		{
			NSNumber other = obj as NSNumber;
			return other != null && ToString() == other.ToString();
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}
}

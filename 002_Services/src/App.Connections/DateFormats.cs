using System.Globalization;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Date and time patterns of the current culture.
	/// </summary>
	public static class DateFormats
	{
		private static DateTimeFormatInfo Format
		{
			get { return EnumFormatter.CurrentCulture.DateTimeFormat; }
		}

		public static string GetDatePattern(bool longFormat)
		{
			return longFormat ? Format.LongDatePattern : Format.ShortDatePattern;
		}

		/// <summary>
		/// The time of day that follows the date in the log lines (long: with seconds).
		/// </summary>
		public static string GetCustomDatePattern(bool longFormat)
		{
			return longFormat ? Format.LongTimePattern : Format.ShortTimePattern;
		}

		public static string GetDateTimeFormat(bool longFormat, bool withSeconds)
		{
			return GetDatePattern(longFormat) + " " + (withSeconds ? Format.LongTimePattern : Format.ShortTimePattern);
		}
	}
}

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
		/// The date pattern with a four-digit year.
		/// </summary>
		public static string GetCustomDatePattern(bool longFormat)
		{
			string pattern = GetDatePattern(longFormat);
			if (!pattern.Contains("yyyy"))
			{
				pattern = pattern.Replace("yy", "yyyy");
			}

			return pattern;
		}

		public static string GetDateTimeFormat(bool longFormat, bool withSeconds)
		{
			return GetDatePattern(longFormat) + " " + (withSeconds ? Format.LongTimePattern : Format.ShortTimePattern);
		}
	}
}

using System;

namespace Daldevel.Utils
{
	/// <summary>
	/// Date helpers.
	/// </summary>
	public static class DateUtils
	{
		/// <summary>
		/// The local time of a UTC time (null stays null).
		/// </summary>
		public static DateTime? ConvertUtcToLocalTime(DateTime? universalTime)
		{
			if (!universalTime.HasValue)
			{
				return null;
			}

			DateTime value = universalTime.Value;
			if (value.Kind == DateTimeKind.Local)
			{
				return value;
			}

			return DateTime.SpecifyKind(value, DateTimeKind.Utc).ToLocalTime();
		}

		/// <summary>
		/// Midnight at the start of the day.
		/// </summary>
		public static DateTime GetStartOfDay(DateTime date)
		{
			return date.Date;
		}

		/// <summary>
		/// The last moment (last tick) of the day.
		/// </summary>
		public static DateTime GetEndOfDay(DateTime date)
		{
			return date.Date.AddDays(1).AddTicks(-1);
		}
	}
}

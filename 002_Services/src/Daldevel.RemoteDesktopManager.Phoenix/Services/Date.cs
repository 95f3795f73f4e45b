/*
 * Static helpers that turn nullable dates, byte counts, second counts and date differences into
 * display text. Format patterns come from DateFormats, and the words and format strings come from
 * StringTable and CountryCodes. A null date gives an empty string. FormatTimeBetween and the
 * TimeSpan overload both end in FormatDuration(int). FormatTimeAgo and FormatTimeUntil run the
 * same year-then-month calculation, one toward the past and one toward the future, and share no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Connections
{
	public static class DateTimeHumanizer
	{
		public static string FormatDate(DateTime? date, bool longFormat = false)
		{
			if (!date.HasValue)
			{
				return string.Empty;
			}

			DateTime value = date.Value;
			// longFormat only selects which DateFormats pattern is used, and ToString(string)
			// applies the current culture to that pattern.
			return value.ToString(DateFormats.GetDatePattern(longFormat));
		}

		public static string FormatDateTime(DateTime? date)
		{
			if (!date.HasValue)
			{
				return string.Empty;
			}

			DateTime value = date.Value;
			// The date part always uses the short pattern, whatever the caller wants for
			// FormatDate. The time part comes from ToShortTimeString and follows the current
			// culture.
			return value.ToString(DateFormats.GetDatePattern(false)) + StringTable.ReadString(7398) + date.Value.ToShortTimeString();
		}

        public static string FormatFileSize(long size)
        {
            // Zero is checked before the thresholds so it gets its own StringTable text with the
            // singular Byte unit instead of the numeric Bytes path.
            if (size == 0L)
            {
                return StringTable.ReadString(134960) + CountryCodes.Byte;
            }
            // The thresholds use strict greater-than, so exactly 1073741824 bytes falls to the MB
            // branch (1073741824 / 1048576 = 1024 MB), and exactly 1024 bytes is shown in bytes.
            if (size > 1073741824L)
            {
                float gigabytes = (float)size / 1073741824f;
                // GB, MB and KB share one StringTable format string, so changing it changes all
                // three.
                return gigabytes.ToString(StringTable.ReadString(134965)) + CountryCodes.GB;
            }
            if (size > 1048576L)
            {
                float megabytes = (float)size / 1048576f;
                return megabytes.ToString(StringTable.ReadString(134965)) + CountryCodes.MB;
            }
            if (size > 1024L)
            {
                float kilobytes = (float)size / 1024f;
                return kilobytes.ToString(StringTable.ReadString(134965)) + CountryCodes.KB;
            }
            // Negative sizes match no threshold and also end up here. So does a size of 1, which
            // still gets the plural Bytes unit.
            return size.ToString(StringTable.ReadString(134994)) + CountryCodes.Bytes;
        }

        public static string FormatDateCustom(DateTime? date, bool longFormat = false)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }
            DateTime value = date.Value;
            // Same as FormatDate except that the pattern comes from GetCustomDatePattern.
            return value.ToString(DateFormats.GetCustomDatePattern(longFormat));
        }

        public static string FormatDuration(TimeSpan duration)
        {
            // The int cast drops the fractional seconds, so a span of 90.9 seconds is formatted as
            // 90.
            return FormatDuration((int)duration.TotalSeconds);
        }

        /// <summary>
        /// The seconds are split greedily into days, hours, minutes and seconds. Each part is added
        /// only when it is above zero, with the singular unit for exactly 1 and the plural above
        /// that. For example, 90061 gives 1 day, 1 hour, 1 minute and 1 second (86400 + 3600 + 60 +
        /// 1). Zero or negative input leaves every part empty and returns an empty string.
        /// </summary>
        public static string FormatDuration(int seconds)
        {
            string daysText = string.Empty;
            string hoursText = string.Empty;
            string minutesText = string.Empty;
            string secondsText = string.Empty;
            int days = seconds / 86400;//days
            if (days > 1)
            {
                daysText = string.Concat(new object[]
                {
                    days, 
                    StringTable.ReadString(65), 
                    CountryCodes.DaysLowercase, 
                    StringTable.ReadString(65)
                });
                // Removes the whole days so the hour step only sees the remainder below 86400.
                seconds -= days * 60 * 60 * 24;
            }
            else if (days > 0)
            {
                daysText = string.Concat(new object[]
                {
                    days, 
                    StringTable.ReadString(65), 
                    CountryCodes.DayLowercase, 
                    StringTable.ReadString(65)
                });
                seconds -= days * 60 * 60 * 24;
            }
            int hours = seconds / 3600;//hours
            if (hours > 1)
            {
                hoursText = string.Concat(new object[]
                {
                    hours, 
                    StringTable.ReadString(65), 
                    CountryCodes.HoursLowercase, 
                    StringTable.ReadString(65)
                });
                seconds -= hours * 60 * 60;
            }
            else if (hours > 0)
            {
                hoursText = string.Concat(new object[]
                {
                    hours, 
                    StringTable.ReadString(65), 
                    CountryCodes.HourLowercase, 
                    StringTable.ReadString(65)
                });
                seconds -= hours * 60 * 60;
            }
            int minutes = seconds / 60;//min
            if (minutes > 1)
            {
                minutesText = string.Concat(new object[]
                {
                    minutes, 
                    StringTable.ReadString(65), 
                    CountryCodes.MinsLowercase, 
                    StringTable.ReadString(65)
                });
                seconds -= minutes * 60;
            }
            else if (minutes > 0)
            {
                minutesText = string.Concat(new object[]
                {
                    minutes, 
                    StringTable.ReadString(65), 
                    CountryCodes.MinLowercase, 
                    StringTable.ReadString(65)
                });
                seconds -= minutes * 60;
            }
            // The seconds part comes last and, unlike the other parts, gets no trailing
            // ReadString(65) piece. A single second uses its own StringTable entry in place of the
            // number.
            if (seconds == 1)//sec
            {
                secondsText = StringTable.ReadString(135007) + CountryCodes.SecLowercase;
            }
            else if (seconds > 0)
            {
                secondsText = string.Concat(new object[]
                {
                    seconds, 
                    StringTable.ReadString(65), 
                    CountryCodes.SecsLowercase
                });
            }
            // TrimEnd with an empty char array trims trailing white space.
            return (daysText + hoursText + minutesText + secondsText).TrimEnd(new char[0]);
        }

        public static string FormatTimeAgo(DateTime date, bool detailed = false)
        {
            DateTime now = DateTime.Now;
            // The first checks compare calendar days only. A later day gives NotYetOccured and the
            // same day gives Today, so only dates on earlier days reach the calculation below.
            if (date.Date > now.Date)
            {
                return CountryCodes.NotYetOccured;
            }
            if (date.Date == now.Date)
            {
                return CountryCodes.Today;
            }
            long ticks = now.Subtract(date).Ticks;
            if (ticks <= 0L)
            {
                return string.Empty;
            }
            // The elapsed ticks are read as a date counted from year 1, so Year - 1 is the number
            // of whole years. For example, 400 days lands in year 2, which gives 1 year.
            int years = new DateTime(ticks).Year - 1;
            // Shifting the original date by the whole years leaves less than a year between this
            // anniversary and now, and the loop below splits that gap into months.
            DateTime anniversary = date.AddYears(years);
            int months = 0;
            // Stops at the first month count that lands exactly on now (keeping it) or passes now
            // (keeping one less). Because the equality check runs first, 12 is reached only when
            // anniversary plus 12 months equals now exactly.
            for (int i = 1; i <= 12; i++)
            {
                if (anniversary.AddMonths(i) == now)// date is exactly X months away from original, stop
                {
                    months = i;
                    break;
                }
                if (anniversary.AddMonths(i) >= now)// date is >= than X months away, stop
                {
                    months = i - 1;
                    break;
                }
            }
            // Outside detailed mode, 12 months is rolled into one more year, so the short text
            // never shows 12 months.
            if (!detailed && months == 12)
            {
                years++;
                months = 0;
            }
            if (!detailed)
            {
                // Chooses one of four shapes: under a month, months only, years only, or both. The
                // plural unit is used only when the count is above 1.
                if (years == 0 && months == 0)
                {
                    return CountryCodes.LessThanAMonth;
                }
                if (years == 0)
                {
                    return string.Format(StringTable.ReadString(135012), months, (months > 1) ? CountryCodes.MonthsLowercase : CountryCodes.MonthLowercase);
                }
                if (months == 0)
                {
                    return string.Format(StringTable.ReadString(135012), years, (years > 1) ? CountryCodes.YearsLowercase : CountryCodes.YearLowercase);
                }
                return string.Format(StringTable.ReadString(135027), new object[]
                {
                    years,
                    (years > 1) ? CountryCodes.YearsLowercase : CountryCodes.YearLowercase,
                    months,
                    (months > 1) ? CountryCodes.MonthsLowercase : CountryCodes.MonthLowercase
                });
            }
            else
            {
                // Days are counted after the months are added. Hours, minutes and seconds are
                // taken from now minus the anniversary, which works because AddMonths keeps the
                // time of day: those components are the same as for the remainder. In this mode
                // months can still be 12.
                int days = now.Subtract(anniversary.AddMonths(months)).Days;
                int hours = now.Subtract(anniversary).Hours;
                int minutes = now.Subtract(anniversary).Minutes;
                int seconds = now.Subtract(anniversary).Seconds;
                return string.Format(StringTable.ReadString(135058), new object[]
                {
                    years,
                    (years > 1) ? CountryCodes.YearsLowercase : CountryCodes.YearLowercase,
                    months,
                    (months > 1) ? CountryCodes.MonthsLowercase : CountryCodes.MonthLowercase,
                    days,
                    (days > 1) ? CountryCodes.DaysLowercase : CountryCodes.DayLowercase,
                    hours,
                    (hours > 1) ? CountryCodes.HoursLowercase : CountryCodes.HourLowercase,
                    minutes,
                    (minutes > 1) ? CountryCodes.MinsLowercase : CountryCodes.MinLowercase,
                    seconds,
                    (seconds > 1) ? CountryCodes.SecsLowercase : CountryCodes.SecLowercase
                });
            }
        }


        public static string FormatTimeBetween(DateTime? start, DateTime? end)
        {
            if (!start.HasValue || !end.HasValue)
            {
                return string.Empty;
            }
            // When end is earlier than start, the span is negative, and FormatDuration returns an
            // empty string for it.
            return FormatDuration(end.GetValueOrDefault() - start.GetValueOrDefault());
        }

        public static string FormatTimeUntil(DateTime dueDate, bool detailed = false)
        {
            // This mirrors FormatTimeAgo for future dates. A due day already past gives Overdue,
            // and the current day gives LastDay.
            if (DateTime.Now.Date > dueDate.Date)
            {
                return CountryCodes.Overdue;
            }
            if (DateTime.Now.Date == dueDate.Date)
            {
                return CountryCodes.LastDay;
            }
            long ticks = dueDate.Subtract(DateTime.Now).Ticks;
            if (ticks <= 0L)
            {
                return string.Empty;
            }
            int years = new DateTime(ticks).Year - 1;
            // Unlike FormatTimeAgo, the anniversary here is built from the current time, and
            // DateTime.Now is read again at each step.
            DateTime anniversary = DateTime.Now.AddYears(years);
            int months = 0;
            for (int i = 1; i <= 12; i++)
            {
                // Only calendar dates are compared here, so the time of day of dueDate does not
                // affect the month count.
                if (anniversary.AddMonths(i).Date == dueDate.Date)
                {
                    months = i;
                    break;
                }
                if (anniversary.AddMonths(i).Date >= dueDate.Date)
                {
                    months = i - 1;
                    break;
                }
            }
            if (!detailed && months == 12)
            {
                years++;
                months = 0;
            }
            if (!detailed)
            {
                if (years == 0 && months == 0)
                {
                    // The remaining span's whole days plus one are shown with the remaining-day
                    // units. For example, a span of 8 days 22 hours gives 9.
                    int remainingDays = dueDate.Subtract(anniversary.AddMonths(months)).Days + 1;
                    return string.Format(StringTable.ReadString(135012), remainingDays, (remainingDays > 1) ? CountryCodes.DaysLowercaseRemaining : CountryCodes.DayLowercaseRemaining);
                }
                if (years == 0)
                {
                    return string.Format(StringTable.ReadString(135012), months, (months > 1) ? CountryCodes.MonthsLowercase : CountryCodes.MonthLowercase);
                }
                if (months == 0)
                {
                    return string.Format(StringTable.ReadString(135012), years, (years > 1) ? CountryCodes.YearsLowercase : CountryCodes.YearLowercase);
                }
                return string.Format(StringTable.ReadString(135027), new object[]
                {
                    years,
                    (years > 1) ? CountryCodes.YearsLowercase : CountryCodes.YearLowercase,
                    months,
                    (months > 1) ? CountryCodes.MonthsLowercase : CountryCodes.MonthLowercase
                });
            }
            else
            {
                // This follows the same detailed breakdown as FormatTimeAgo, measured from the
                // anniversary forward to dueDate.
                int days = dueDate.Subtract(anniversary.AddMonths(months)).Days;
                int hours = dueDate.Subtract(anniversary).Hours;
                int minutes = dueDate.Subtract(anniversary).Minutes;
                int seconds = dueDate.Subtract(anniversary).Seconds;
                return string.Format(StringTable.ReadString(135058), new object[]
                {
                    years,
                    (years > 1) ? CountryCodes.YearsLowercase : CountryCodes.YearLowercase,
                    months,
                    (months > 1) ? CountryCodes.MonthsLowercase : CountryCodes.MonthLowercase,
                    days,
                    (days > 1) ? CountryCodes.DaysLowercase : CountryCodes.DayLowercase,
                    hours,
                    (hours > 1) ? CountryCodes.HoursLowercase : CountryCodes.HourLowercase,
                    minutes,
                    (minutes > 1) ? CountryCodes.MinsLowercase : CountryCodes.MinLowercase,
                    seconds,
                    (seconds > 1) ? CountryCodes.SecsLowercase : CountryCodes.SecLowercase
                });
            }
        }
    }
}

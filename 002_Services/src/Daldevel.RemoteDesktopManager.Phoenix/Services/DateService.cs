using System;

namespace App.Connections
{
    public class DefaultLocaleSet : TodoRepository
    {
    }

    public class HumanizerService : HumanizerBase, INamed
    {
        public string DisplayName
        {
            get
            {
                // A fixed name, returned unchanged on every call.
                return "DateService";
            }
        }

        public string FormatDate(System.Nullable<System.DateTime> date, bool longFormat)
        {
            return DateTimeHumanizer.FormatDate(date, longFormat);
        }

        public string FormatDateTime(System.Nullable<System.DateTime> date)
        {
            return DateTimeHumanizer.FormatDateTime(date);
        }

        public string FormatFileSize(long size)
        {
            return DateTimeHumanizer.FormatFileSize(size);
        }

        public string FormatDateCustom(System.Nullable<System.DateTime> date, bool longFormat)
        {
            return DateTimeHumanizer.FormatDateCustom(date, longFormat);
        }

        public string FormatDuration(System.TimeSpan duration)
        {
            return DateTimeHumanizer.FormatDuration(duration);
        }

        public string FormatDuration(int seconds)
        {
            return DateTimeHumanizer.FormatDuration(seconds);
        }


        /// <summary>
        /// Calls DateFormats directly and returns the same pattern that FormatDate passes to
        /// ToString.
        /// </summary>
        public string GetDatePattern(bool longFormat = false)
        {
            return DateFormats.GetDatePattern(longFormat);
        }

        public string FormatTimeBetween(System.Nullable<System.DateTime> start, System.Nullable<System.DateTime> end)
        {
            return DateTimeHumanizer.FormatTimeBetween(start, end);
        }

        public string FormatTimeUntil(System.DateTime dueDate, bool detailed = false)
        {
            return DateTimeHumanizer.FormatTimeUntil(dueDate, detailed);
        }

    }

    public class LocaleSettings : ILocale, INamed
    {
        public DataSource2[] Locales
        {
            get
            {
                // Reads the registry's DataSources on each access instead of keeping its own list.
                return DataSourceRegistry.DataSources;
            }
        }
            

		public string DisplayName
        {
            get
            {
                // A fixed name, independent of any locale data.
                return "DateServiceMock";
            }
        }

    }

    /// <summary>
    /// Every override returns a constant, so these options cannot be changed through this type:
    /// UseLocalTime is always on, and the other four are always off.
    /// </summary>
    public class HumanizeOptions : UserDataAccess
    {
        public override bool UseRelativeDates
        {
            get
            {
                return false;
            }
        }

        public override bool ShowSeconds
        {
            get
            {
                return false;
            }
        }

        public override bool UseLocalTime
        {
            get
            {
                return true;
            }
        }

        public override bool AllowNegativeSpans
        {
            get
            {
                return false;
            }
        }

        public override bool IncludeWeeks
        {
            get
            {
                return false;
            }
        }
    }
}

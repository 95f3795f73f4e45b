using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Date range of log rows to purge or delete.
	/// </summary>
	public class TimestampArgs : EventArgs
	{
		public TimestampArgs(DateTime date, DateRangeSelectionType rangeType)
		{
			Date = date;
			RangeType = rangeType;
		}

		/// <summary>
		/// Rows older (LessThan), newer (MoreThan) or up to (Between, from the beginning) this date are selected.
		/// </summary>
		public DateTime Date { get; private set; }

		public DateRangeSelectionType RangeType { get; private set; }

		public bool Matches(DateTime value)
		{
			switch (RangeType)
			{
				case DateRangeSelectionType.MoreThan:
					return value > Date;
				case DateRangeSelectionType.LessThan:
				case DateRangeSelectionType.Between:
				default:
					return value <= Date;
			}
		}
	}
}

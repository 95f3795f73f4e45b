using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Turns values into database parameter values.
	/// </summary>
	public static class ValueFormatter
	{
		/// <summary>
		/// The text, or DBNull for null or empty text.
		/// </summary>
		public static object Format(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return DBNull.Value;
			}

			return value;
		}

		/// <summary>
		/// The text cut to the length of its column (0: no limit), or DBNull for null or empty text.
		/// </summary>
		public static object Truncate(string value, int maxLength)
		{
			if (maxLength > 0 && value != null && value.Length > maxLength)
			{
				value = value.Substring(0, maxLength);
			}

			return Format(value);
		}
	}
}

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
	}
}

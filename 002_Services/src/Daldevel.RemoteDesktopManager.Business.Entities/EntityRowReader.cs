using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Reads the columns of a data row into the server entities; a column that the query did not return gives the default value.
	/// </summary>
	internal static class EntityRowReader
	{
		internal static T Get<T>(DataRow row, string column, T defaultValue = default(T))
		{
			if (row == null || row.Table == null || !row.Table.Columns.Contains(column))
			{
				return defaultValue;
			}

			object value = row[column];
			if (value == null || value == DBNull.Value)
			{
				return defaultValue;
			}

			if (value is T)
			{
				return (T)value;
			}

			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (target == typeof(Guid))
			{
				return (T)(object)new Guid(value.ToString());
			}

			if (target.IsEnum)
			{
				return (T)Enum.ToObject(target, Convert.ToInt32(value));
			}

			return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

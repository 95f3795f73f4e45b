using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Daldevel.Utils
{
	/// <summary>
	/// Helpers for ADO.NET data tables and cell values.
	/// </summary>
	public static class DataSetUtils
	{
		/// <summary>
		/// A table named after T with one column per readable public instance property of T (nullable types
		/// unwrapped) and one row per item; null values become DBNull.
		/// </summary>
		public static DataTable ConvertListToDataTable<T>(IEnumerable<T> items)
		{
			Type type = typeof(T);
			DataTable table = new DataTable(type.Name);
			List<PropertyInfo> properties = new List<PropertyInfo>();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || property.GetIndexParameters().Length > 0)
				{
					continue;
				}

				Type columnType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
				table.Columns.Add(property.Name, columnType);
				properties.Add(property);
			}

			if (items == null)
			{
				return table;
			}

			foreach (T item in items)
			{
				if (item == null)
				{
					continue;
				}

				DataRow row = table.NewRow();
				foreach (PropertyInfo property in properties)
				{
					row[property.Name] = property.GetValue(item, null) ?? DBNull.Value;
				}

				table.Rows.Add(row);
			}

			return table;
		}

		public static bool IsNullOrDBNull(object value)
		{
			return value == null || value is DBNull;
		}

		/// <summary>
		/// True for null, DBNull and a value whose text is empty.
		/// </summary>
		public static bool IsNullOrDBNullOrEmpty(object value)
		{
			return IsNullOrDBNull(value) || string.IsNullOrEmpty(Convert.ToString(value));
		}
	}
}

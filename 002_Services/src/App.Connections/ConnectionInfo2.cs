using System;
using System.Collections.Generic;
using System.Data;

namespace App.Connections
{
	/// <summary>
	/// A security group (a folder of entries with its own permissions): typed access to a row of a group table,
	/// or a group built by code. Each property reads and writes the column of the same name when there is a row.
	/// </summary>
	public class ConnectionInfo2
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public ConnectionInfo2()
		{
		}

		public ConnectionInfo2(DataRow row)
		{
			Row = row;
			OriginalName = Name;
		}

		/// <summary>
		/// The row of the group table (null for a group built by code).
		/// </summary>
		public DataRow Row { get; private set; }

		/// <summary>
		/// The row holds the given version (Original: the group was read from the database and is being changed).
		/// </summary>
		public bool HasVersion(DataRowVersion version)
		{
			return Row != null && Row.HasVersion(version);
		}

		public Guid ID
		{
			get { return Get<Guid>("ID"); }
			set { Set("ID", value); }
		}

		public Guid Id
		{
			get { return ID; }
			set { ID = value; }
		}

		public string Name
		{
			get { return Get<string>("Name"); }
			set { Set("Name", value); }
		}

		public string Description
		{
			get { return Get<string>("Description"); }
			set { Set("Description", value); }
		}

		/// <summary>
		/// Name of the group before it was edited (to rename its entries).
		/// </summary>
		public string OriginalName { get; set; }

		/// <summary>
		/// Same as OriginalName (what the server calls it when a group is saved: the entries under that name move with it).
		/// </summary>
		public string Connections
		{
			get { return OriginalName; }
			set { OriginalName = value; }
		}

		private T Get<T>(string column)
		{
			object value;
			if (Row != null && Row.Table != null && Row.Table.Columns.Contains(column))
			{
				value = Row.IsNull(column) ? null : Row[column];
			}
			else if (!values.TryGetValue(column, out value))
			{
				value = null;
			}

			if (value == null)
			{
				return default(T);
			}

			if (typeof(T) == typeof(Guid) && !(value is Guid))
			{
				Guid id;
				return Guid.TryParse(value.ToString(), out id) ? (T)(object)id : default(T);
			}

			return (T)value;
		}

		private void Set(string column, object value)
		{
			if (Row != null && Row.Table != null && Row.Table.Columns.Contains(column))
			{
				Row[column] = value ?? DBNull.Value;
				return;
			}

			values[column] = value;
		}
	}
}

using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Typed access to a row of a role or user table, with the rights both kinds of row hold: each property reads
	/// and writes the column of the same name; a column the table lacks reads as the default and is not written.
	/// </summary>
	public abstract class SecurityRightsRow
	{
		protected SecurityRightsRow(DataRow row)
		{
			Row = row;
		}

		public DataRow Row { get; private set; }

		public Guid ID
		{
			get { return Get<Guid>("ID"); }
			set { Set("ID", value); }
		}

		public string Name
		{
			get { return Get<string>("Name"); }
			set { Set("Name", value); }
		}

		/// <summary>
		/// The full name of a user or the description of a role, kept in the FullName column of the security table.
		/// </summary>
		public string Description
		{
			get { return Get<string>("FullName"); }
			set { Set("FullName", value); }
		}

		public bool IsAdministrator
		{
			get { return Get<bool>("IsAdministrator"); }
			set { Set("IsAdministrator", value); }
		}

		public bool CanAdd
		{
			get { return Get<bool>("CanAdd"); }
			set { Set("CanAdd", value); }
		}

		public bool CanEdit
		{
			get { return Get<bool>("CanEdit"); }
			set { Set("CanEdit", value); }
		}

		public bool CanDelete
		{
			get { return Get<bool>("CanDelete"); }
			set { Set("CanDelete", value); }
		}

		public string CustomSecurity
		{
			get { return Get<string>("CustomSecurity"); }
			set { Set("CustomSecurity", value); }
		}

		protected T Get<T>(string column)
		{
			if (Row == null || Row.Table == null || !Row.Table.Columns.Contains(column) || Row.IsNull(column))
			{
				return default(T);
			}

			return (T)Row[column];
		}

		protected void Set(string column, object value)
		{
			if (Row == null || Row.Table == null || !Row.Table.Columns.Contains(column))
			{
				return;
			}

			Row[column] = value ?? DBNull.Value;
		}
	}
}

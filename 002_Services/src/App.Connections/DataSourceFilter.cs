using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// Filters applied to the entries of a data source when they are loaded.
	/// </summary>
	public class DataSourceFilter
	{
		/// <summary>
		/// Departments given on the command line (/department): only their entries are kept.
		/// </summary>
		public string[] DepartmentCommandLine { get; set; }

		public bool HasFilters
		{
			get { return !ArrayUtils.IsNullOrEmpty(DepartmentCommandLine); }
		}

		/// <summary>
		/// True when the entry passes every filter.
		/// </summary>
		public bool Matches(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (ArrayUtils.IsNullOrEmpty(DepartmentCommandLine))
			{
				return true;
			}

			string department = connection.MetaInformation == null ? null : connection.MetaInformation.Department;
			return DepartmentCommandLine.Any(d => string.Equals(d, department, StringComparison.OrdinalIgnoreCase));
		}
	}
}

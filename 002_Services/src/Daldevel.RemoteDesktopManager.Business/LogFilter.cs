using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Criteria to select rows of an activity log or of the local application log. Empty criteria select everything.
	/// </summary>
	public class LogFilter
	{
		public LogFilter()
		{
			Type = new List<int>();
		}

		/// <summary>
		/// Local log: the record types (LocalLogType values) to keep; empty keeps every type.
		/// </summary>
		public List<int> Type { get; set; }

		/// <summary>
		/// Local log: the application version that wrote the records.
		/// </summary>
		public string Version { get; set; }

		public Guid? ConnectionID { get; set; }

		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }

		public DateTime? StartDateUTC { get; set; }

		public DateTime? EndDateUTC { get; set; }

		public string LoggedUserName { get; set; }

		public string MachineName { get; set; }

		public string UserName { get; set; }

		public string GroupName { get; set; }

		public string Message { get; set; }

		public string Comment { get; set; }

		public string Prompt { get; set; }
	}
}

using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Filter of the connection log records asked from a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMOLogFilter
	{
		public Guid? ConnectionId { get; set; }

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

		public LogFilterEntity ConvertToLogFilterEntity()
		{
			return new LogFilterEntity
			{
				ConnectionId = ConnectionId,
				StartDate = StartDate,
				EndDate = EndDate,
				StartDateUTC = StartDateUTC,
				EndDateUTC = EndDateUTC,
				LoggedUserName = LoggedUserName,
				MachineName = MachineName,
				UserName = UserName,
				GroupName = GroupName,
				Message = Message,
				Comment = Comment,
				Prompt = Prompt
			};
		}
	}
}

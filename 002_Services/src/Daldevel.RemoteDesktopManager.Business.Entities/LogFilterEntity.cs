using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Filter of the connection log records as the server web API carries it (see <see cref="Daldevel.RemoteDesktopManager.RDMOLogFilter"/>).
	/// </summary>
	[Serializable]
	public class LogFilterEntity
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
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A connection log record (an entry opened, closed or failed) as the server web API returns it.
	/// </summary>
	[Serializable]
	public class ConnectionLogEntity
	{
		public Guid ID { get; set; }

		public Guid ConnectionID { get; set; }

		public string ConnectionName { get; set; }

		public string ConnectionTypeName { get; set; }

		public string GroupName { get; set; }

		public string HostName { get; set; }

		public string UserName { get; set; }

		public string LoggedUserName { get; set; }

		public string MachineName { get; set; }

		public string Message { get; set; }

		public int MessageType { get; set; }

		public DateTime StartDateTime { get; set; }

		public DateTime? EndDateTime { get; set; }

		public string Comment { get; set; }

		public string Prompt { get; set; }

		public string ClosePrompt { get; set; }
	}
}

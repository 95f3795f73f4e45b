using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A connection log record (an entry opened, closed or failed) as a server keeps it: the values that the web API
	/// entity (<see cref="LogEntryEntity"/>) and the object sent to the SOAP services (<see cref="RDMOLogEntry"/>) share.
	/// </summary>
	[Serializable]
	public abstract class LogEntryEntityBase
	{
		public Guid ID { get; set; }

		public Guid ConnectionID { get; set; }

		public ConnectionLogMessage MessageType { get; set; }

		public string Message { get; set; }

		public string Comment { get; set; }

		public string Prompt { get; set; }

		public string ClosePrompt { get; set; }

		public string Data { get; set; }

		public int? OpenMode { get; set; }

		public int? CloseMode { get; set; }

		public int? Cost { get; set; }

		public int? Status { get; set; }

		public DateTime StartDateTime { get; set; }

		public DateTime? EndDateTime { get; set; }

		public int? ActivityDuration { get; set; }

		public bool? SupportClose { get; set; }

		public bool? IsEmbedded { get; set; }

		public string UserName { get; set; }

		public string MachineName { get; set; }

		public string ConnectionName { get; set; }

		public string ConnectionTypeName { get; set; }

		public string GroupName { get; set; }

		public string HostName { get; set; }
	}
}

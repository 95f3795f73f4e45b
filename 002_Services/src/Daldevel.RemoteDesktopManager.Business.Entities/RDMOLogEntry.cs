using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A connection log record (an entry opened, closed or failed) sent to a server (RDMS, RDMO).
	/// </summary>
	[Serializable]
	public class RDMOLogEntry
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

		/// <summary>
		/// Security group of the entry (id as text); the spelling is the one the callers use.
		/// </summary>
		public string SecurityGoup { get; set; }

		public LogEntryEntity ToLogEntryEntity()
		{
			return new LogEntryEntity
			{
				ID = ID,
				ConnectionID = ConnectionID,
				MessageType = MessageType,
				Message = Message,
				Comment = Comment,
				Prompt = Prompt,
				ClosePrompt = ClosePrompt,
				Data = Data,
				OpenMode = OpenMode,
				CloseMode = CloseMode,
				Cost = Cost,
				Status = Status,
				StartDateTime = StartDateTime,
				EndDateTime = EndDateTime,
				ActivityDuration = ActivityDuration,
				SupportClose = SupportClose,
				IsEmbedded = IsEmbedded,
				UserName = UserName,
				MachineName = MachineName,
				ConnectionName = ConnectionName,
				ConnectionTypeName = ConnectionTypeName,
				GroupName = GroupName,
				HostName = HostName,
				SecurityGroup = SecurityGoup
			};
		}
	}
}

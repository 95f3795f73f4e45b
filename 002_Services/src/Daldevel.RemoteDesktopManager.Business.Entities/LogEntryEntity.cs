using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A connection log record as the server web API carries it (see <see cref="RDMOLogEntry"/>).
	/// </summary>
	[Serializable]
	public class LogEntryEntity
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

		public string SecurityGroup { get; set; }

		internal RDMOLogEntry ToRdmo()
		{
			var entity = this;
			return new RDMOLogEntry
			{
				ID = entity.ID,
				ConnectionID = entity.ConnectionID,
				MessageType = entity.MessageType,
				Message = entity.Message,
				Comment = entity.Comment,
				Prompt = entity.Prompt,
				ClosePrompt = entity.ClosePrompt,
				Data = entity.Data,
				OpenMode = entity.OpenMode,
				CloseMode = entity.CloseMode,
				Cost = entity.Cost,
				Status = entity.Status,
				StartDateTime = entity.StartDateTime,
				EndDateTime = entity.EndDateTime,
				ActivityDuration = entity.ActivityDuration,
				SupportClose = entity.SupportClose,
				IsEmbedded = entity.IsEmbedded,
				UserName = entity.UserName,
				MachineName = entity.MachineName,
				ConnectionName = entity.ConnectionName,
				ConnectionTypeName = entity.ConnectionTypeName,
				GroupName = entity.GroupName,
				HostName = entity.HostName,
				SecurityGoup = SecurityGroup
			};
		}
	}
}

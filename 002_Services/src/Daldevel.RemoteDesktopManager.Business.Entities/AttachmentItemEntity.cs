using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A document attached to an entry, as the server keeps its description (the content is sent apart).
	/// </summary>
	[Serializable]
	public class AttachmentItemEntity
	{
		public Guid ID { get; set; }

		public Guid ConnectionID { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string FileName { get; set; }

		public long FileSize { get; set; }

		public bool IsPrivate { get; set; }

		public string CreatedBy { get; set; }

		public DateTime CreationDateTime { get; set; }

		public string SafePassword { get; set; }

		/// <summary>
		/// The attachment as the entry's document list keeps it.
		/// </summary>
		public AttachmentItem ToAttachmentItem()
		{
			return new AttachmentItem
			{
				ID = ID,
				ConnectionID = ConnectionID,
				Title = Title,
				Description = Description,
				Filename = FileName,
				Size = FileSize,
				IsPrivate = IsPrivate,
				CreatedBy = CreatedBy,
				CreationDateTime = CreationDateTime,
				SafePassword = SafePassword
			};
		}

		internal void CopyFrom(AttachmentItem item)
		{
			ID = item.ID;
			ConnectionID = item.ConnectionID;
			Title = item.Title;
			Description = item.Description;
			FileName = item.Filename;
			FileSize = item.Size;
			IsPrivate = item.IsPrivate;
			CreatedBy = item.CreatedBy;
			CreationDateTime = item.CreationDateTime;
			SafePassword = item.SafePassword;
		}
	}
}

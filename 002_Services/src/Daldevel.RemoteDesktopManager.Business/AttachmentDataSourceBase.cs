using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class AttachmentDataSourceBase
	{
		public virtual AttachmentItem GetEmbeddedAttachment(string connectionId, string attachmentId)
		{
			return default(AttachmentItem);
		}

		public virtual void UploadAttachment(AttachmentItem attachmentItem)
		{
		}

		public virtual void UploadAttachment(AttachmentItem attachmentItem, string fileName)
		{
		}

		public virtual void AddAttachment(AttachmentItem attachmentItem, string fileName)
		{
		}

		public virtual bool CanAddAttachments { get; set; }

		public virtual bool CanRemoveAttachments { get; set; }

		public virtual void DeleteAttachment(AttachmentItem attachmentItem)
		{
		}

		public virtual void OnConnectionUpdated(Connection connection, object state)
		{
		}

		public virtual ItemList<AttachmentItem> GetAttachments(Connection connection)
		{
			return default(ItemList<AttachmentItem>);
		}

		public virtual byte[] DownloadDocument(AttachmentItem attachmentItem)
		{
			return default(byte[]);
		}
	}
}

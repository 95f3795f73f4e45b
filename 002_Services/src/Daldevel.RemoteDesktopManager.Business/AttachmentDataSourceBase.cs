using System.Data;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The document (attachment) storage of a data source. This base stores nothing: data sources that keep
	/// documents (RDMS, RDMO, databases) override the storage methods.
	/// </summary>
	public class AttachmentDataSourceBase
	{
		/// <summary>
		/// The data source the documents belong to.
		/// </summary>
		public DataSource2 Parent { get; set; }

		#region Capabilities

		public virtual bool SupportsLocalFiles
		{
			get { return false; }
		}

		public virtual bool SupportsRemoteStorage
		{
			get { return false; }
		}

		public virtual bool CanAddAttachments
		{
			get { return SupportsRemoteStorage; }
		}

		public virtual bool CanRemoveAttachments
		{
			get { return SupportsRemoteStorage; }
		}

		#endregion

		#region Called by the application

		/// <summary>
		/// Stores a new document read from a file.
		/// </summary>
		public void Insert(AttachmentItem attachmentItem, string fileName)
		{
			if (attachmentItem == null)
			{
				return;
			}

			AddAttachment(attachmentItem, fileName);
		}

		public void Delete(AttachmentItem attachmentItem)
		{
			if (attachmentItem == null)
			{
				return;
			}

			DeleteAttachment(attachmentItem);
		}

		#endregion

		#region Storage

		public virtual ItemList<AttachmentItem> GetAttachments(Connection connection)
		{
			return new ItemList<AttachmentItem>();
		}

		public virtual AttachmentItem GetEmbeddedAttachment(string connectionId, string attachmentId)
		{
			return null;
		}

		public virtual void AddAttachment(AttachmentItem attachmentItem, string fileName)
		{
			UploadAttachment(attachmentItem, fileName);
		}

		public virtual void UploadAttachment(AttachmentItem attachmentItem, string fileName)
		{
			UploadAttachmentFromFile(attachmentItem, fileName);
		}

		public virtual void UploadAttachmentFromFile(AttachmentItem attachmentItem, string filePath)
		{
		}

		/// <summary>
		/// Saves the description of a document.
		/// </summary>
		public virtual void UploadAttachment(AttachmentItem attachmentItem)
		{
		}

		public virtual void SaveAttachment(AttachmentItem attachmentItem)
		{
			UploadAttachment(attachmentItem);
		}

		public virtual AttachmentItem ImportAttachment(string fileName, string title)
		{
			return null;
		}

		public virtual byte[] DownloadDocument(AttachmentItem attachmentItem)
		{
			return DownloadAttachment(attachmentItem);
		}

		public virtual byte[] DownloadAttachment(AttachmentItem attachmentItem)
		{
			return null;
		}

		public virtual void DeleteAttachment(AttachmentItem attachmentItem)
		{
		}

		/// <summary>
		/// Deletes every document of an entry (when the entry is deleted), inside the caller's transaction.
		/// </summary>
		public virtual void DeleteConnectionAttachments(Connection connection, IDbTransaction transaction)
		{
		}

		public virtual void AttachToConnection(Connection connection, object state)
		{
			OnConnectionUpdated(connection, state);
		}

		public virtual void OnConnectionUpdated(Connection connection, object state)
		{
		}

		#endregion
	}
}

using System.Data;
using App.Connections;
using Daldevel.Utils;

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

		public virtual bool IsSupported
		{
			get { return SupportsAttachments; }
		}

		public virtual bool IsEnabled
		{
			get { return SupportsAttachments; }
		}

		public virtual bool SupportsAttachments
		{
			get { return false; }
		}

		public virtual bool SupportsAttachmentLoading
		{
			get { return SupportsAttachments; }
		}

		/// <summary>
		/// The documents of the data source may be read (the SQLite store asks for a licence).
		/// </summary>
		public virtual bool CanLoadAttachments
		{
			get { return true; }
		}

		public virtual bool CanSaveAttachments
		{
			get { return true; }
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

		public virtual void Delete(AttachmentItem attachmentItem)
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
			if (!CanLoadAttachments)
			{
				return new ItemList<AttachmentItem>();
			}

			return GetByConnection(connection) ?? new ItemList<AttachmentItem>();
		}

		#endregion

		#region Database storage (overridden by the stores of the SQL data sources)

		public virtual ItemList<AttachmentItem> GetByConnection(Connection connection)
		{
			return new ItemList<AttachmentItem>();
		}

		public virtual AttachmentItem GetByName(string connectionID, string fileName)
		{
			return null;
		}

		public virtual byte[] GetContent(AttachmentItem attachmentItem)
		{
			return null;
		}

		public virtual void Save(AttachmentItem attachmentItem, string fileName)
		{
		}

		public virtual void Update(AttachmentItem attachmentItem)
		{
		}

		public virtual void ReplaceContent(AttachmentItem attachmentItem, string fileName)
		{
		}

		public virtual void DeleteByConnection(Connection connection, object transaction)
		{
		}

		/// <summary>
		/// The content of a document as it is stored: encrypted with a key of its own.
		/// </summary>
		protected byte[] AESEncrypt(AttachmentItem attachmentItem, byte[] data)
		{
			return EncryptionUtils.Encrypt(data ?? new byte[0], attachmentItem.ID.ToString());
		}

		protected byte[] AESDecrypt(AttachmentItem attachmentItem, byte[] data)
		{
			return EncryptionUtils.Decrypt(data, attachmentItem.ID.ToString());
		}

		protected byte[] DecodeAttachmentData(AttachmentItem attachmentItem, byte[] data)
		{
			return AESDecrypt(attachmentItem, data);
		}

		protected byte[] DeflateDecompress(AttachmentItem attachmentItem, byte[] data)
		{
			return AESDecrypt(attachmentItem, data);
		}

		#endregion

		#region Storage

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
			if (CanSaveAttachments)
			{
				Save(attachmentItem, filePath);
			}
		}

		/// <summary>
		/// Saves the description of a document.
		/// </summary>
		public virtual void UploadAttachment(AttachmentItem attachmentItem)
		{
			if (CanSaveAttachments)
			{
				Update(attachmentItem);
			}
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
			return CanLoadAttachments ? GetContent(attachmentItem) : null;
		}

		public virtual void DeleteAttachment(AttachmentItem attachmentItem)
		{
		}

		/// <summary>
		/// Deletes every document of an entry (when the entry is deleted), inside the caller's transaction.
		/// </summary>
		public virtual void DeleteConnectionAttachments(Connection connection, IDbTransaction transaction)
		{
			DeleteByConnection(connection, transaction);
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

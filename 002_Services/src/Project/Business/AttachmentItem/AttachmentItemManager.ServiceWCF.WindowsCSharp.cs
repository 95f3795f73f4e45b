/*
 * Stores, lists and transfers connection attachments through a remote client reached via the
 * parent data source. Attachment metadata crosses the client boundary as RDMOAttachmentItem
 * objects, so Generate and ToRdmoAttachmentItem convert in each direction. Save results are
 * reported through ShowSaveError. The download, import and upload steps run inside
 * ShowWaitProgress, where the callback writes a captured local that is then returned or checked.
 */
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	public class RdmsAttachmentSource : AttachmentDataSourceBase
	{
		public override bool SupportsLocalFiles { get { return true; } }
		public override bool SupportsRemoteStorage { get { return true; } }
		/// <summary>
		/// Parent must be an RDMSConnectionDataSource. Otherwise the "as" cast yields null, and
		/// every Client call below throws NullReferenceException.
		/// </summary>
		protected RDMSConnectionDataSource DataSource { get { return this.Parent as RDMSConnectionDataSource; } }

		public override void SaveAttachment(AttachmentItem item)
		{
			if (item == null)
				return;
			
			var result = DataSource.Client.SaveAttachment(ToRdmoAttachmentItem(item));
			ShowSaveError(result);
		}

		/// <summary>
		/// Success shows nothing, MaximumAttachmentSizeReached shows a plain message, and any other
		/// result shows an error with the result's name appended to the text.
		/// </summary>
		private static void ShowSaveError(Daldevel.RemoteDesktopManager.SaveResult result)
		{
			if (result == Daldevel.RemoteDesktopManager.SaveResult.Success)
				return;
			if (result == Daldevel.RemoteDesktopManager.SaveResult.MaximumAttachmentSizeReached)
				AppServices.Dialogs.ShowMessage(ErrorMessages.UnableToSaveTheDocumentMaximumAttachmentSizeReached, false);
			else
				AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToSaveTheDocumentErrorCode + result, false);
		}

		public override void AttachToConnection(Connection conn, object param)
		{
		}

		public override ItemList<AttachmentItem> GetAttachments(Connection conn)
		{
			if(conn == null)
				return null;
			
			// The client takes the connection ID as a string, not a Guid-typed value.
			var WCFAttachmentItems = DataSource.Client.GetAllAttachmentItems(conn.ID.ToString());
			var items = new ItemList<AttachmentItem>();
			foreach (var item in WCFAttachmentItems)
			{
				// Generate maps a null element to null, so the returned list can contain null
				// entries.
				var newItem = Generate(item);

				items.Add(newItem);
			}
			
			return items;
		}

		public override byte[] DownloadAttachment(AttachmentItem item)
		{			
			byte[] blockContent = null; 
	

			if(item == null)
				return null;

			AppServices.Dialogs.ShowWaitProgress(ErrorMessages.DownloadingDocument, () =>
			{
				// Assigns the captured local. If the callback never assigns it, the method returns
				// null.
				blockContent = DataSource.Client.GetAttachmentFile(item.ConnectionID.ToString(), item.ID.ToString());
			});

			return blockContent;
		}

		public override AttachmentItem ImportAttachment(string filename, string title)
		{
			if(string.IsNullOrEmpty(filename))
				return null;
				
			AttachmentItem attachment = null;

			AppServices.Dialogs.ShowWaitProgress(ErrorMessages.DownloadingDocument, () =>
			{
				var value = DataSource.Client.OpenAttachmentFromLocalFile(filename, title);
				// The client returns serialized data for a new attachment, which is deserialized
				// here.
				attachment = Serializer.Deserialize<AttachmentItem>(value, false);
			});

			return attachment;
		}

		public override void UploadAttachment(AttachmentItem item)
		{
			if(item == null)
				return;

			// Starts as Success so that no message is shown unless the callback stores a failure.
			var result = Daldevel.RemoteDesktopManager.SaveResult.Success;
			AppServices.Dialogs.ShowWaitProgress(ErrorMessages.UploadingDocument, () =>
			{
				result = DataSource.Client.SaveAttachment(ToRdmoAttachmentItem(item));
			});
			ShowSaveError(result);
		}

		public override void UploadAttachmentFromFile(AttachmentItem item, string filePath)
		{
			if(item == null)
				return;
			
			// Metadata is taken from the file itself; for example, a path ending in "a.pdf" gives
			// Filename "a.pdf" and a Size equal to its byte count.
			var fileContent = System.IO.File.ReadAllBytes(filePath);
			item.CreatedBy = SecurityContext.WindowsUserName;
			item.CreationDateTime = DateTime.Now;
			item.Filename = Path.GetFileName(filePath); 
			item.Size = fileContent.Length;
			
			// Metadata is saved first, and the file bytes are saved only after that succeeds. The
			// bytes are keyed by ConnectionID and ID, which must match the saved record.
			var result = DataSource.Client.SaveAttachment(ToRdmoAttachmentItem(item));
			if(result == Daldevel.RemoteDesktopManager.SaveResult.Success)
			{
				result = DataSource.Client.SaveAttachmentFile(item.ConnectionID.ToString(), item.ID.ToString(), fileContent);
				ShowSaveError(result);
			}else if (result == Daldevel.RemoteDesktopManager.SaveResult.MaximumAttachmentSizeReached)
			{
				AppServices.Dialogs.ShowMessage(ErrorMessages.UnableToSaveTheDocumentMaximumAttachmentSizeReached, false);
			}
			else
			{
				AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToSaveTheDocumentErrorCode + result, false);
			}
		}


		/// <summary>
		/// Maps fields one by one, with FileName becoming Filename and FileSize becoming Size.
		/// </summary>
		static AttachmentItem Generate(RDMOAttachmentItem item)
		{
			if(item == null)
				return null;

			return new AttachmentItem()
			{
				ConnectionID = item.ConnectionID ,
				CreatedBy = item.CreatedBy,
				CreationDateTime = item.CreationDateTime,
				Description = item.Description,
				Filename = item.FileName,
				ID = item.ID ,
				IsPrivate = item.IsPrivate ,
				Size = item.FileSize  ,
				Title = item.Title
			};
		}

        /// <summary>
        /// The inverse of Generate, with the same field pairs in the other direction.
        /// </summary>
        static RDMOAttachmentItem ToRdmoAttachmentItem(AttachmentItem item)
        {
            if (item == null)
                return null;

            return new RDMOAttachmentItem
            {
                ConnectionID = item.ConnectionID,
                CreatedBy = item.CreatedBy,
                CreationDateTime = item.CreationDateTime,
                Description = item.Description,
                FileName = item.Filename,
                FileSize = item.Size,
                ID = item.ID,
                IsPrivate = item.IsPrivate,
                Title = item.Title
            };
        }
	}
}

/*
 * Stores and fetches connection attachments through the Client of the parent
 * RDMOConnectionDataSource, converting between AttachmentItem and the service's RDMOAttachmentItem
 * in each direction. Whether attachments may be added or removed depends only on a runtime flag
 * that is not serialized. Downloads, embedded lookups and the metadata-only upload run inside
 * AppServices.Dialogs.ShowWaitProgress, and the callback writes its result into a captured local
 * that the method then returns. The file upload saves metadata first and content second, and
 * deletes the metadata again if the content save fails.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace App.Connections
{
    public class RdmoAttachmentStore : AttachmentDataSourceBase
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _dataSourceAllowAttachments = false;

    

        public RdmoAttachmentStore()
            : base()
        {
        }

        #region Public Properties

        /// <summary>
        /// XmlIgnore keeps the flag out of saved settings, so it must be set again at runtime.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool DataSourceAllowAttachments
        {
            get { return _dataSourceAllowAttachments; }
            set { _dataSourceAllowAttachments = value; }
        }

        public override bool CanAddAttachments
        {
            get { return DataSourceAllowAttachments; }
        }

        public override bool CanRemoveAttachments
        {
            get { return DataSourceAllowAttachments; }
        }

        /// <summary>
        /// The as cast yields null when Parent is any other type.
        /// </summary>
        protected RDMOConnectionDataSource RdmoParent
        {
            get { return this.Parent as RDMOConnectionDataSource; }
        }

        #endregion

        #region Public Methods  

        /// <summary>
        /// The item is converted to the service type before the client deletes it.
        /// </summary>
        public override void DeleteAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
                return;

            SaveResult status = RdmoParent.Client.DeleteAttachment(ConvertToRDMOAttachmentItem(attachmentItem));
        }

        /// <summary>
        /// Connection updates need no work in this store.
        /// </summary>
        public override void OnConnectionUpdated(Connection connection, object state)
        {

        }

   

        /// <summary>
        /// Items keep the service's order, each converted by ConvertToAttachmentItem, and the
        /// connection ID is sent as its Guid string.
        /// </summary>
        public override ItemList<AttachmentItem> GetAttachments(Connection connection)
        {
            if (connection == null)
                return null;

            RDMOAttachmentItem[] attachments = RdmoParent.Client.GetAttachments(connection.ID.ToString());
            ItemList<AttachmentItem> result = new ItemList<AttachmentItem>();

            foreach (RDMOAttachmentItem info in attachments)
            {
                AttachmentItem item = ConvertToAttachmentItem(info);

                result.Add(item);
            }

            return result;
        }

        public override byte[] DownloadDocument(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
                return null;

            // Starts as an empty array, which is returned if the callback does not assign content.
            byte[] content = new byte[] { };

            // The attachment is addressed by connection ID and attachment ID, both sent as
            // strings.
            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.DownloadingDocument, () => { content = RdmoParent.Client.GetAttachmentDocument(attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString()); }, null);

            return content;
        }

        public override AttachmentItem GetEmbeddedAttachment(string connectionId, string attachmentId)
        {
            // Only connectionId is checked; attachmentId is passed to the client as given.
            if (string.IsNullOrEmpty(connectionId))
                return null;
            
            AttachmentItem result = null;

            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.DownloadingDocument, () =>
            {
                var eAttachment = RdmoParent.Client.GetEmbeddedAttachment(connectionId, attachmentId);

                if (string.IsNullOrEmpty(eAttachment))
                {
                    result = null;
                }
                else
                {
                    // These replacements rename the service's element names to the ones
                    // AttachmentItem deserializes: "<Filename>" becomes "<FileName>" and
                    // "<FileSize>" becomes "<Size>".
                    eAttachment = eAttachment.Replace("<Filename>", "<FileName>");
                    eAttachment = eAttachment.Replace("<FileSize>", "<Size>");
                    result = Serializer.Deserialize<AttachmentItem>(eAttachment, false);
                }
            }, null);
            return result;
        }

        public override void UploadAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
                return;

            // Starting at Success means the error box appears only when the callback stores
            // another status.
            SaveResult status = SaveResult.Success;
            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.UploadingDocument, () => 
                {
                    status = RdmoParent.Client.SaveAttachment(ConvertToRDMOAttachmentItem(attachmentItem));
                }, null);
            // Concatenating the enum appends its name, so a size failure shows the message
            // followed by "AttachmentSizeExceeded".
            if (status != SaveResult.Success)
                AppServices.Dialogs.ShowMessageBox(ErrorMessages.UnableToSaveTheDocumentErrorCode + status, false);
        }

        public override void UploadAttachment(AttachmentItem attachmentItem, string fileName)
        {
            if (attachmentItem == null)
                return;

            // The whole file is read into memory first, and its byte count becomes the recorded
            // Size.
            byte[] content = FileUtils.ReadAllBytes(fileName);

            // These stamps overwrite what the caller set, and GetFileName drops the directory, so
            // "C:\docs\a.pdf" is stored as "a.pdf".
            attachmentItem.CreatedBy = SecurityContext.WindowsUserName;
            attachmentItem.CreationDateTime = DateTime.Now;
            attachmentItem.Filename = System.IO.Path.GetFileName(fileName);
            attachmentItem.Size = content.Length;

            // Metadata must exist before the content is saved under the same connection and
            // attachment IDs; this overload shows no wait dialog.
            var status = RdmoParent.Client.SaveAttachment(ConvertToRDMOAttachmentItem(attachmentItem));

            if (status == SaveResult.Success)
            {
                var stat = RdmoParent.Client.SaveAttachmentDocument(attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString(), content);
                if (stat != SaveResult.Success)
                {
                    // Removes the metadata just saved so no attachment record remains without its
                    // content.
                    RdmoParent.Client.DeleteAttachment(ConvertToRDMOAttachmentItem(attachmentItem));
                    AppServices.Dialogs.ShowMessageBox(ErrorMessages.UnableToSaveTheDocumentErrorCode + stat, false);
                }
            }
            else if(status == SaveResult.AttachmentSizeExceeded)
            {
                // A size limit failure gets its own message; any other status falls through to the
                // generic message with the status name.
                AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToSaveTheDocumentMaximumAttachmentSizeReached, false);
            }
            else
            {
                bool res = AppServices.Dialogs.ShowMessageBox(ErrorMessages.UnableToSaveTheDocumentErrorCode + status, false);
            }
        }

        /// <summary>
        /// Adding is the same operation as uploading from a file.
        /// </summary>
        public override void AddAttachment(AttachmentItem attachmentItem, string fileName)
        {
            UploadAttachment(attachmentItem, fileName);
        }

        #endregion Public Methods

        #region Sub struct
        /// <summary>
        /// Copies field by field and maps the differing names: FileName to Filename and FileSize to
        /// Size. A null input gives null.
        /// </summary>
        private static AttachmentItem ConvertToAttachmentItem(RDMOAttachmentItem item)
        {
            if (item == null)
                return null;

            AttachmentItem ret = new AttachmentItem();
            ret.ConnectionID = item.ConnectionID;
            ret.CreatedBy = item.CreatedBy;
            ret.CreationDateTime = item.CreationDateTime;
            ret.Description = item.Description;
            ret.Filename = item.FileName;
            ret.ID = item.ID;
            ret.IsPrivate = item.IsPrivate;
            ret.Size = item.FileSize;
            ret.Title = item.Title;
            ret.SafePassword = item.SafePassword;
            return ret;
        }

        /// <summary>
        /// Mirror of ConvertToAttachmentItem, mapping Filename to FileName and Size to FileSize.
        /// </summary>
        private static RDMOAttachmentItem ConvertToRDMOAttachmentItem(AttachmentItem item)
        {
            if (item == null)
                return null;

            RDMOAttachmentItem ret = new RDMOAttachmentItem();
            ret.ConnectionID = item.ConnectionID;
            ret.CreatedBy = item.CreatedBy;
            ret.CreationDateTime = item.CreationDateTime;
            ret.Description = item.Description;
            ret.FileName = item.Filename;
            ret.ID = item.ID;
            ret.IsPrivate = item.IsPrivate;
            ret.FileSize = item.Size;
            ret.Title = item.Title;
            ret.SafePassword = item.SafePassword;
            return ret;
        }
        #endregion
    }
}

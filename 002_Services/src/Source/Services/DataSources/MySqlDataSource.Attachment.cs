/*
 * Fetches attachment data through a MySQL-backed parent data source, using its parameter factory
 * and scalar query execution. GetContent reads an item's raw bytes and passes them through
 * DecodeAttachmentData. GetByName reads a serialized record and deserializes it into an
 * AttachmentItem. Both methods use the same parameter-name resource for the attachment ID.
 */
using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace App.Connections
{
    public class MySQLAttachmentStore : AttachmentRepository
    {
        public MySQLAttachmentStore()
        {
        }

        public override bool SupportsAttachments { get { return true; } }
        public override bool SupportsAttachmentLoading { get { return true; } }

        protected MySQLConnectionDataSource ParentDataSource
        {
            // The as cast gives null when Parent is another type, so calls made through
            // ParentDataSource would then throw.
            get { return Parent as MySQLConnectionDataSource; }
        }

        public override byte[] GetContent(AttachmentItem i)
        {
            if (i == null)
                return null;

            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                ParentDataSource.CreateParameter(StringTable.ReadString(126896), i.ID)
            };

            byte[] att = ParentDataSource.ExecuteScalar<byte[]>(StringTable.ReadString(127057), parameters);

            // A missing row or a null column returns null before the decoder runs.
            if (att == null)
                return null;

            return DecodeAttachmentData(i, att);
        }

        public override AttachmentItem GetByName(string attachmentID, string itemID)
        {
            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                ParentDataSource.CreateParameter(StringTable.ReadString(126896), attachmentID),
                ParentDataSource.CreateParameter(StringTable.ReadString(127172), itemID)
            };

            string att = ParentDataSource.ExecuteScalar<string>(StringTable.ReadString(127203), parameters);

            // An empty string counts as no match, so nothing is deserialized.
            if (String.IsNullOrEmpty(att))
                return null;

            return Serializer.Deserialize<AttachmentItem>(att, false);
        }
    }
}

/*
 * Reads and writes attachment records through the parent DatabaseDataSource, building a parameter
 * array for each operation and running a command whose SQL text and parameter names come from
 * StringTable by numeric key. Each attachment's metadata is stored as a serialized AttachmentItem
 * and turned back into an object on read. The content bytes pass through the inherited AESEncrypt
 * before they are written and through AESDecrypt when read back. Save calls Exists first and then
 * either inserts a full row or hands off to Update. Update leaves the content alone, while
 * ReplaceContent rewrites both the content and the metadata.
 */
using System;
using System.Data;
using System.IO;

using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class AttachmentRepository : AttachmentDataSourceBase
    {
        public AttachmentRepository()
            : base()
        {
        }

        /// <summary>
        /// Uses an `as` cast, so this is null when Parent is any other type; every member
        /// dereferences it, so the repository only works under a DatabaseDataSource parent.
        /// </summary>
        protected DatabaseDataSource Database
        {
            get { return base.Parent as DatabaseDataSource; }
        }

        public override void Delete(AttachmentItem item)
        {
            // A null item is ignored and no command is run.
            if (item == null)
                return;

            IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(item.ID) )
                };

            int rowModified = this.Database.ExecuteNonQuery(StringTable.ReadString(549758), _params);
        }

        public override void DeleteByConnection(Connection conn, object dbTransaction)
        {
            IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(conn.ID) )
                };


            // The transaction comes in as object and is cast with `as`, so anything that is not an
            // IDbTransaction reaches ExecuteNonQuery as null.
            int rowModified = this.Database.ExecuteNonQuery(StringTable.ReadString(549825), dbTransaction as IDbTransaction, _params, -1);
        }

        public override ItemList<AttachmentItem> GetByConnection(Connection conn)
        {
            // Returns null rather than an empty list for a null connection, so callers must handle
            // both a null result and an empty one.
            if (conn == null)
                return null;

            IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(conn.ID) )
                };

            DataTable _dt = this.Database.ExecuteDataTable(StringTable.ReadString(549912), _params);

            ItemList<AttachmentItem> _l = new ItemList<AttachmentItem>();

            // Each returned row yields one item: the serialized column is deserialized, and then
            // the security group column is applied on top of it.
            foreach (DataRow row in _dt.Rows)
            {
                AttachmentItem _item = Serializer.Deserialize<AttachmentItem>(row[StringTable.ReadString(45225)].ToString(), false);

                // Defaults to Guid.Empty when the column is null, DBNull or empty, so this column
                // always overrides whatever security group the deserialized text carried.
                Guid securityGroup = Guid.Empty;

                if (!DataSetUtils.IsNullOrDBNullOrEmpty(row[StringTable.ReadString(80804)]))
                {
                    var value = row[StringTable.ReadString(80804)].ToString();
                    securityGroup = value.ToGuid();
                }
                
                _item.SecurityGroup = securityGroup;

                _l.Add(_item);
            }
            
            return _l;
        }

        public override byte[] GetContent(AttachmentItem item)
        {
			if (item == null)
				return null;

            IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(item.ID) )
                };

            // A null scalar (no row, or no content) is returned as null without attempting
            // decryption.
            byte[] b = this.Database.ExecuteScalar<byte[]>(StringTable.ReadString(550080), _params);

            if (b == null)
                return null;

            // Returns plain bytes by reversing the AESEncrypt step that Save and ReplaceContent
            // apply before storing.
            return AESDecrypt(item, b);
        }

        public override AttachmentItem GetByName(string attachmentIDString, string filename)
        {
            IDbDataParameter[] _params = new IDbDataParameter[] 
            { 
                Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(attachmentIDString) ),
                Database.CreateParameter(StringTable.ReadString(127172), filename ),
            };

            // The scalar holds serialized AttachmentItem text; a null or empty result means no
            // match and yields null.
            string attachmentID = this.Database.ExecuteScalar<string>(StringTable.ReadString(550193), _params);

            if (string.IsNullOrEmpty(attachmentID))
                return null;

            return Serializer.Deserialize<AttachmentItem>(attachmentID, false);
        }
        public override void Save(AttachmentItem item, string filename)
        {
            if (item == null)
                return;

            // Only a new ID takes the insert path; for an existing item, filename is ignored and
            // only the metadata is rewritten by Update.
            if (!Exists(item.ID))
            {
                // Creator, creation time and file name are set only on first insert; Update and
                // ReplaceContent keep the values already held by the item.
                item.CreatedBy = SecurityContext.WindowsUserName;
                item.CreationDateTime = DateTime.Now;
                item.Filename = Path.GetFileName(filename);

                // When the file does not exist, an empty array is encrypted and stored, so a row
                // is still created.
                var attachmentData = new byte[0];
                if (File.Exists(filename))
                    attachmentData = FileUtils.ReadAllBytes(filename);
                
                var data = AESEncrypt(item, attachmentData);
                // Size is the length of the encrypted data, not the original file length. It is
                // set before Serialize so the serialized text and the size column agree.
                item.Size = data.Length;
 
                // The item is serialized only after CreatedBy, CreationDateTime, Filename and Size
                // are assigned, so the stored metadata includes them.
                IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(78956), item.ID),
                    Database.CreateParameter(StringTable.ReadString(126896), item.ConnectionID),
                    Database.CreateParameter(StringTable.ReadString(79167), Serializer.Serialize(item)),
                    Database.CreateParameter(StringTable.ReadString(550441), DateTime.Now),
                    Database.CreateParameter(StringTable.ReadString(129072), SecurityContext.WindowsUserName),
                    Database.CreateParameter(StringTable.ReadString(550476), data),
                    Database.CreateParameter(StringTable.ReadString(550507), data.Length),
                    Database.CreateParameter(StringTable.ReadString(550526), AttachmentFlags.Synchronous),
                    Database.CreateParameter(StringTable.ReadString(79830), item.GroupName),
                    Database.CreateParameter(StringTable.ReadString(79722), item.SecurityGroup),
                    Database.CreateParameter(StringTable.ReadString(550539), item.IsPrivate),
                    Database.CreateParameter(StringTable.ReadString(550560), DatabaseDataSource.GuidOrDbNull(item.HistoryID)),
                    Database.CreateParameter(StringTable.ReadString(127172), item.PrivateSubType),
                 };

                int rowModified = this.Database.ExecuteNonQuery(StringTable.ReadString(550581), _params);
            }
            else
            {
                Update(item);
            }
        }

        /// <summary>
        /// Rewrites the connection, the serialized item and the metadata columns of the row matched
        /// by ID; the content and size columns are not part of this command.
        /// </summary>
        public override void Update(AttachmentItem item)
        {
            if (item == null)
                return;

            // The ID parameter comes last, after the values being set, matching the order the
            // update command expects.
            IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(item.ConnectionID)),
                    Database.CreateParameter(StringTable.ReadString(79167), Serializer.Serialize(item)),
                    Database.CreateParameter(StringTable.ReadString(550441), DateTime.Now),
                    Database.CreateParameter(StringTable.ReadString(129072), SecurityContext.WindowsUserName),
                    Database.CreateParameter(StringTable.ReadString(79830), item.GroupName),
                    Database.CreateParameter(StringTable.ReadString(79722), Database.ToDbValue(item.SecurityGroup)),
                    Database.CreateParameter(StringTable.ReadString(550539), item.IsPrivate),
                    Database.CreateParameter(StringTable.ReadString(550560), Database.ToDbValue(item.HistoryID)),
                    Database.CreateParameter(StringTable.ReadString(127172), item.PrivateSubType),
                    Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(item.ID))
                };

            int rowModified = this.Database.ExecuteNonQuery(StringTable.ReadString(550997), _params);
        }

        /// <summary>
        /// Reads and encrypts the new file first, so Size and Filename on the item are updated
        /// before it is serialized into the same command that replaces the stored content.
        /// </summary>
        public override void ReplaceContent(AttachmentItem item, string filename)
        {
            byte[] attachmentData = AESEncrypt(item, Daldevel.Utils.FileUtils.ReadAllBytes(filename));
            item.Size = attachmentData.Length;
            item.Filename = Path.GetFileName(filename);

            IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(item.ConnectionID)),
                    Database.CreateParameter(StringTable.ReadString(79167), Serializer.Serialize(item)),
                    Database.CreateParameter(StringTable.ReadString(550441), DateTime.Now),
                    Database.CreateParameter(StringTable.ReadString(550507), attachmentData.Length),
                    Database.CreateParameter(StringTable.ReadString(550526), AttachmentFlags.Synchronous),
                    Database.CreateParameter(StringTable.ReadString(129072), SecurityContext.WindowsUserName),
                    Database.CreateParameter(StringTable.ReadString(550476), attachmentData),
                    Database.CreateParameter(StringTable.ReadString(79830), item.GroupName),
                    Database.CreateParameter(StringTable.ReadString(79722), item.SecurityGroup),
                    Database.CreateParameter(StringTable.ReadString(550539), item.IsPrivate),
                    Database.CreateParameter(StringTable.ReadString(550560), Database.ToDbValue(item.HistoryID)),
                    Database.CreateParameter(StringTable.ReadString(127172), item.PrivateSubType),
                    Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(item.ID)),
                };

            int rowModified = this.Database.ExecuteNonQuery(StringTable.ReadString(551329), _params);
        }

        /// <summary>
        /// Checks for an existing row by counting matches for the ID; any count above zero counts
        /// as existing, which is what sends Save to Update.
        /// </summary>
        protected virtual bool Exists(Guid attachmentID)
        {
            IDbDataParameter[] _params = new IDbDataParameter[] 
                { 
                    Database.CreateParameter(StringTable.ReadString(78539), Database.ToDbValue(attachmentID) )
                };

            int result = this.Database.ExecuteScalar(StringTable.ReadString(551747), _params);

            return result > 0;
        }
    }
}

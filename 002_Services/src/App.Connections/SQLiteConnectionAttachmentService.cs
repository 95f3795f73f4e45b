/*
 * Reads the attachments kept for a connection from an Attachments table, sending every query
 * through the parent data source. Each row's FileName column is deserialized into an attachment
 * item for lists and lookups. Content bytes are fetched separately by item ID and decompressed.
 * Loading and saving are both gated on the licensed edition.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System.Data;

namespace App.Connections
{
    public class SQLiteAttachmentDataSource : AttachmentRepository
    {
        public override bool CanLoadAttachments
        {
            get
            {
                return Edition.IsLicensed;
            }
        }

        public override bool CanSaveAttachments
        {
            get
            {
                return Edition.IsLicensed;
            }
        }

        /// <summary>
        /// The parent is cast with as, so it is null when Parent is some other kind of source, and
        /// every query method below depends on this value.
        /// </summary>
        protected SQLiteConnectionDataSource ParentDataSource
        {
            get
            {
                return this.Parent as SQLiteConnectionDataSource;
            }
        }

        public override ItemList<AttachmentItem> GetByConnection(Connection connection)
        {
            if (connection == null)
            {
                // A missing connection gives null, while a connection with no attachment rows
                // gives an empty list.
                return null;
            }

            var parameters = new IDbDataParameter[] { this.ParentDataSource.CreateParameter("id", this.ParentDataSource.ToDbValue(connection.ID)) };
            var data = this.ParentDataSource.ExecuteDataTable("SELECT * FROM Attachments WHERE ConnectionID = @id", parameters);
            ItemList<AttachmentItem> col = new ItemList<AttachmentItem>();

            foreach (DataRow row in data.Rows)
            {
                // The FileName column holds the serialized item, not just a name, and no item is
                // built from the Content column here.
                AttachmentItem item = Serializer.Deserialize<AttachmentItem>(row["FileName"].ToString(), false);
                col.Add(item);
            }

            return col;
        }

        public override byte[] GetContent(AttachmentItem item)
        {
            if (item == null)
            {
                return null;
            }

            var parameters = new IDbDataParameter[] { this.ParentDataSource.CreateParameter("id", this.ParentDataSource.ToDbValue(item.ID)) };
            // Takes the Content of the first row with this ID, or null when there is no such row.
            var data = this.ParentDataSource.ExecuteScalar<byte[]>("SELECT Content FROM Attachments WHERE ID = @id", parameters);

            if (data == null)
            {
                return null;
            }

            // Stored content is compressed, so the item is passed along with the bytes to restore
            // it.
            return DeflateDecompress(item, data);
        }

        public override AttachmentItem GetByName(string ID, string FileName)
        {
            // ID is a connection ID, compared against the ConnectionID column rather than the
            // attachment's own ID.
            var parameters = new IDbDataParameter[] { this.ParentDataSource.CreateParameter("id", this.ParentDataSource.ToDbValue(ID)) };

            var data = this.ParentDataSource.ExecuteDataTable("SELECT FileName FROM Attachments WHERE ConnectionID = @id", parameters);

            foreach (DataRow row in data.Rows)
            {
                AttachmentItem item = Serializer.Deserialize<AttachmentItem>(row["FileName"].ToString(), false);
                // Rows that yield no item are skipped, and the name must match exactly with ==, so
                // "Log.txt" does not match "log.txt"; the first matching row wins.
                if (item != null && item.Filename == FileName)
                {
                    return item;
                }
            }

            return null;
        }
    }
}

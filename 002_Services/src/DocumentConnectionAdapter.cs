/*
 * Exposes document connections through the catalog and connection-source interfaces by forwarding
 * every member to static DocumentHandlers methods. The adapter keeps no state of its own, so each
 * result reflects what DocumentHandlers returns at call time.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections {

    public class DocumentConnectionAdapter : CatalogBase<DocumentConnectionType, ConnectionItem>, IConnectionSource2, IConnectionTypeMarker, INamed {

        public DocumentConnectionAdapter() {
        }

        public ConnectionItem[] Items {
            get { return DocumentHandlers.Handlers; }
        }

        public string DisplayName {
            get { return StringTable.ReadString(1); }
        }

        /// <summary>
        /// Implemented explicitly so the catalog base's Handlers and the public Items give the same
        /// array.
        /// </summary>
        ConnectionItem[] CatalogBase<DocumentConnectionType, ConnectionItem>.Handlers {
            get { return Items; }
        }

        public byte[] ExportConnection(Connection con) {
            return DocumentHandlers.GetDocumentBytes(con);
        }

        public string GetConnectionPath(Connection con) {
            return DocumentHandlers.GetDocumentText(con);
        }

        public ConnectionItem CreateItem(DocumentConnectionType type, string id) {
            return DocumentHandlers.FindHandler(type, id);
        }

        /// <summary>
        /// Looks up field values by connection type and id, where the overload below starts from an
        /// existing connection.
        /// </summary>
        public string[] GetFieldValues(DocumentConnectionType type, string id) {
            return DocumentHandlers.GetFilter(type, id);
        }

        public string[] GetFieldValues(Connection con) {
            return DocumentHandlers.GetFilter(con);
        }

        public string GetDocumentValue(DocumentConnectionType type, string id) {
            return DocumentHandlers.BuildHandlerKey(type, id);
        }

        public bool HasDocument(Connection con) {
            return DocumentHandlers.UsesDataStorage(con);
        }

        /// <summary>
        /// The connection name comes from the document path, not from a separate name field.
        /// </summary>
        public string GetConnectionName(Connection con) {
            return DocumentHandlers.GetDocumentPath(con);
        }
    }
}

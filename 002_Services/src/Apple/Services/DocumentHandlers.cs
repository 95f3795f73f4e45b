/*
 * Keeps a fixed registry of document handler objects, filled once by the static constructor, and
 * resolves a document connection to its handler by matching document type and a sub-type compared
 * without regard to case. It also fetches a connection's document content from one of three
 * sources chosen by its data mode: a data store keyed by the connection ID, bytes held on the
 * connection itself, or its file name, which is downloaded first when it passes the web-URL check.
 * Downloads run through a private context object whose DownloadFile method is handed to a
 * wait-progress dialog, and the caller reads the resulting local path back from that object
 * afterwards. The filter, permission and embedded/external support queries are all answered
 * through the same handler lookup.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using System.Net;
using System.IO;
using Daldevel.RemoteDesktopManager;

namespace App.Connections {
    internal static class DocumentHandlers {
        /// <summary>
        /// Filled only by the static constructor; every lookup scans it in registration order and
        /// returns the first match, so that order decides which of two handlers with the same type
        /// and sub-type wins.
        /// </summary>
        private static readonly List<ConnectionItem> handlers;

        static DocumentHandlers() {
            DocumentHandlers.handlers = new List<ConnectionItem>();
            DocumentHandlers.RegisterHandlers();
        }

        public static ConnectionItem[] Handlers {
            get {
                // Hands out a copy, so callers cannot add to or reorder the registry through this
                // property.
                return DocumentHandlers.handlers.ToArray();
            }
        }

        /// <summary>
        /// Carries the inputs into the download and its result back out, because the progress
        /// dialog only accepts a parameterless Action.
        /// </summary>
        private sealed class DownloadContext {
            public DownloadContext() {

            }

            internal string Url;

            internal bool UseDefaultCredentials;

            /// <summary>
            /// Set only when a file exists at the target after the download; callers treat null or
            /// empty as failure.
            /// </summary>
            internal string LocalPath;

            internal void DownloadFile() {
                // The local name is the last path segment of the URL, so ".../files/report.pdf"
                // gives "report.pdf"; a URL ending in a slash gives an empty name, and then
                // nothing is downloaded.
                string text = Path.GetFileName(this.Url);
                if (string.IsNullOrEmpty(text)) {
                    return;
                }
                string text2 = FileUtils.Combine(AppPaths.DocumentsFolderPath, text);
                // Clears the read-only flag on an earlier copy so the download can overwrite it,
                // since GetDocumentFilePath marks downloaded files read-only.
                FileUtils.SetFileReadOnly(text2, false);
                try {
                    WebClient webClient = new WebClient();
                    if (this.UseDefaultCredentials) {
                        webClient.Credentials = CredentialCache.DefaultCredentials;
                    }
                    webClient.DownloadFile(this.Url, text2);
                    if (File.Exists(text2)) {
                        this.LocalPath = text2;
                    }
                } catch (Exception ex) {
                    // Failures are logged and shown to the user instead of thrown, and LocalPath
                    // stays null.
                    ConnectionLogHelper.LogError(ex, true);
                    bool flag = AppServices.Dialogs.ShowError(string.Format(ErrorMessages.UnableToRetrieveX, text), false);
                }
            }
        }

        /// <summary>
        /// Blocks behind a wait-progress dialog while DownloadFile runs. It returns the saved path
        /// in the documents folder, or null when nothing was saved.
        /// </summary>
        public static string DownloadToTemp(string url, bool useDefaultCredentials) {
            DocumentHandlers.DownloadContext context = new DocumentHandlers.DownloadContext();
            context.Url = url;
            context.UseDefaultCredentials = useDefaultCredentials;
            context.LocalPath = null;
            AppServices.Dialogs.ShowWaitProgress(StringTable.ReadString(540204), new Action(context.DownloadFile), null);
            return context.LocalPath;
        }

        /// <summary>
        /// Database mode reads by connection ID, Connection mode returns the bytes stored on the
        /// connection, and every other mode treats Filename as a web URL or a local path.
        /// </summary>
        public static byte[] GetDocumentBytes(Connection connection) {
            DocumentDataMode documentDataMode = connection.Document.DocumentDataMode;
            switch (documentDataMode) {
            case DocumentDataMode.Database: {
                byte[] result = TempFileStore.ReadData(connection.ID.ToString(), string.Empty);
                return result;
            }
            case DocumentDataMode.Connection: {
                byte[] result = GetDocumentData(connection);
                return result;
            }
            default:
                if (IsWebUrl(connection.Document.Filename)) {
                    string text = DownloadToTemp(connection.Document.Filename, connection.Document.UseWebDefaultCredentials);
                    if (string.IsNullOrEmpty(text)) {
                        // Null or empty here means the download failed or produced no file.
                        return null;
                    }
                    byte[] array = FileUtils.ReadAllBytes(text);
                    // The downloaded copy is removed once it has been read, so only the bytes
                    // remain.
                    File.Delete(text);
                    return array;
                } else {
                    byte[] result = FileUtils.ReadAllBytes(connection.Document.Filename);
                    return result;
                }
            }
        }

        /// <summary>
        /// Returns a path that a program can open. Database and Connection modes first write the
        /// content to a read-only file named after the document's file name. With skipDownload set,
        /// a web URL comes back unchanged instead of being fetched.
        /// </summary>
        public static string GetDocumentFilePath(Connection connection, bool skipDownload = false) {
            switch (connection.Document.DocumentDataMode) {
            case DocumentDataMode.Database: {
                string result = TempFileStore.SaveToFile(connection.ID.ToString(), string.Empty, true, connection.Document.Filename);
                return result;
            }
            case DocumentDataMode.Connection: {
                string result = SaveDataToFile(connection, true, connection.Document.Filename);
                return result;
            }
            default:
                if (!skipDownload) {
                    if (IsWebUrl(connection.Document.Filename)) {
                        string text = DownloadToTemp(connection.Document.Filename, connection.Document.UseWebDefaultCredentials);
                        if (string.IsNullOrEmpty(text)) {
                            return null;
                        }
                        // Marked read-only; the next download under the same name clears this flag
                        // before overwriting.
                        FileUtils.SetFileReadOnly(text, true);
                        return text;
                    }
                }
                // Reached for local paths, and for web URLs when skipDownload is true.
                return connection.Document.Filename;
            }
        }

        public static string GetDocumentText(Connection connection) {
            return StringUtils.FromBytes(DocumentHandlers.GetDocumentBytes(connection));
        }

        public static byte[] GetDocumentData(Connection connection) {
            if (connection == null) {
                return null;
            }
            return connection.Document.Data;
        }

        /// <summary>
        /// Returns null for a null connection or one that is not a Document connection. Sub-types
        /// are upper-cased with null mapped to empty, so null matches "" and "pdf" matches "PDF".
        /// </summary>
        public static ConnectionItem FindHandler(Connection connection) {
            if (connection == null || connection.ConnectionType != ConnectionType.Document) {
                return null;
            }
            using (List<ConnectionItem>.Enumerator enumerator = DocumentHandlers.handlers.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    ConnectionItem current = enumerator.Current;
                    if (current.DocumentType == connection.Document.DocumentType) {
                        // The cast requires every registered handler to be a
                        // SubTypeContactHandler; any other type would throw InvalidCastException
                        // here.
                        if (StringUtils.NullToEmpty(((SubTypeContactHandler)current).SubType).ToUpper() == StringUtils.NullToEmpty(connection.Document.ConnectionSubType).ToUpper()) {
                            return current;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same matching rule as the overload above, but with no connection-type check.
        /// </summary>
        public static ConnectionItem FindHandler(DocumentConnectionType documentType, string subType) {
            using (List<ConnectionItem>.Enumerator enumerator = DocumentHandlers.handlers.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    ConnectionItem current = enumerator.Current;
                    if (current.DocumentType == documentType) {
                        if (StringUtils.NullToEmpty(((SubTypeContactHandler)current).SubType).ToUpper() == StringUtils.NullToEmpty(subType).ToUpper()) {
                            return current;
                        }
                    }
                }
            }
            return null;
        }

        public static string[] GetFilter(DocumentConnectionType documentType, string subType) {
            ConnectionItem handler = DocumentHandlers.FindHandler(documentType, subType);
            if (handler == null) {
                // An unknown type and sub-type give an empty array here, while the connection
                // overload below returns null, so callers must handle both.
                return EmptyValues.StringArray;
            }
            return handler.Filter;
        }

        public static string[] GetFilter(Connection connection) {
            ConnectionItem handler = DocumentHandlers.FindHandler(connection);
            if (handler == null) {
                return null;
            }
            return handler.Filter;
        }

        /// <summary>
        /// Appends the sub-type to the enum name: a type named T with sub-type "Pdf" gives "TPdf",
        /// and a null or empty sub-type gives just "T".
        /// </summary>
        public static string BuildHandlerKey(DocumentConnectionType documentType, string subType) {
            if (string.IsNullOrEmpty(subType)) {
                return documentType.ToString();
            }
            return documentType.ToString() + subType;
        }

        public static bool UsesDataStorage(Connection connection) {
            if (connection == null) {
                return false;
            }
            // True only for Database mode, where the content lives in the store keyed by
            // connection ID.
            return connection.Document.DocumentDataMode == DocumentDataMode.Database;
        }

        public static bool IsEnabled(DocumentConnection connection) {
            ConnectionItem handler = DocumentHandlers.FindHandler(connection.DocumentType, connection.ConnectionSubType);
            if (handler == null) {
                return false;
            }
            // Without a registered handler the document type counts as disabled; otherwise the
            // permissions service decides for that handler.
            return AppServices.Permissions.IsEnabled((ConnectionAccessRight)handler);
        }

        public static bool IsEnabled(DocumentConnectionType documentType, string subType) {
            ConnectionItem handler = DocumentHandlers.FindHandler(documentType, subType);
            if (handler == null) {
                return false;
            }
            return AppServices.Permissions.IsEnabled((ConnectionAccessRight)handler);
        }

        public static string GetDocumentPath(Connection connection) {
            // Web documents are always downloaded on this path.
            return DocumentHandlers.GetDocumentFilePath(connection, false);
        }

        public static bool SupportsEmbedded(Connection connection) {
            ConnectionItem handler = DocumentHandlers.FindHandler(connection);
            if (handler == null) {
                return false;
            }
            return handler.SupportEmbedded;
        }

        public static bool SupportsExternal(Connection connection) {
            ConnectionItem handler = DocumentHandlers.FindHandler(connection);
            if (handler == null) {
                return false;
            }
            return handler.SupportExternal;
        }

        /// <summary>
        /// Writes the connection's stored bytes into the documents folder under the file-name part
        /// of fileName. An existing file there is made writable and deleted first, because
        /// File.WriteAllBytes throws on a read-only file.
        /// </summary>
        private static string SaveDataToFile(Connection connection, bool readOnly, string fileName) {
            if (connection == null) {
                return null;
            }
            string text = Path.GetFileName(fileName);
            text = FileUtils.Combine(AppPaths.DocumentsFolderPath, text);
            byte[] data = connection.Document.Data;
            if (File.Exists(text)) {
                FileUtils.SetFileReadOnly(text, false);
                File.Delete(text);
            }
            File.WriteAllBytes(text, data);
            if (readOnly) {
                FileUtils.SetFileReadOnly(text, true);
            }
            return text;
        }

        /// <summary>
        /// True only when path is a well-formed absolute URI that starts, ignoring case, with one
        /// of the two string-table prefixes.
        /// </summary>
        private static bool IsWebUrl(string path) {
            if (!Uri.IsWellFormedUriString(path, UriKind.Absolute)) {
                return false;
            }
            if (path.StartsWith(StringTable.ReadString(64997), StringComparison.InvariantCultureIgnoreCase) || path.StartsWith(StringTable.ReadString(65012), StringComparison.InvariantCultureIgnoreCase)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registration order is the lookup priority used by both FindHandler overloads.
        /// </summary>
        private static void RegisterHandlers() {
            DocumentHandlers.handlers.Add(new DocumentHandler1());
            DocumentHandlers.handlers.Add(new DocumentHandler2());
            DocumentHandlers.handlers.Add(new DocumentHandler3());
            DocumentHandlers.handlers.Add(new DocumentHandler4());
            DocumentHandlers.handlers.Add(new DocumentHandler5());
            DocumentHandlers.handlers.Add(new DocumentHandler6());
            DocumentHandlers.handlers.Add(new DocumentHandler7());
            DocumentHandlers.handlers.Add(new DocumentHandler8());
            DocumentHandlers.handlers.Add(new DocumentHandler9());
            DocumentHandlers.handlers.Add(new DocumentHandler10());
            DocumentHandlers.handlers.Add(new DocumentHandler11());
        }
    }
}

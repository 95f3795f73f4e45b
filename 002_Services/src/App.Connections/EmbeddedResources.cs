/*
 * Finds manifest resources by name, first in the assembly running this code and then in the
 * process's entry assembly, and either writes them to a file, returns the open stream, or reads
 * them as text. ReadResourceText builds on GetResourceStream. ExtractResourceToFile repeats the
 * same two-assembly lookup itself, but reports a missing resource through the application's error
 * dialog instead of returning null. ConnectionFacade serves IConnectionFacade by passing its
 * export, save, load, open and path methods to ConnectionOperations. Apart from reading its title
 * from StringTable, it keeps no state of its own.
 */
using System.Reflection;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
namespace App.Connections {
    public static class EmbeddedResources {
        public static string StoredValue01;
        public static string StoredValue02;
        public static string StoredValue03;
        public static string StoredValue04;
        public static string StoredValue05;
        public static string StoredValue06;
        public static string StoredValue07;
        public static string StoredValue08;
        public static string StoredValue09;
        public static string StoredValue10;
        public static string StoredValue11;
        public static string StoredValue12;
        public static string StoredValue13;
        /// <summary>
        /// Copies the named resource byte for byte into filePath. File.Create replaces any existing
        /// file there.
        /// </summary>
        public static void ExtractResourceToFile(string filePath, string resourceName) {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(resourceName);
            
            // A resource compiled into the host executable rather than this library is only found
            // by this second lookup.
            if (resourceStream == null) {
                assembly = Assembly.GetEntryAssembly();
                resourceStream = assembly.GetManifestResourceStream(resourceName);
            }
            // When neither assembly has the resource, the user sees an error and nothing is
            // written, so an existing file at filePath stays untouched.
            if (resourceStream == null) {
                var dialogs = AppServices.Dialogs;
                var message = string.Format(ErrorMessages.UnableToFindTheEmbeddedX, filePath);
                dialogs.ShowError(message, false);
                return;
            }
            using (var fileStream = System.IO.File.Create(filePath)) {
                Daldevel.Utils.StreamUtils.Copy(resourceStream, fileStream);
            }
        }
        /// <summary>
        /// The caller owns the returned stream and must dispose it. A null result means the name
        /// was empty or no resource matched.
        /// </summary>
        public static System.IO.Stream GetResourceStream(string resourceName) {
            // An empty or null name returns null before any assembly is asked.
            if (string.IsNullOrEmpty(resourceName)) {
                
                return null;
            }
            var assembly = Assembly.GetExecutingAssembly();
            var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null) {
                assembly = Assembly.GetEntryAssembly();
                // GetEntryAssembly can return null when no managed entry point started the
                // process, so this returns null rather than failing.
                if (assembly == null) {
                    return null;
                }
                stream = assembly.GetManifestResourceStream(resourceName);
            }
            return stream;
        }
        /// <summary>
        /// Passing a null encoding makes the other overload pick the encoding from the byte order
        /// mark.
        /// </summary>
        public static string ReadResourceText(string resourceName) {
            return ReadResourceText(resourceName, null);
        }
        /// <summary>
        /// Returns the whole resource as one string, or null if GetResourceStream found nothing.
        /// Disposing the reader also closes the resource stream.
        /// </summary>
        public static string ReadResourceText(string resourceName, System.Text.Encoding encoding) {
            var resourceStream = GetResourceStream(resourceName);
            
            if (resourceStream == null) {
                
                return null;
            }
            // With detection on, a UTF-8, UTF-16 or UTF-32 byte order mark decides the decoding,
            // and text without one is read as UTF-8.
            if (encoding == null) {
                using (var detectingReader = new System.IO.StreamReader(resourceStream, true)) {
                    return detectingReader.ReadToEnd();
                }
            }
            // This StreamReader overload still honours a byte order mark, so the given encoding
            // applies only when the resource has none.
            using (var reader = new System.IO.StreamReader(resourceStream, encoding)) {
                return reader.ReadToEnd();
            }
        }
    }
    /// <summary>
    /// Holds no fields, so a new instance behaves exactly like any other.
    /// </summary>
    public class ConnectionFacade : IConnectionFacade, INamed {
        
        public ConnectionFacade() {
        }
        /// <summary>
        /// The title is looked up again from the string table on every read rather than cached.
        /// </summary>
        public string DefaultTitle => StringTable.ReadString(0xFA79);
        public void AppendConnectionData(System.Text.StringBuilder builder, string name, string value, bool flag = false) {
ConnectionOperations.AppendConnectionData(builder, name, value, flag);
        }
        public string TransformText(string text, string format) {
            return ConnectionOperations.TransformText(text, format);
        }
        public void ExportConnections(System.Collections.Generic.IEnumerable<Daldevel.RemoteDesktopManager.Business.Connection> connections, string filePath, string format) {
            ConnectionOperations.ExportConnections(connections, filePath, format);
        }
        public void ExportConnectionList(Daldevel.RemoteDesktopManager.Business.Connection[] connections, string filePath, string format) {
            ConnectionOperations.ExportConnectionList(connections, filePath, format);
        }
        public void ExportConnectionItems(Daldevel.RemoteDesktopManager.Business.Connection[] connections, string filePath, string format) {
            ConnectionOperations.ExportConnectionItems(connections, filePath, format);
        }
        public void SaveFolder(string filePath, DataSource2 dataSource) {
            ConnectionOperations.SaveFolder(filePath, dataSource);
        }
        public void SaveConnections(string filePath, Daldevel.RemoteDesktopManager.Business.Connection[] connections, bool option) {
            ConnectionOperations.SaveConnections(filePath, connections, option);
        }
        /// <summary>
        /// All four flags and the optional password go to ConnectionOperations.SaveToFile unchanged
        /// and in the same order.
        /// </summary>
        public void SaveEncryptedConnections(string filePath, Daldevel.RemoteDesktopManager.Business.Connection[] connections, bool firstOption, bool secondOption, bool thirdOption, System.Security.SecureString password = null, bool fourthOption = false) {
            ConnectionOperations.SaveToFile(filePath, connections, firstOption, secondOption, thirdOption, password, fourthOption);
        }
        public void OpenConnection(Daldevel.RemoteDesktopManager.Business.Connection connection, string filePath, Daldevel.RemoteDesktopManager.OpenConnectionMode mode) {
            ConnectionOperations.OpenConnection(connection, filePath, mode);
        }
        public string ResolveConnectionPath(string name, string value) {
            return ConnectionOperations.ResolveConnectionPath(name, value);
        }
        public DataSource2[] GetFolders(string filePath) {
            return ConnectionOperations.GetFolders(filePath);
        }
        /// <summary>
        /// Exports from a file path, while the overload below exports an explicit connection array.
        /// Passing no options passes null along.
        /// </summary>
        public ExportResult ExportToFile(string fileName, string filePath, ExportOptions options = null) {
            return ConnectionOperations.ExportToFile(fileName, filePath, options);
        }
        public ExportResult ExportToFile(string fileName, Daldevel.RemoteDesktopManager.Business.Connection[] connections, bool includeAll = true, ExportOptions options = null) {
            return ConnectionOperations.ExportToFile(fileName, connections, includeAll, options);
        }
        public void ValidateNames(System.Collections.Generic.IEnumerable<string> names, bool option, string fileName) {
            ConnectionOperations.ValidateNames(names, fileName, (bool?)null);
        }
        public Daldevel.RemoteDesktopManager.Business.Connection[] LoadConnections(string filePath) {
            return ConnectionOperations.LoadConnections(filePath);
        }
        public string BuildConnectionCommand(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.OpenConnectionMode mode) {
            return ConnectionOperations.BuildConnectionCommand(connection, mode);
        }
    }
}

/*
 * Exposes clipboard helpers as a named connection service. Each member forwards one call to
 * ClipboardHelper and returns its result unchanged, whatever the member's name suggests.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class ConnectionService : ConnectionServiceBase, INamed
    {
        public bool IsAvailable
        {
            get
            {
                // Availability depends only on whether the clipboard currently holds binary
                // content.
                return ClipboardHelper.HasBinaryContent;
            }
        }

        public string Caption
        {
            get
            {
                return StringTable.ReadString(66234);
            }
        }

        public void CopyConnections(Connection[] sourceConnections, Connection[] targetConnections, CloneOptions options)
        {
            ClipboardHelper.CopyConnections(sourceConnections, targetConnections, options);
        }

        /// <summary>
        /// Copies the given text to the clipboard through CopyText and returns that call's result;
        /// no connection lookup happens here.
        /// </summary>
        public bool ConnectionExists(string text)
        {
            return ClipboardHelper.CopyText(text);
        }

        public bool IsReadOnly(string text)
        {
            return ClipboardHelper.CopyTextWithAutoClear(text);
        }

        public Connection[] FindConnections(string data)
        {
            return ClipboardHelper.PasteConnections(data);
        }

        public bool HasCredentials(string text)
        {
            return ClipboardHelper.SetPasteboardText(text);
        }
    }
}

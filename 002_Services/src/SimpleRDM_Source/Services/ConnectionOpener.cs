/*
 * Adapts quick-connect as a named connection source whose caption is read from the string table.
 */
namespace App.Connections
{
    public class ConnectionOpener : IConnectionSource, INamed
    {
        public ConnectionOpener()
        {
        }
        public string Caption
        {
            get
            {
                return StringTable.ReadString(555280);
            }
        }
        public bool OpenConnection(string name, string host, string userName, string password, Daldevel.RemoteDesktopManager.OpenConnectionMode mode)
        {
            // Passes every argument through unchanged and returns the helper's boolean result as
            // is.
            return QuickConnectHelper.OpenQuickConnect(name, host, userName, password, mode);
        }
    }
}

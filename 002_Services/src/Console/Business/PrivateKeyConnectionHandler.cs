/*
 * Exposes private-key migration as a named connection extension, with its display name read from
 * the string table and the work handed to PrivateKeyHelper.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class PrivateKeyConnectionHandler : ConnectionExtensionBase, INamed
    {
        public PrivateKeyConnectionHandler()
        {
        }

        public string DisplayName
        {
            get
            {
                return StringTable.ReadString(542768);
            }
        }

        public void MigratePrivateKey(Connection connection)
        {
            PrivateKeyHelper.MigratePrivateKey(connection);
        }
    }
}

/*
 * Resolves and migrates private keys for connections that point to another connection through
 * PrivateKeyConnectionID, and reports which connections can carry a key at all.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public static class PrivateKeyHelper
    {
        public static void MigratePrivateKey(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
            {
                return;
            }

            // Follows the ID to the connection that holds the key itself; if the lookup yields
            // null, the resolved key is null too.
            DataPrivateKey extracted = ResolvePrivateKey(connection);

            ConnectionLabels.ApplyPrivateKey(connection, extracted);

            // Clearing the ID after the key is applied makes a second call return early at the
            // check above.
            connection.PrivateKeyConnectionID = string.Empty;
        }

        public static DataPrivateKey ResolvePrivateKey(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
            {
                return ConnectionLabels.TryFromConnectionOnly(connection, false);
            }

            // Recurses once per link, so if A refers to B and B refers to C, the key comes from C.
            Connection privateKeyConnection = ConnectionHelper.FindConnectionById(connection.PrivateKeyConnectionID);
            return ResolvePrivateKey(privateKeyConnection);
        }

        public static bool SupportsPrivateKey(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            ConnectionAddOnEntry helper = ConnectionLabels.GetHandler(connection);
            if (helper != null && helper.SupportPrivateKey)
            {
                return true;
            }

            // Without an add-on handler that claims support, Fortinet SSL VPN is the only type
            // that still qualifies, and only when its credentials use the RemoteDesktopManager
            // resolver type.
            if (connection.ConnectionType == ConnectionType.FortinetSSLVPN)
            {
                return connection.Credentials.CredentialType == CredentialResolverConnectionType.RemoteDesktopManager;
            }

            return false;
        }
    }
}

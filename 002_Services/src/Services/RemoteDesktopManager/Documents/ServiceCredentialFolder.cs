/*
 * Supplies usernames, passwords and credential keys for a connection by forwarding each request to
 * PmProClient, holding no state itself.
 */
using Daldevel.RemoteDesktopManager.Business;
using File = System.IO.File;

namespace App.Connections
{
    public class CredentialFacade : ICredentialSource, INamed
    {
        public string DisplayName
        {
            get { return StringTable.ReadString(558517); }
        }

        public string GetUsername(CredentialsConnection connection)
        {
            return PmProClient.GetAccountName(connection);
        }

        public string GetPassword(CredentialsConnection connection)
        {
            return PmProClient.GetPassword(connection);
        }

        /// <summary>
        /// The given value is handed to PmProClient.ResolveToken, and its result is returned as the
        /// key.
        /// </summary>
        public string GetCredentialKey(string value)
        {
            return PmProClient.ResolveToken(value);
        }
    }
}

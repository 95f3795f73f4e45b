/*
 * Answers credential capability questions for a connection under a fixed provider name. Each check
 * passes its arguments unchanged to CredentialService and returns that result.
 */
using System.ServiceModel;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.Server.ApiWrapper;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace App.Connections
{
    public class CredentialSupportProvider : IConnectionProvider, INamed
    {
        /// <summary>
        /// The name is a literal, so every instance reports the same provider name.
        /// </summary>
        public string ProviderName 
        {
            get
            {
                return "JetCloud";
            }
        }

        public bool IsCredentialRepositorySupported(Connection connection)
        {
            return CredentialService.IsCredentialRepositorySupported(connection);
        }

        public bool IsCredentialsSupported(Connection connection)
        {
            return CredentialService.IsCredentialsSupported(connection);
        }

        /// <summary>
        /// A null credentialSource is passed on as is, so CredentialService decides what a missing
        /// source means.
        /// </summary>
        public bool IsCredentialSourceSupported(Connection connection, ToolCredentialSource? credentialSource = null)
        {
            return CredentialService.IsCredentialSourceSupported(connection, credentialSource);
        }
    }
}

using System.ServiceModel;
using RemoteDesktopManager.Cloud;
using RemoteDesktopManager.Common.Cloud;
using Daldevel.RemoteDesktopManager.CloudMessages;
using Daldevel.RemoteDesktopManager.Cloud;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.Server.ApiWrapper;
using System.Windows.Forms;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;
using Daldevel.RemoteDesktopManager.Security;
using Daldevel.RemoteDesktopManager.Business.Credential;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Crypto;
using Microsoft.WindowsAzure.StorageClient;
using Microsoft.WindowsAzure;

namespace App.Connections
{
    public class CredentialSupportProvider : IConnectionProvider, INamed
    {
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

        public bool IsCredentialSourceSupported(Connection connection, ToolCredentialSource? credentialSource = null)
        {
            return CredentialService.IsCredentialSourceSupported(connection, credentialSource);
        }
    }
}

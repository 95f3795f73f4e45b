using System.Windows.Forms;

namespace App.Connections
{
    public class CredentialResolverAdapter : CatalogBase<Daldevel.RemoteDesktopManager.CredentialResolverConnectionType, Credential>, ICredentialResolver, IConnectionTypeMarker, INamed
    {
        public string Caption
        {
            get
            {
                return StringTable.ReadString(66299);
            }
        }

        Credential[] CatalogBase<Daldevel.RemoteDesktopManager.CredentialResolverConnectionType, Credential>.Connections
        {
            get { return (Credential[])Connections; }
        }

        Credential[] ICredentialResolver.Connections
        {
            get { return (Credential[])Connections; }
        }

        public void SyncConnections(Daldevel.RemoteDesktopManager.Business.Connection copyFrom, Daldevel.RemoteDesktopManager.Business.Connection copyTo)
        {
            CredentialResolver.SyncConnections(copyFrom, copyTo);
        }

        public ConnectionOpenResult SaveCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, string repoPath, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination)
        {
            return CredentialResolver.SaveCredentials(connection, repoPath, credentialRepoDestination, Daldevel.RemoteDesktopManager.CredentialResolveMode.FromPath);
        }

        public CredentialsFileResult ResolveFromCredentialsConnection(Daldevel.RemoteDesktopManager.Business.CredentialsConnection credentialsConnection, Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination)
        {
            return CredentialResolver.ResolveFromCredentialsConnection(credentialsConnection, connection, credentialRepoDestination, Daldevel.RemoteDesktopManager.CredentialResolveMode.FromPath);
        }

        public ConnectionAccessRight[] Connections
        {
            get { return CredentialResolver.Connections; }
        }

        public bool CheckRepository(string pathFilename, bool addToAuthorized = false)
        {
            return CredentialResolver.CheckRepository(pathFilename, addToAuthorized);
        }

        public string ResolveSecret(Daldevel.RemoteDesktopManager.CredentialResolverConnectionType tag, string repoPath)
        {
            return CredentialResolver.ResolveSecret(tag, repoPath);
        }

        public CredentialResult2 ResolveCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.Business.Connection credentialConnection, string salt, string credentialSalt)
        {
            return CredentialResolver.ResolveCredentials(connection, credentialConnection, salt, credentialSalt);
        }

        public Credential GetResolver(Daldevel.RemoteDesktopManager.CredentialResolverConnectionType tag, string repoPath)
        {
            return CredentialResolver.GetResolver(tag, repoPath);
        }

        public void RemoveCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, string repoPath, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination)
        {
            CredentialResolver.RemoveCredentials(connection, repoPath, credentialRepoDestination);
        }

        public void StoreCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, string repoPath, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination, string tag = null, Daldevel.RemoteDesktopManager.CredentialResolveMode mode = Daldevel.RemoteDesktopManager.CredentialResolveMode.FromPath)
        {
            bool isOwner = CredentialResolver.StoreCredentials(connection, repoPath, credentialRepoDestination, tag, mode);
        }
    }
}

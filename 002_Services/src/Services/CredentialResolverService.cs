/*
 * Adapts the static CredentialResolver to the ICredentialResolver and catalog interfaces and adds
 * a localized caption. Every member forwards to one CredentialResolver call, and the adapter keeps
 * no state of its own. SaveCredentials and ResolveFromCredentialsConnection pin the resolve mode
 * to FromPath, while StoreCredentials lets the caller choose it.
 */
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class CredentialResolverAdapter : CatalogBase<Daldevel.RemoteDesktopManager.CredentialResolverConnectionType, CredentialTypeInfo>, ICredentialResolver, IConnectionTypeMarker, INamed
    {
        public string Caption
        {
            get
            {
                return StringTable.ReadString(66299);
            }
        }

        /// <summary>
        /// Both explicit implementations return the public Connections array cast to
        /// CredentialTypeInfo[]. The cast succeeds only when the array's runtime type is
        /// CredentialTypeInfo[] or a derived array, or it is null; otherwise it throws
        /// InvalidCastException.
        /// </summary>
        CredentialTypeInfo[] CatalogBase<Daldevel.RemoteDesktopManager.CredentialResolverConnectionType, CredentialTypeInfo>.Handlers
        {
            get { return (CredentialTypeInfo[])Connections; }
        }

        CredentialTypeInfo[] ICredentialResolver.Connections
        {
            get { return (CredentialTypeInfo[])Connections; }
        }

        public void SyncConnections(Daldevel.RemoteDesktopManager.Business.Connection copyFrom, Daldevel.RemoteDesktopManager.Business.Connection copyTo)
        {
            CredentialResolver.SyncConnections(copyFrom, copyTo);
        }

        /// <summary>
        /// The resolve mode is always FromPath here, and callers cannot override it.
        /// </summary>
        public ConnectionOpenResult SaveCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, string repoPath, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination)
        {
            return CredentialResolver.SaveCredentials(connection, repoPath, credentialRepoDestination, Daldevel.RemoteDesktopManager.CredentialResolveMode.FromPath);
        }

        public ConnectionOpenResult ResolveFromCredentialsConnection(Daldevel.RemoteDesktopManager.Business.CredentialsConnection credentialsConnection, Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination)
        {
            return CredentialResolver.ResolveFromCredentialsConnection(credentialsConnection, connection, credentialRepoDestination, Daldevel.RemoteDesktopManager.CredentialResolveMode.FromPath);
        }

        public ConnectionAccessRight[] Connections
        {
            get { return CredentialResolver.Handlers; }
        }

        /// <summary>
        /// Passes the flag straight through; it is false unless the caller sets it.
        /// </summary>
        public bool CheckRepository(string pathFilename, bool addToAuthorized = false)
        {
            return CredentialResolver.CheckRepository(pathFilename, addToAuthorized);
        }

        /// <summary>
        /// Returns the connection-type label that CredentialResolver gives for this tag and
        /// repository path.
        /// </summary>
        public string ResolveSecret(Daldevel.RemoteDesktopManager.CredentialResolverConnectionType tag, string repoPath)
        {
            return CredentialResolver.GetConnectionTypeLabel(tag, repoPath);
        }

        public CredentialResult ResolveCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.Business.Connection credentialConnection, string salt, string credentialSalt)
        {
            return CredentialResolver.ResolveCredentials(connection, credentialConnection, salt, credentialSalt);
        }

        public CredentialTypeInfo GetResolver(Daldevel.RemoteDesktopManager.CredentialResolverConnectionType tag, string repoPath)
        {
            return CredentialResolver.GetResolver(tag, repoPath);
        }

        public void RemoveCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, string repoPath, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination)
        {
            CredentialResolver.RemoveCredentials(connection, repoPath, credentialRepoDestination);
        }

        /// <summary>
        /// When omitted, the tag is null and the mode is FromPath, matching the fixed mode used by
        /// SaveCredentials.
        /// </summary>
        public void StoreCredentials(Daldevel.RemoteDesktopManager.Business.Connection connection, string repoPath, Daldevel.RemoteDesktopManager.CredentialRepositoryDestination credentialRepoDestination, string tag = null, Daldevel.RemoteDesktopManager.CredentialResolveMode mode = Daldevel.RemoteDesktopManager.CredentialResolveMode.FromPath)
        {
            bool isOwner = CredentialResolver.ResolveCredentials(connection, repoPath, credentialRepoDestination, tag, mode);
        }
    }
}

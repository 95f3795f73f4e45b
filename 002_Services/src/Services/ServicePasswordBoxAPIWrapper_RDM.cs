/*
 * Exposes the static VaultCache as an instance IVaultSource by forwarding each member unchanged,
 * so every instance shares one vault along with its cached passwords and sessions.
 */
using System.Collections.Generic;
using Daldevel.PasswordBoxManagement;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class PasswordBoxVaultService : IVaultSource, INamed
    {
        public bool IsVaultLoaded
        {
            get
            {
                return VaultCache.IsVaultLoaded;
            }
        }

        /// <summary>
        /// Returns the same resource string whether or not a vault is loaded.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return ErrorMessages.UnknownBrackets;
            }
        }

        public IEnumerable<Account> GetAccounts()
        {
            return VaultCache.GetAccounts();
        }

        public void OpenVault(CredentialsConnection entry)
        {
            VaultCache.OpenVault(entry);
        }

        public Account ResolveAccount(CredentialsConnection entry)
        {
            return VaultCache.ResolveAccount(entry);
        }

        public bool TryGetAccount(string uuid, out Account passwordBoxAccount)
        {
            return VaultCache.TryGetAccount(uuid, out passwordBoxAccount);
        }
    }
}

/*
 * LastPassAccountProvider adapts the static LastPassVault to ILastPassAccountSource and INamed
 * under the name "LastPass". It forwards availability checks, account listing, lookups and
 * credential saving without keeping any state of its own.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using LastPassManagement;

namespace App.Connections
{
    public class LastPassAccountProvider : ILastPassAccountSource, INamed
    {
        public bool IsAvailable
        {
            get { return LastPassVault.IsAvailable; }
        }

        public string Name
        {
            get
            {
                return "LastPass";
            }
        }

        public IEnumerable<Account> GetAccounts()
        {
            return LastPassVault.GetAccounts();
        }

        public void SaveCredentials(CredentialsConnection credential)
        {
            LastPassVault.SaveCredentials(credential);
        }

        public Account FindAccount(CredentialsConnection credentialsConnection)
        {
            return LastPassVault.FindAccount(credentialsConnection);
        }

        public bool TryGetAccount(string guid, out Account loginfo)
        {
            // The account is looked up by its guid string, and both loginfo and the result come
            // directly from LastPassVault.
            return LastPassVault.TryGetAccount(guid, out loginfo);
        }
    }
}

/*
 * Provides credentials from two sources: listing, lookup, save, existence checks and deletion pass
 * straight to KeyChainHelper, while per-connection credentials come from an
 * AuthAnvilPasswordProvider. If a connection has no stored password id, the user is prompted
 * through CreateCredentials, and the returned value is written back onto the connection before the
 * record is looked up. Results are returned as the private CredentialResult, whose Result stays
 * false on every failure path.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class KeyChainCredentialProvider : ICredentialProvider, INamed
    {
        public string DisplayName { get { return StringTable.ReadString(534629); } }

        public void Delete(string entry)
        {
            KeyChainHelper.Delete(entry);
        }

        public IKeyChainItem[] GetItems()
        {
            return KeyChainHelper.GetItems();
        }

        public bool TryGetCredential(string name, out string username, out string password)
        {
            return KeyChainHelper.TryGetCredential(name, out username, out password);
        }

        /// <summary>
        /// Every exit returns the same result object. It is false when the manager is not
        /// connected, when no password id can be obtained, or when no record matches; a missing
        /// record also shows an error dialog. The stored id must parse as a Guid, because the Guid
        /// constructor throws on a malformed string.
        /// </summary>
        public ICredentialResult GetConnectionCredential(CredentialsConnection connection)
        {
            KeyChainCredentialProvider.CredentialResult test = new KeyChainCredentialProvider.CredentialResult() { Result = false };

            using (AuthAnvilPasswordProvider manager = new AuthAnvilPasswordProvider(connection))
            {
                if (!manager.IsConnected)
                {
                    return test;
                }
                                

                if (string.IsNullOrEmpty(connection.AuthAnvilPasswordServerPasswordGuid))
                {
                    // Assigning the prompted value to the connection keeps it there, so later
                    // calls find an id and skip the prompt.
                    connection.AuthAnvilPasswordServerPasswordGuid = this.CreateCredentials(connection);
                    if (string.IsNullOrEmpty(connection.AuthAnvilPasswordServerPasswordGuid))
                    {
                        return test;
                    }
                }
                PasswordCredential t = null;

                if (!string.IsNullOrEmpty(connection.AuthAnvilPasswordServerPasswordGuid))
                {
                    Guid passwordID = new Guid(connection.AuthAnvilPasswordServerPasswordGuid);
                    t = manager.FindPasswordRecord(passwordID, connection.AuthAnvilPasswordServerPrivateVaultKey);
                }

                if (t == null)
                {
                    AppServices.Dialogs.ShowError(ErrorMessages.CredentialNotFound, false);
                    return test;
                }
                

                // The values are copied inside the using block, while the manager is still alive.
                test.Domain = t.Domain;
                test.UserName = t.UserName;
                test.Password = t.Password;
            }

            // Result turns true only after all three values have been copied.
            test.Result = true;
            return test;
        }
         
        public bool Exists(string server)
        {
            return KeyChainHelper.Exists(server);
        }

        public bool SaveCredential(string target, string username, string password, string comment, CredentialApi.CRED_PERSIST credPersist, CredentialApi.CRED_TYPE credType)
        {
            return KeyChainHelper.SaveCredential(target, username, password, comment, credPersist, credType);
        }

        /// <summary>
        /// Returns null when the prompt's context is not connected or its dynamic parameter reports
        /// no result. Otherwise it returns that parameter's Value, which the caller treats as the
        /// password record's Guid string.
        /// </summary>
        private string CreateCredentials(CredentialsConnection connection)
        {
            ConnectionContext out_param = AppServices.Dialogs.PromptCredentials(connection);

            if (!out_param.IsConnected)
            {
                return null;
            }

            if (out_param.CredentialDynamicParameter.Result)
            {
                return out_param.CredentialDynamicParameter.Value;
            }

            return null;
        }

        private class CredentialResult : ICredentialResult
        {
            public string Domain { get; set; }

            public string Password { get; set; }

            public bool Result { get; set; }

            public string UserName { get; set; }
        }
    }
}

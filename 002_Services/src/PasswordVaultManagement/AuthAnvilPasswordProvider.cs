/*
 * Connects a credentials connection to a remote password vault service through a
 * System.ServiceModel client and reads password entries by GUID. The constructor does all setup in
 * order: it may copy account-wide settings onto the connection, builds the client, attaches a
 * certificate loaded from a file path, prompts for credentials and logs on in a loop, then writes
 * the accepted credentials back to the connection. Each failed step returns early, leaving an
 * object whose IsConnected is false. Every public lookup checks IsConnected first and returns an
 * empty string, null, false or an empty array. The per-field getters all go through
 * FindPasswordRecord.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.AuthAnvilPasswordService;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections {
    public class AuthAnvilPasswordProvider : IDisposable {
        private readonly CredentialsConnection connection;
        private readonly AAPSServiceClient client;
        private readonly X509Certificate2 certificate;
        /// <summary>
        /// errorMessage and resultFlag are passed by ref to the service calls, so they hold
        /// whatever the most recent call left in them; sessionToken is set by Logon and cleared by
        /// Logout.
        /// </summary>
        private string errorMessage;
        private bool resultFlag;
        private string sessionToken;
        public AuthAnvilPasswordProvider(CredentialsConnection credentialsConnection) {
            connection = credentialsConnection;
            // The account-level values overwrite the connection's own before the prompt runs, and
            // the prompt receives this same connection object.
            if (connection.UseMyAccountSettings) {
                connection.AuthAnvilPasswordServerOrganizationID = AppSettings.MyAccountSettings.AuthAnvilPasswordServerOrganizationID;
                connection.AuthAnvilPasswordServerPassword = AppSettings.MyAccountSettings.AuthAnvilPasswordServerPassword;
                connection.AuthAnvilPasswordServerUsername = AppSettings.MyAccountSettings.AuthAnvilPasswordServerUsername;
                connection.AuthAnvilPasswordServerListMode = AppSettings.MyAccountSettings.AuthAnvilPasswordServerListMode;
                connection.AuthAnvilPasswordServerPrivateVaultKey = AppSettings.MyAccountSettings.AuthAnvilPasswordServerPrivateVaultKey;
            }
            // If building the client throws, client stays null, so IsConnected is false for the
            // life of this object.
            try {
                client = new AAPSServiceClient(StringTable.ReadString(581092), credentialsConnection.AuthAnvilPasswordServerWebUrl);
            } catch (Exception ex) {
                ConnectionLogHelper.LogError(ex, true);
                return;
            }
            if (client.ClientCredentials == null) {
                return;
            }
            // LoadCertificate also returns null when no certificate path is set, so a connection
            // without a path never gets past this point.
            certificate = LoadCertificate();
            if (certificate == null) {
                return;
            }
            if (client.ClientCredentials == null) {
                return;
            }
            client.ClientCredentials.ClientCertificate.Certificate = certificate;
            // A prompt that throws is logged and shown; credentials then stay null and the
            // constructor stops at the next check.
            AuthAnvilCredentials credentials = null;
            try {
                credentials = CredentialPrompter.PromptCredentials(credentialsConnection);
            } catch (Exception ex) {
                ConnectionLogHelper.LogError(ex, true);
                AppServices.Dialogs.ShowError(ex.Message, false);
            }
            if (credentials == null) {
                return;
            }
            sessionToken = null;
            // Logon is retried with freshly prompted credentials only while PromptForPassword is
            // set; otherwise one failure shows a message and ends setup. A cancelled prompt (null)
            // also ends it.
            while (!Logon(credentials.OrganizationID, credentials.UserName, credentials.Password)) {
                if (!credentialsConnection.PromptForPassword) {
                    AppServices.Dialogs.ShowMessage(ErrorMessages.UnableToAuthenticateToTheService);
                    return;
                }
                credentials = CredentialPrompter.PromptCredentials(credentialsConnection);
                if (credentials == null) {
                    return;
                }
            }
            // Logon received the user name as entered; the expanded form is what gets stored on
            // the connection.
            credentials.UserName = VariableExpander.ExpandPath(credentials.UserName);
            connection.AuthAnvilPasswordServerOrganizationID = credentials.OrganizationID;
            connection.AuthAnvilPasswordServerPassword = credentials.Password;
            connection.AuthAnvilPasswordServerUsername = credentials.UserName;
            connection.AuthAnvilPasswordServerListMode = credentials.ListMode;
            connection.AuthAnvilPasswordServerPrivateVaultKey = credentials.PrivateVaultKey;
        }

        public bool IsConnected {
            // All three must hold: a client, its credentials object, and a non-empty session token
            // from a successful logon.
            get { return client != null && client.ClientCredentials != null && !string.IsNullOrEmpty(sessionToken); }
        }

        /// <summary>
        /// Close and Dispose do the same work; because Logout clears the token, a second call finds
        /// IsConnected false and Logout sends nothing more.
        /// </summary>
        public void Close() {
            Logout();
            Dispose2(true);
        }

        public void Dispose() {
            Logout();
            Dispose2(true);
        }

        public string GetDomain(Guid passwordId, string vaultKey) {
            if (!IsConnected) {
                return string.Empty;
            }
            PasswordCredential record = FindPasswordRecord(passwordId, vaultKey);
            if (record == null) {
                return string.Empty;
            }
            return record.Domain;
        }

        /// <summary>
        /// Returns an empty array rather than null when not connected.
        /// </summary>
        public VaultPasswordEntry[] GetPasswordList() {
            var entries = new System.Collections.Generic.List<VaultPasswordEntry>();
            if (!IsConnected) {
                return entries.ToArray();
            }
            // Each service call sends the session token together with the certificate thumbprint.
            var records = client.GetPasswordListGuid(ref errorMessage, ref resultFlag, sessionToken, certificate.Thumbprint);

            foreach (ThirdPartyPasswordRecord record in records) {
                // Filters by the connection's list mode. PersonalOnly skips records with
                // privatePass true, PrivateOnly keeps only those, and PersonalAndPrivate keeps
                // all. A mode not named here falls through the switch and keeps the record.
                switch (connection.AuthAnvilPasswordServerListMode) {
                    case AuthAnvilPasswordServerListMode.PersonalAndPrivate:
                        break;
                    case AuthAnvilPasswordServerListMode.PersonalOnly:
                        if (record.privatePass) {
                            continue;
                        }
                        break;
                    case AuthAnvilPasswordServerListMode.PrivateOnly:
                        if (!record.privatePass) {
                            continue;
                        }
                        break;
                }
                var entry = new VaultPasswordEntry(record.vaultName, record.passwordName, record.privatePass, record.passwordGuid);
                entries.Add(entry);
            }
            return entries.ToArray();
        }

        public string GetPassword(Guid passwordId, string vaultKey) {
            if (!IsConnected) {
                return string.Empty;
            }
            PasswordCredential record = FindPasswordRecord(passwordId, vaultKey);
            if (record == null) {
                return string.Empty;
            }
            return record.Password;
        }

        public string GetPasswordName(Guid passwordId, string vaultKey) {
            if (!IsConnected) {
                return string.Empty;
            }
            PasswordCredential record = FindPasswordRecord(passwordId, vaultKey);
            if (record == null) {
                return string.Empty;
            }
            return record.PasswordName;
        }

        /// <summary>
        /// Tries the private lookup first when a vault key is given. If that yields no record or
        /// one with an empty username, it falls back to the regular lookup. An empty or null
        /// vaultKey goes straight to the regular lookup. Any non-empty errorMessage after either
        /// call is shown, logged and turned into a null result.
        /// </summary>
        public PasswordCredential FindPasswordRecord(Guid passwordId, string vaultKey) {
            if (!IsConnected) {
                return null;
            }
            ThirdPartyAccessRecord accessRecord = null;
            if (!string.IsNullOrEmpty(vaultKey)) {
                accessRecord = client.GetPrivatePasswordGuid(ref errorMessage, ref resultFlag, sessionToken, certificate.Thumbprint, passwordId, vaultKey);
                if (!string.IsNullOrEmpty(errorMessage)) {
                    AppServices.Dialogs.ShowError(errorMessage, false);
                    ConnectionLogHelper.LogError(errorMessage);
                    return null;
                }
            }
            if (accessRecord == null || string.IsNullOrEmpty(accessRecord.username)) {
                accessRecord = client.GetPasswordGuid(ref errorMessage, ref resultFlag, sessionToken, certificate.Thumbprint, passwordId);
                if (!string.IsNullOrEmpty(errorMessage)) {
                    AppServices.Dialogs.ShowError(errorMessage, false);
                    ConnectionLogHelper.LogError(errorMessage);
                    return null;
                }
            }
            return new PasswordCredential(accessRecord.domainName, accessRecord.password, accessRecord.username, accessRecord.passwordGuid, accessRecord.passwordName);
        }

        public string GetUserName(Guid passwordId, string vaultKey) {
            if (!IsConnected) {
                return string.Empty;
            }
            PasswordCredential record = FindPasswordRecord(passwordId, vaultKey);
            if (record == null) {
                return string.Empty;
            }
            return record.UserName;
        }

        /// <summary>
        /// HasPassword goes through FindPasswordRecord, so a service error can show a dialog here
        /// as well as return false.
        /// </summary>
        public bool HasPassword(Guid passwordId, string vaultKey) {
            if (!IsConnected) {
                return false;
            }
            PasswordCredential record = FindPasswordRecord(passwordId, vaultKey);
            return record != null;
        }

        /// <summary>
        /// Sends a logout only while still connected; unlike Logout, it leaves sessionToken as it
        /// is.
        /// </summary>
        protected virtual void Dispose2(bool disposing) {
            if (IsConnected) {
                bool loggedOut = client.Logout(ref errorMessage, ref resultFlag, sessionToken);
            }
        }

        /// <summary>
        /// There are four outcomes. A path that is set but missing gives an error dialog and null.
        /// A path that is set and present is loaded. No path gives null with no dialog. A load that
        /// throws is logged, reported as an invalid certificate, and gives null.
        /// </summary>
        private X509Certificate2 LoadCertificate() {
            try {
                if (!string.IsNullOrEmpty(connection.AuthAnvilPasswordServerCertificatePathMac) && !System.IO.File.Exists(connection.AuthAnvilPasswordServerCertificatePathMac)) {
                    AppServices.Dialogs.ShowError(ErrorMessages.CertificateFileDoesntExist, false);
                    return null;
                }
                if (!string.IsNullOrEmpty(connection.AuthAnvilPasswordServerCertificatePathMac)) {
                    return new X509Certificate2(connection.AuthAnvilPasswordServerCertificatePathMac);
                }
                return null;
            } catch (Exception ex) {
                ConnectionLogHelper.LogError(ex, true);
                AppServices.Dialogs.ShowError(ErrorMessages.InvalidCertificate, false);
                return null;
            }
        }

        /// <summary>
        /// Returns true at once when already connected. Otherwise success means Logon2 returned a
        /// non-empty token.
        /// </summary>
        private bool Logon(int organizationId, string userName, string password) {
            if (IsConnected) {
                return true;
            }
            try {
                sessionToken = client.Logon2(ref errorMessage, userName, organizationId, password);
            } catch (Exception ex) {
                ConnectionLogHelper.LogError(ex, true);
                AppServices.Dialogs.ShowError(ErrorMessages.UnableToConnectToTheSpecifiedURL, false);
                return true;
            }
            if (string.IsNullOrEmpty(sessionToken)) {
                return false;
            }
            return true;
        }

        private void Logout() {
            // Clearing the token afterwards makes IsConnected false, so later lookups return empty
            // results.
            if (IsConnected) {
                bool loggedOut = client.Logout(ref errorMessage, ref resultFlag, sessionToken);
                sessionToken = null;
            }
        }
    }
}

/*
 * Holds one opened password-box vault, plus per-account passwords and sessions, in static state,
 * and opens that vault from a connection's credentials. ResolveAccount opens the vault if none is
 * loaded, asks the dialog service which entry is meant, and looks that entry up by uuid. Opening
 * tries a password already cached for the account first. It then prompts if the connection demands
 * a prompt or holds no password, and otherwise uses the connection's own password. Reads need a
 * loaded vault: some throw without one, others return null or false.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Daldevel.PasswordBoxManagement;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
    public static class VaultCache
    {
        public enum PasswordBoxStatus
        {
            Running,
            NotInstalled,
            NotRunning,
            UserAbort,
            WrongVersion
        }

        /// <summary>
        /// The single loaded vault; null means nothing is loaded, which IsVaultLoaded and every
        /// guard in this class test.
        /// </summary>
        private static Vault _selectedVaultAccount;
        /// <summary>
        /// Passwords keyed by account name, filled after a successful login prompt and reused by
        /// later vault openings for the same account.
        /// </summary>
        private static readonly Dictionary<string, SecureString> _preferredSessionPasswords = new Dictionary<string, SecureString>();
        /// <summary>
        /// Sessions keyed by account name; an entry may hold null once a failed vault creation
        /// overwrites it.
        /// </summary>
        private static readonly Dictionary<string, Session> _preferredPasswordBoxSessions = new Dictionary<string, Session>();

        public static bool IsVaultLoaded
        {
            get
            {
                return _selectedVaultAccount != null;
            }
        }

        /// <summary>
        /// Returns null rather than an empty sequence when no vault is loaded; ResolveAccount
        /// relies on that null to detect a failed open.
        /// </summary>
        public static IEnumerable<Account> GetAccounts()
        {
            if (_selectedVaultAccount == null)
            {
                return null;
            }

            return _selectedVaultAccount.Accounts;
        }

        /// <summary>
        /// Throws InvalidOperationException unless a vault is loaded, so a caller must assign the
        /// vault before caching its password. A repeated account name replaces the earlier
        /// password.
        /// </summary>
        public static void StorePassword(string accountName, SecureString password)
        {
            ThrowIfVaultNotFound();

            if (_preferredSessionPasswords.ContainsKey(accountName))
            {
                WriteDebugLog("_preferredSessionPasswords", "Overriding password box account password");
                _preferredSessionPasswords[accountName] = password;
            }
            else
            {
                WriteDebugLog("_preferredSessionPasswords", "Setting password box account password");
                _preferredSessionPasswords.Add(accountName, password);
            }
        }

        /// <summary>
        /// Needs no loaded vault. An existing key is overwritten even with null, but a null session
        /// is never added under a new key.
        /// </summary>
        public static void StoreSession(string accountName, Session session)
        {
            if (_preferredPasswordBoxSessions.ContainsKey(accountName))
            {
                WriteDebugLog("_preferredPasswordBoxSessions", "Overriding password box account session");
                _preferredPasswordBoxSessions[accountName] = session;
                return;
            }
            if (session != null)
            {
                WriteDebugLog("_preferredPasswordBoxSessions", "Setting password box account session");
                _preferredPasswordBoxSessions.Add(accountName, session);
            }
        }

        /// <summary>
        /// Empties both caches before dropping the vault, so nothing cached survives into the next
        /// vault opening.
        /// </summary>
        public static void Reset()
        {
            WriteDebugLog("Reset", "Clearing Password box management");
            ClearPasswords();
            ClearPreferredSessions();
            ClearVault();
        }

        public static void ClearPasswords()
        {
            _preferredSessionPasswords.Clear();
        }

        public static void ClearVault()
        {
            _selectedVaultAccount = null;
        }

        /// <summary>
        /// Unlike GetSession and HasPassword, this throws when no vault is loaded instead of
        /// returning null.
        /// </summary>
        public static SecureString GetPassword(string accountName)
        {
            ThrowIfVaultNotFound();

            if (_preferredSessionPasswords.ContainsKey(accountName))
            {
                WriteDebugLog("_preferredSessionPasswords", "Returning existing password for specified account");
                return _preferredSessionPasswords[accountName];
            }
            return null;
        }

        public static Session GetSession(string accountName)
        {
            if (!IsVaultLoaded)
            {
                return null;
            }

            if (_preferredPasswordBoxSessions.ContainsKey(accountName))
            {
                WriteDebugLog("_preferredPasswordBoxSessions", "Returning existing Password Box session for specified account");
                return _preferredPasswordBoxSessions[accountName];
            }

            return null;
        }

        public static bool HasPassword(string accountName)
        {
            if (IsVaultLoaded)
            {
                return _preferredSessionPasswords.ContainsKey(accountName);
            }

            return false;
        }

        public static bool HasSession(string accountName)
        {
            if (IsVaultLoaded)
            {
                return _preferredPasswordBoxSessions.ContainsKey(accountName);
            }

            return false;
        }

        public static void OpenVault(CredentialsConnection credentialsConnection)
        {
            WriteDebugLog("GetVault", "Entering");
            _selectedVaultAccount = GetPasswordBoxVault(credentialsConnection);
            WriteDebugLog("GetVault", "Exiting");
        }

        /// <summary>
        /// Opens the vault lazily on first use, so the entry's credentials drive the login only
        /// when no vault is loaded yet.
        /// </summary>
        public static Account ResolveAccount(CredentialsConnection entry)
        {
            WriteDebugLog("GetPasswordBoxAccount", "Entering");
            if (!IsVaultLoaded)
            {
                OpenVault(entry);
            }

            // Null here means OpenVault failed or found no account name, because
            // GetPasswordBoxVault returned null.
            IEnumerable<Account> accounts = GetAccounts();
            if (accounts == null)
            {
                WriteToErrorLog("<No account loaded>");
                return null;
            }

            // The dialog service chooses the entry's uuid; a cancel ends the lookup with null and
            // shows no warning.
            AccountPromptResult result = AppServices.Dialogs.GetVaultEntryFoundInPasswordBoxAccountsOrDeleted(entry);
            if (result.Canceled)
            {
                WriteDebugLog("GetPasswordBoxAccount", "Canceled");
                return null;
            }

            string uuid = result.UuId;
            Account account;
            // A uuid that is absent, or whose lookup throws InvalidOperationException, produces a
            // log entry and a warning asking whether the entry was deleted.
            if (!TryGetAccount(uuid, out account))
            {
                WriteToErrorLog("Could not find matching password box entry for '" + entry.PasswordBoxName);
                AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToLoadPasswordBoxEntryHasItBeenDeleted);
                return null;
            }
            WriteDebugLog("GetPasswordBoxAccount", "Exiting");
            return account;
        }

        /// <summary>
        /// Throws if no vault is loaded. An InvalidOperationException from the lookup is turned
        /// into false, and the out value stays null.
        /// </summary>
        public static bool TryGetAccount(string uuid, out Account passwordBoxAccount)
        {
            ThrowIfVaultNotFound();

            passwordBoxAccount = null;
            try
            {
                Account accountByUUID = _selectedVaultAccount.GetAccount(uuid);
                if (accountByUUID != null)
                {
                    passwordBoxAccount = accountByUUID;
                    return true;
                }
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return false;
        }

        #region Private methods
        private static void ThrowIfVaultNotFound()
        {
            if (!IsVaultLoaded)
            {
                throw new InvalidOperationException(ErrorMessages.Cannot_access_a_Password_Box_vault_without_a_valid_password_box_session);
            }
        }

        private static void ClearPreferredSessions()
        {
            _preferredPasswordBoxSessions.Clear();
        }

        /// <summary>
        /// Maps a login failure reason to a display message. CustomError and any unlisted reason
        /// fall back to the enum member's name.
        /// </summary>
        private static string ConvertFromLoginException(LoginException.FailureReason failureReason)
        {
            switch (failureReason)
            {
                case LoginException.FailureReason.InvalidCredentials:
                    return ErrorMessages.PasswordBoxExceptionMessage_InvalidCredentials;
                case LoginException.FailureReason.InvalidResponse:
                    return ErrorMessages.PasswordBoxExceptionMessage_InvalidResponse;
                case LoginException.FailureReason.CustomError:
                    return failureReason.ToString();
                case LoginException.FailureReason.UnknownError:
                    return ErrorMessages.PasswordBoxExceptionMessage_FailedForAnUnknownReason;
                default:
                    return failureReason.ToString();
            }
        }

        /// <summary>
        /// Returns null when the account name is null or empty, or after any exception. The
        /// exception is logged, together with its direct inner exception, and a generic warning is
        /// shown.
        /// </summary>
        private static Vault GetPasswordBoxVault(CredentialsConnection credentialsConnection)
        {
            WriteDebugLog("GetPasswordBoxVault", "Entering");

            LogCredentialLengths(credentialsConnection.PasswordBoxAccountName, credentialsConnection.PasswordBoxPassword);

            if (string.IsNullOrEmpty(credentialsConnection.PasswordBoxAccountName))
            {
                WriteDebugLog("GetPasswordBoxVault", "PasswordBoxAccount is empty, exiting method ...");
                return null;
            }

            // A LoginException from the cached-password or stored-password paths is also handled
            // here, because only the prompt path catches it itself.
            try
            {
                return GetPasswordBoxVaultWithCredentials(credentialsConnection);
            }
            catch (Exception e)
            {
                WriteToErrorLog(e);
                if (e.InnerException != null)
                {
                    Exception innerException = e.InnerException;
                    if (innerException != null)
                    {
                        WriteToErrorLog(innerException);
                    }
                }
                bool result = AppServices.Dialogs.ShowWarning(ErrorMessages.AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog, false);
            }

            return null;
        }

        /// <summary>
        /// Both branches create the vault the same way. When a session exists and creation returns
        /// null, the session entry is overwritten with null, so HasSession stays true while
        /// GetSession returns null.
        /// </summary>
        private static Vault CreatePasswordBoxVaultAndAddItToPreferredVault(string accountName, string password)
        {
            WriteDebugLog("Password length ", string.Empty);

            Vault passwordVault;
            Session passwordBoxSession = GetSession(accountName);

            if (passwordBoxSession != null)
            {
                passwordVault = Vault.Create(accountName, password);

                if (passwordVault == null)
                {
                    StoreSession(accountName, null);
                }

                return passwordVault;
            }
            else
            {
                passwordVault = Vault.Create(accountName, password);

                if (passwordVault != null)
                {
                    StoreSession(accountName, null);
                }

                return passwordVault;
            }
            
        }

        /// <summary>
        /// Logs the lengths of the account name and password inside random GUID text rather than
        /// the values themselves; null values count as length 0.
        /// </summary>
        private static void LogCredentialLengths(string accountName, string password)
        {
            string account = accountName ?? string.Empty;
            string pass = password ?? string.Empty;
            string accountText = Guid.NewGuid().ToString();
            // Characters 9 to 12 of the GUID string form the group after the first hyphen, and
            // Replace swaps that group for the length digits. For example, a 7-character name
            // turns "xxxxxxxx-abcd-..." into "xxxxxxxx-7-...".
            string removed = accountText.Substring(9, 4);
            string lenght = account.Length.ToString();
            accountText = accountText.Replace(removed, lenght);
            string encrypedText = Guid.NewGuid().ToString();
            string encremoved = encrypedText.Substring(9, 4);
            string encreplacement = pass.Length.ToString();
            encrypedText = encrypedText.Replace(encremoved, encreplacement);
            WriteDebugLog("Credentials", accountText + ": " + encrypedText);
        }

        /// <summary>
        /// Every debug line is prefixed with a fixed class label and the key, and is written at the
        /// secure-logging-only debug level.
        /// </summary>
        private static void WriteDebugLog(string key, string value)
        {
            ConnectionLogHelper.WriteDebugLog(string.Format(ErrorMessages.SeeNameReturnTypeMessageFormat, "PasswordBoxServiceAPIWrapper", key, value), DebugLevel.Secure_Logging_Only, false);
        }

        private static void WriteToErrorLog(string message)
        {
            WriteDebugLog("Trace: ", message);
            ConnectionLogHelper.LogError(message);
        }

        /// <summary>
        /// Logs only the message at debug level, and passes the full exception to the error log.
        /// </summary>
        private static void WriteToErrorLog(Exception e)
        {
            WriteDebugLog("Trace: ", e.Message);
            ConnectionLogHelper.LogError(e, true);
        }

        /// <summary>
        /// Each path assigns the vault field itself as well as returning it, so
        /// GetPasswordBoxVault's return value and the field agree.
        /// </summary>
        private static Vault GetPasswordBoxVaultWithCredentials(CredentialsConnection credentialsConnection)
        {
            WriteDebugLog("GetPasswordBoxVaultWithCredentials", "Entering");
            // A password cached by an earlier prompt takes priority, even when the connection
            // demands a prompt every time.
            if (HasPassword(credentialsConnection.PasswordBoxAccountName))
            {
                WriteDebugLog("GetPasswordBoxVaultWithCredentials", "Returning preferred password box session");
                // The cached SecureString is converted back to a plain string for Vault.Create.
                _selectedVaultAccount = CreatePasswordBoxVaultAndAddItToPreferredVault(credentialsConnection.PasswordBoxAccountName, StringUtils.SecureStringToString(_preferredSessionPasswords[credentialsConnection.PasswordBoxAccountName]));
                return _selectedVaultAccount;
            }

            // Prompts when the connection is set to always prompt or has no stored password;
            // otherwise the stored password is used as is.
            if (credentialsConnection.PasswordBoxAlwaysPromptForPassword || string.IsNullOrEmpty(credentialsConnection.PasswordBoxPassword))
            {
                WriteDebugLog("GetPasswordBoxVaultWithCredentials", "Loging prompt ControlFactory.Instance.PasswordBoxWrapper.ShowLoginDialog");
                PassphraseResult result = AppServices.Dialogs.ShowLoginDialog(credentialsConnection.PasswordBoxAccountName);
                
                if(!result.Canceled)
                {
                    WriteDebugLog("GetPasswordBoxVaultWithCredentials", "Loging prompt getting prompted ");
                    try
                    {
                        // The vault must be assigned before StorePassword, which throws unless a
                        // vault is loaded. A null vault makes it throw, and GetPasswordBoxVault's
                        // catch handles that.
                        _selectedVaultAccount = CreatePasswordBoxVaultAndAddItToPreferredVault(credentialsConnection.PasswordBoxAccountName, result.Passphrase);
                        // The prompted passphrase is written back onto the connection and then
                        // cached, so both later paths can reuse it.
                        credentialsConnection.PasswordBoxPassword = result.Passphrase;
                        StorePassword(credentialsConnection.PasswordBoxAccountName, StringUtils.ToSecureString(result.Passphrase));
                        return _selectedVaultAccount;
                    }
                    catch (LoginException e)
                    {
                        WriteToErrorLog(e);

                        WriteToErrorLog(e.Reason.ToString());
                        string displayMessage = ConvertFromLoginException(e.Reason);
                        bool result2 = AppServices.Dialogs.ShowWarning(displayMessage, false);
                        return null;
                    }
                }
                WriteDebugLog("GetPasswordBoxVaultWithCredentials", "Login prompt has been cancelled");
                return null;
            }

            // This path runs only when the connection does not demand a prompt and holds a
            // non-empty password.
            WriteDebugLog("GetPasswordBoxVaultWithCredentials", "Loging prompt using existing credentials ");
            _selectedVaultAccount = CreatePasswordBoxVaultAndAddItToPreferredVault(credentialsConnection.PasswordBoxAccountName, credentialsConnection.PasswordBoxPassword);
            return _selectedVaultAccount;
        }
        #endregion
    }
}

/*
 * Keeps one process-wide session with a remote account service and sends every cloud operation
 * through it. Static fields hold the last login reply, the accepted password as a SecureString and
 * a service client built on first use. Most public operations call EnsureLogin first, which falls
 * back to Login; Login prompts for credentials when no usable password is stored or the server
 * rejects one. Backups are GZip-compressed and then encrypted before upload, and the steps are
 * reversed on restore. Data-source sync compares the configured list with the server's list,
 * adding entries the server offers and removing ones it no longer reports.
 */
namespace App.Connections {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Security;
    using System.Text;
    using System.Xml.Linq;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.RDMOProxy;
    using Daldevel.Utils;

    /// <summary>
    /// All members are static, so every caller in the process shares the same session, password and
    /// client instance.
    /// </summary>
    public static class CloudAccount {
        /// <summary>
        /// Last reply from Service.Login. Login resets it to null at the start of each attempt, so
        /// the expiration and plan properties report no subscription until a reply arrives. After a
        /// rejected login it still holds that failed reply until the retry clears it.
        /// </summary>
        private static RDMOLoginInfo _login;
        /// <summary>
        /// Password from the last accepted login, kept in memory for the session. It is set only
        /// when the result is Ok, and cleared by a failed login or by Logoff(true). Login prefers
        /// it over the persisted settings password.
        /// </summary>
        private static SecureString _rdmoPassword;
        /// <summary>
        /// Created by the first read of Service and reused afterwards. Logoff resets its web client
        /// but never replaces the instance.
        /// </summary>
        private static IRDMOClient _client;

        public static DateTime? CustomInstallerExpiration {
            get {
                // Before any login reply there is no known expiration, so null is returned.
                if (_login == null) return null;
                return _login.CustomInstallerSubcriptionExpiration;
            }
        }

        public static bool IsCustomInstallerExpired {
            // Counts as expired when no date is known or the date is earlier than local now.
            // Before the first login this is therefore true, and an expiration of yesterday also
            // gives true.
            get { return (CustomInstallerExpiration == null || (DateTime)CustomInstallerExpiration < DateTime.Now); }
        }

        public static bool IsOnlineBackupExpired {
            // Same rule as IsCustomInstallerExpired: a null date or a date before DateTime.Now
            // means expired.
            get { return (OnlineBackupExpiration == null || (DateTime)OnlineBackupExpiration < DateTime.Now); }
        }

        /// <summary>
        /// Hidden from debugger variable views. IsLogged is the accessor the rest of the code
        /// reads.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static bool _isLogged = false;

        /// <summary>
        /// The setter is public, so outside code can flip the session flag without calling Login or
        /// Logoff. Login does nothing when the flag is already true.
        /// </summary>
        public static bool IsLogged {
            get { return _isLogged; }
            set { _isLogged = value; }
        }

        public static string Password {
            get {
                // Gives null outside a session. Otherwise it unwraps the SecureString that Login
                // stored on success.
                if (IsLogged == false) return null;
                return _rdmoPassword.FromSecureString();
            }
        }

        public static string UserName {
            get {
                if (IsLogged == false) return null;
                // Taken from settings, not from the login reply. Login writes that setting when
                // the user completes the credential prompt.
                return AppConfig.ActionQueueSettings.RDMOUserName;
            }
        }

        public static DateTime? OnlineBackupExpiration {
            get {
                if (_login == null) return null;
                return _login.OnlineBackupSubscriptionExpiration;
            }
        }

        public static RDMOOnlineBackupSubscriptionPlan OnlineBackupPlan {
            get {
                // With no reply yet, NoSubscription is reported instead of reading a null reply.
                if (_login == null) return RDMOOnlineBackupSubscriptionPlan.NoSubscription;
                return _login.OnlineBackupSubscriptionPlan;
            }
        }

        public static string ServerUrl {
            get { return AppConfig.ActionQueueSettings.RDMOUrl; }
        }

        /// <summary>
        /// The first access picks the client type from the configured service type. Web gets the
        /// web API client; Asmx and any other value get the web-service client. Later changes to
        /// the setting have no effect because _client is then already set. Each client gets an
        /// adapter so it can call back into Login and Logoff.
        /// </summary>
        public static IRDMOClient Service {
            get {
                if (_client == null) {
                    switch (AppConfig.ActionQueueSettings.RDMOServiceType) {
                        case RDMOServiceType.Web:
                            _client = new RDMOWebApiClient(new CloudDataSourceAdapter());
                            break;
                        case RDMOServiceType.Asmx:
                            _client = new RDMOWebServiceClient(new CloudDataSourceAdapter());
                            break;
                        default:
                            _client = new RDMOWebServiceClient(new CloudDataSourceAdapter());
                            break;
                    }
                }

                return _client;
            }
        }

        /// <summary>
        /// Empty when the licence uses subscription access. Otherwise it is the serial number
        /// followed by a string-table separator. It is used in error-report titles and, trimmed, in
        /// support details.
        /// </summary>
        private static string SerialInfo {
            get {
                string serial = string.Empty;
                if (!AppServices.Licensing.SubscriptionAccess) {
                    serial = AppServices.Licensing.SerialNumber + StringTable.ReadString(65);
                }
                return serial;
            }
        }

        /// <summary>
        /// Used only by GetMissingRDMODataSources under subscription access. A server data source
        /// whose subscription type is not Full or Basic is skipped there.
        /// </summary>
        private static readonly SubscriptionProductType[] _paidSubscriptionType = new SubscriptionProductType[] {
				SubscriptionProductType.Full,
				SubscriptionProductType.Basic
			};

        /// <summary>
        /// Lets the service client reach the static session: it reads the server URL from settings
        /// and forwards login and logoff requests to CloudAccount.
        /// </summary>
        public class CloudDataSourceAdapter : ICloudDataSource
        {
            string ICloudDataSource.Server { get { return CloudAccount.ServerUrl; } }

            void ICloudDataSource.Login()
            {
                // Login with refreshDataSource false tries the stored password before prompting.
                // With promptAutoLogin true the service call runs directly, without the
                // wait-progress dialog. The boolean result is discarded, so the client cannot tell
                // whether the login succeeded.
                bool loggedIn = CloudAccount.Login(false, true, RDMOLoginDialogSource.None);
            }

            void ICloudDataSource.Logoff(bool clearPassword)
            {
                CloudAccount.Logoff(clearPassword);
            }
        }

        /// <summary>
        /// When already logged in, this returns true and does nothing. Otherwise it chooses a
        /// password, prompts when needed, sends the credentials, shows server messages and records
        /// the session on success. On rejection it clears stored passwords, shows an error and
        /// calls itself with refreshDataSource true, which forces the prompt again. That repeats
        /// until the server accepts the credentials or the user cancels.
        /// </summary>
        public static bool Login(bool refreshDataSource, bool promptAutoLogin, RDMOLoginDialogSource LoginSource)
        {
                if (!IsLogged)
                {
                    // The previous reply is dropped so no stale subscription data survives a new
                    // attempt.
                    _login = null;
                    string password = AppConfig.ActionQueueSettings.RDMOPassword;
                    string username = AppConfig.ActionQueueSettings.RDMOUserName;

                    // The in-memory session password takes precedence over the one persisted in
                    // settings.
                    if (!_rdmoPassword.IsNullOrEmpty())
                    {
                        password = _rdmoPassword.FromSecureString();
                    }

                    // The prompt path is entered when refreshDataSource is true or no password was
                    // found. For example, after a rejection refreshDataSource is true, so the user
                    // is asked again even if settings still held a password.
                    if (refreshDataSource || string.IsNullOrEmpty(password))
                    {
                        // The prompt is skipped only when not refreshing and the session holds a
                        // password. With refreshDataSource true the else branch, and so the
                        // prompt, is always taken.
                        if (!refreshDataSource && !(_rdmoPassword.IsNullOrEmpty()))
                        {
                            password = _rdmoPassword.FromSecureString();
                        }
                        else
                        {
                            bool cancel = false;

                            // The prompt is prefilled with the current user name and an empty
                            // password. On acceptance the entered email and automatic-sign-in
                            // choice are written to settings before the server has checked them.
                            var result = AppServices.Dialogs.PromptCredentials(username, "", true);

                            if (result.Canceled)
                            {
                                cancel = true;
                            }
                            else
                            {
                                username = result.Email;
                                password = result.Password;
                                AppConfig.ActionQueueSettings.RDMOUserName = result.Email;
                                AppConfig.ActionQueueSettings.RDMOAutomaticSignIn = result.AutomaticSignIn;
                            }

                            if (cancel)
                            {
                                // Cancelling leaves _login null and _isLogged false. EnsureLogin
                                // callers then abort their operation and return their own failure
                                // value.
                                return false;
                            }
                        }
                    }

                    // The login call runs inline when promptAutoLogin is true. Otherwise it is
                    // wrapped in a wait-progress dialog; the lambda assigns _login, which the
                    // lines below read.
                    if (promptAutoLogin)
                    {
                        _login = Service.Login(username, password, null);
                    }
                    else
                    {
                        AppServices.Dialogs.ShowWaitProgress(ErrorMessages.ConnectingToRemoteDesktopManagerOnline, () => _login = Service.Login(username, password, null), null);
                    }

                    // Server messages are shown for both accepted and rejected logins, before the
                    // result is checked.
                    ShowLoginMessages(_login);

                    if (_login.Result == RDMOLoginResult.Ok)
                    {
                        _isLogged = true;

                        // The password is kept for the session. It is also persisted in settings
                        // only when automatic sign-in is on; otherwise the setting is blanked so
                        // the next start prompts again.
                        _rdmoPassword = password.ToSecureString();

                        if (AppConfig.ActionQueueSettings.RDMOAutomaticSignIn)
                        {
                            AppConfig.ActionQueueSettings.RDMOPassword = password;
                        }
                        else
                        {
                            AppConfig.ActionQueueSettings.RDMOPassword = string.Empty;
                        }

                        // The accepted reply is handed back to the service client once the session
                        // fields are set.
                        Service.PersistHeader(_login);

                        return true;
                    }
                    else
                    {
                        // The session flag, the in-memory password and the persisted password are
                        // all cleared, so the retry cannot silently reuse the rejected
                        // credentials. The recursive call's result becomes this call's result.
                        _isLogged = false;
                        _rdmoPassword = null;
                        AppConfig.ActionQueueSettings.RDMOPassword = null;

                        bool result = AppServices.Dialogs.ShowError(ErrorMessages.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
                        return Login(true, promptAutoLogin, LoginSource);
                    }
                }

                return true;
        }

        /// <summary>
        /// Hands the request to the main-thread dispatcher and returns no result, so the caller
        /// cannot see whether a login happened.
        /// </summary>
        public static void ShowLoginDialog(bool refreshDataSource, RDMOLoginDialogSource LoginSource)
        {
            MainThreadDispatcher.ShowLoginDialogAsync(refreshDataSource, LoginSource);
        }

        /// <summary>
        /// Ends the session and resets the client's web connection. Unless clearPassword is true
        /// the in-memory password survives, so a later Login without refresh can reuse it without
        /// prompting.
        /// </summary>
        public static void Logoff(bool clearPassword) 
        {
                _isLogged = false;
                _client.ResetWebClient();

                if (clearPassword)
                {
                    _rdmoPassword = null;
                }
        }

        /// <summary>
        /// Does nothing for a null reply or a null message list. Three announcement-type codes
        /// always become notifications, whatever their priority. Any other message becomes an error
        /// dialog when its priority is High, and an information tooltip otherwise.
        /// </summary>
        public static void ShowLoginMessages(RDMOLoginInfo login) {
            if (login == null || login.Messages == null) return;

            foreach (RDMOMessage message in login.Messages) {
                if (message.Code == RDMOMessageCode.PressReleaseErrorWarning || message.Code == RDMOMessageCode.PressReleaseVersionWarning || message.Code == RDMOMessageCode.InfoOtherBETA) {
                    AppServices.Dialogs.ShowNotification(message.Message);
                    continue;
                }

                switch (message.Priority) {
                    case RDMOMessagePriority.High:
                        AppServices.Dialogs.ShowError(message.Message, false);
                        break;
                    default:
                        AppServices.Dialogs.ShowInformationTooltip(message.Message);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null when login fails. Otherwise it downloads one history item, decrypts and
        /// decompresses it, and deserialises it as a Connection array. The 'as' cast yields null if
        /// the payload is another type. A decryption failure reaches the deserializer as an empty
        /// array, after UnpackBackupData has shown an error.
        /// </summary>
        public static Connection[] RestoreBackup(string backupDatasource, int id)
        {
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return null;

            byte[] blob = Service.RestoreBackupHistory(backupDatasource, id);
            blob = UnpackBackupData(blob);
            return Serializer.Deserialize(blob, typeof(Connection[]), false) as Connection[];
        }

        /// <summary>
        /// Calls the service without EnsureLogin. A null info returns UnableToSave without any
        /// network call, and every SaveResult other than Ok maps to UnableToSave.
        /// </summary>
        public static RDMOSaveAccountResult SaveAccount(RDMOSaveAccountInfo info)
        {
            if (info == null) return RDMOSaveAccountResult.UnableToSave;

            SaveResult result = Service.SaveAccount(info);

            if (result == SaveResult.Ok)
            {
                return RDMOSaveAccountResult.Ok;
            }
            else
            {
                return RDMOSaveAccountResult.UnableToSave;
            }
        }

        public static RDMOSaveBackupResult SaveBackupNote(string backupDatasource, int id, string note)
        {
            // A failed or cancelled login is reported as UnableToSave.
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return RDMOSaveBackupResult.UnableToSave;

            return Service.SaveBackupHistoryNote(backupDatasource, id, note);
        }

        /// <summary>
        /// A failed login returns UnableToSaveNotFound, while a data source with no online backup
        /// name returns UnableToSave, so callers can tell the two apart. The blob text is UTF-8
        /// encoded, compressed and encrypted, then uploaded with descriptive metadata.
        /// </summary>
        public static RDMOSaveBackupResult SaveBackup(DataSource2 dataSource, string blob, int entryCount, int itemCount, bool manualSave) {
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return RDMOSaveBackupResult.UnableToSaveNotFound;

            if (String.IsNullOrEmpty(dataSource.OnlineBackupDataSourceName)) return RDMOSaveBackupResult.UnableToSave;
            // The inner using disposes the encrypted stream before the source stream. Its bytes
            // are read with StreamUtils.ToArray while both streams are still open.
            using (MemoryStream entryUncompressed = new MemoryStream(Encoding.UTF8.GetBytes(blob)))
            using (Stream entryCompressed = CompressBackupData(entryUncompressed)) {

                RDMOSaveBackupInfo info = new RDMOSaveBackupInfo();
                info.DataSourceName = dataSource.OnlineBackupDataSourceName;
                // Machine and user name come from the local environment, recording where the
                // backup was taken.
                info.MachineName = Environment.MachineName;
                info.UserName = Environment.UserName;
                info.EntryCount = entryCount;
                info.ItemCount = itemCount;
                info.ManualBackup = manualSave;
                // New backups always start unstarred; StarBackup changes the flag later.
                info.Star = false;

                return Service.SaveBackupHistory(info, StreamUtils.ToArray(entryCompressed));
            }

        }

        public static RDMOCreateAccountResult CreateAccount(RDMOCreateAccountInfo info) {
            // No login check is made here; a null info returns UnableToCreate without contacting
            // the server.
            if (info == null) return RDMOCreateAccountResult.UnableToCreate;

            return Service.CreateAccount(info);
        }

        /// <summary>
        /// Builds a separate client that Service does not cache. The URL is forced to end with one
        /// string-table suffix, and then a second entry is appended. Each client gets its own
        /// cookie container and the configured proxy settings.
        /// </summary>
        public static RDMOClientServices CreateServiceClient(string url)
        {
            RDMOClientServices service = new RDMOClientServices();
            service.Url = StringUtils.EnsureTraillingString(url, StringTable.ReadString(30386)) + StringTable.ReadString(43315);
            service.CookieContainer = new CookieContainer();
            ProxyConfigurator.ApplyProxySettings(service);
            return service;
        }

        public static RDMODeleteResult DeleteBackup(string name)
        {
            // The service result is translated by ResultConverter. A failed login is reported as
            // UnableToDelete without any server call.
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return RDMODeleteResult.UnableToDelete;
            return ResultConverter.ConvertDeleteResult(Service.DeleteBackup(name));
        }

        public static RDMODeleteResult DeleteBackupHistory(string name, int id) {
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return RDMODeleteResult.UnableToDelete;
            return ResultConverter.ConvertDeleteResult(Service.DeleteBackupHistory(name, id));
        }

        public static RDMODeleteResult DeleteCustomInstaller(string name) {
            if (!EnsureLogin(false, RDMOLoginDialogSource.CustomInstaller)) return RDMODeleteResult.UnableToDelete;
            return ResultConverter.ConvertDeleteResult(Service.DeleteCustomInstaller(name));
        }

        public static RDMODeleteResult DeleteUserLicense(string name)
        {
            if (!EnsureLogin(false, RDMOLoginDialogSource.None)) return RDMODeleteResult.UnableToDelete;
            return ResultConverter.ConvertDeleteResult(Service.DeleteUserLicense(name));
        }

        /// <summary>
        /// No EnsureLogin here: the service is called whatever the session state.
        /// </summary>
        public static RDMOAccountInfo GetAccountInfo()
        {
            return ResultConverter.ConvertAccountInfo(Service.GetAccountInfo());
        }

        public static string[] GetBackupDataSources()
        {
            // Returns an empty array on login failure, so callers can iterate without a null
            // check.
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return ArrayUtils.Empty;
            string[] dataSources = Service.GetBackupDataSources();
            return dataSources;
        }
        public static RDMOBackupHistory[] GetBackupHistory(string name) {
            // Returns an empty array when login fails; otherwise the server array is passed
            // through unchanged.
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return new RDMOBackupHistory[0];
            RDMOBackupHistory[] backupHistories = Service.GetBackupHistory(name);
            return backupHistories;
        }

        /// <summary>
        /// isPVM chooses which of the two template lists is fetched. On login failure an empty
        /// array is returned.
        /// </summary>
        public static RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates(bool isPVM) {
            if (!EnsureLogin(false, RDMOLoginDialogSource.CustomInstaller)) return new RDMOCustomInstallerTemplate[0];
            RDMOCustomInstallerTemplate[] customInstallerTemplates;
            if (isPVM) {
                customInstallerTemplates = Service.GetCustomInstallerTemplatesPvm();
            } else {
                customInstallerTemplates = Service.GetCustomInstallerTemplates();
            }
            return customInstallerTemplates;
        }

        public static RDMOCustomInstaller[] GetCustomInstallers(bool isPVM) {
            // Returns null on login failure, unlike GetCustomInstallerTemplates which returns an
            // empty array, so callers must check for null.
            if (!EnsureLogin(false, RDMOLoginDialogSource.CustomInstaller)) return null;
            RDMOCustomInstaller[] customInstallers;
            if (isPVM) {
                customInstallers = Service.GetCustomInstallersPvm();
            } else {
                customInstallers = Service.GetCustomInstallers();
            }
            return customInstallers;
        }

        public static RDMOUserLicense[] GetUserLicenses()
        {
            // Returns an empty array on login failure; otherwise the server list is passed through
            // unchanged.
            if (!EnsureLogin(false, RDMOLoginDialogSource.None)) return new RDMOUserLicense[0];
            RDMOUserLicense[] l = Service.GetUserLicenses();
                return l;
        }

        /// <summary>
        /// With subscription access this only delegates to SetCloudLicense. Otherwise it picks the
        /// application-serial licence with the latest expiration and applies it. On success it
        /// stores its name and serial in settings and confirms to the user. Any exception is logged
        /// and the method returns false.
        /// </summary>
        public static bool TryRegisterOnlineSerial()
        {
            if (AppServices.Licensing.SubscriptionAccess) return SetCloudLicense();

            try
            {
                if (!EnsureLogin(false, RDMOLoginDialogSource.None)) return false;

                // EnsureLogin has just succeeded, so the second login check inside GetUserLicenses
                // only refreshes the status display again.
                RDMOUserLicense[] licenses = GetUserLicenses();
                RDMOUserLicense latestLicense = null;

                // Only ApplicationSerial licences count, and a later one replaces the current pick
                // only when its expiration is strictly later. With expirations 10 and 20 days
                // ahead, the 20-day licence is chosen; on a tie the first one seen is kept.
                foreach (RDMOUserLicense license in licenses)
                {
                    if (license.LicenseType == UserLicenseType.ApplicationSerial)
                    {
                        if (latestLicense == null)
                        {
                            latestLicense = license;
                        }
                        else if (license.LicenseExpiration > latestLicense.LicenseExpiration)
                        {
                            latestLicense = license;
                        }
                    }
                }

                if (latestLicense != null)
                {
                    if (AppServices.Licensing.ApplySerial(latestLicense.LicenseSerial))
                    {
                        AppConfig.ActionQueueSettings.RegistrationName = latestLicense.LicenseName;
                        AppConfig.ActionQueueSettings.RegistrationSerial = latestLicense.LicenseSerial;
                        AppServices.Dialogs.ShowMessage(String.Format(ErrorMessages.YourXSerialNumberIsNowApplied, AppServices.ErrorReporter.ProductName));
                        return true;
                    }
                }

                // Reached when no serial licence exists or ApplySerial rejects the chosen one. The
                // user sees an error and the method returns false.
                bool result = AppServices.Dialogs.ShowError(ErrorMessages.UnableToFindAValidSerialInTheOnlineSerialVault, false);
            }
            catch (Exception exc)
            {
                AppServices.ErrorLogger.LogError(exc);
            }

            return false;
        }

        /// <summary>
        /// In silent mode it never prompts for login: without a session it simply returns.
        /// Otherwise it may log in, with the wait dialog shown. It then adds the server data
        /// sources missing locally, saves settings and refreshes the panels; confirmation messages
        /// are shown only when not silent.
        /// </summary>
        public static void ImportDataSources(bool promptToImport, bool silent)
        {
            if ((IsLogged == false))
            {
                if (silent) return;

                if (Login(false, false, RDMOLoginDialogSource.None) == false) return;
            }

            List<DataSource2> dataSources = GetMissingRDMODataSources();

            // Make sure we have datasource available
            if (dataSources.Count > 0)
            {
                if (!silent && promptToImport)
                {
                    // Declining the prompt leaves both settings and panels untouched.
                    if (AppServices.Dialogs.ShowMessagePrompt(ErrorMessages.DoYouWantToImportTheNewRemoteDesktopManagerOnlineDataSourceConfiguration, true) == false) return;
                }

                AppConfig.ActionQueueSettings.DataSourceList.AddRange(dataSources.ToArray());
                AppConfig.SaveSettings(false);

                if (!silent) AppServices.Dialogs.ShowMessage(String.Format(ErrorMessages.ImportedXNewDataSources, dataSources.Count));

                AppServices.Dialogs.ListView2Helper.RefreshAllPanels();
            }
            else if (promptToImport == false && !silent)
            {
                AppServices.Dialogs.ShowMessage(ErrorMessages.NoDataSourceConfigurationFoundToImport);
            }

        }

        /// <summary>
        /// Shows the report panel on the main thread, prefilled from GetRegistrationInfo. A null
        /// result means the user cancelled, and the method returns false. The entered contact
        /// details are saved for next time. A title is built from product name, a Unix marker,
        /// serial info, version, OS flavour and an encryption marker, and the report is sent. True
        /// is returned once the send call comes back.
        /// </summary>
        public static bool SendErrorReport(string errorInfos, ProgressCallback callback = null) {
            ErrorReportInfo ri = GetRegistrationInfo();
            MainThreadDispatcher.RunOnMainThread(() => ri = AppServices.Dialogs.ShowErrorReportPanel(ri, callback), false);
            if (ri == null) return false;

            // Only the contact fields are persisted; the message text itself is not stored.
            AppConfig.ActionQueueSettings.ErrorCompany = ri.CompanyName;
            AppConfig.ActionQueueSettings.ErrorEmail = ri.Email;
            AppConfig.ActionQueueSettings.ErrorName = ri.Name;
            AppConfig.SaveSettings(false);

            string OSFlavour = ProcessProvider.OSFlavour;
            // Both branches start with the same separator entry. An empty flavour is replaced by
            // the CountryCodes.A32bit value.
            if (String.IsNullOrEmpty(OSFlavour)) OSFlavour = StringTable.ReadString(65) + CountryCodes.A32bit;
            else OSFlavour = StringTable.ReadString(65) + OSFlavour;
            string isEncrypted = string.Empty;
            if (AppServices.Licensing.SerialEncrypted) isEncrypted = StringTable.ReadString(43346);

            // Parts whose value is empty, such as SerialInfo under subscription access or the Unix
            // marker on other hosts, add nothing to the title.
            string title = String.Concat(
                AppServices.ErrorReporter.ProductName,
                ApplicationHost.IsUnix ? StringTable.ReadString(43365) : string.Empty,
                StringTable.ReadString(65),
                SerialInfo,
                String.Format(StringTable.ReadString(43374), ProcessProvider.Version),
                OSFlavour,
                isEncrypted);

            Service.SendErrorMessage(ri.CompanyName, ri.Email, ri.Message, errorInfos, title);
            return true;
        }

        /// <summary>
        /// Builds a GET URL from a string-table format. It fills in a timestamp, product and
        /// edition (chosen by IsAppTypeOne), the escaped registration fields, newsletter fields,
        /// the serial and the local UUID. The response body is compared with three string-table
        /// entries. The first sets UUIDRegistered and returns True, the others return
        /// True_UnsupportedEdition or False, and any other body or a missing stream gives NoResult.
        /// Any exception is logged and the method returns True.
        /// </summary>
        public static ValidateLicenseOnlineResult ValidateLicenseOnline(RDMOCreateAccountInfo info, string serial)
        {
            try {
                DateTime now = DateTime.Now;
                string timeStamp = now.ToString(StringTable.ReadString(9482));
                string productName = StringTable.ReadString(43409);
                if (AppServices.ErrorReporter.IsAppTypeOne) {
                    productName = StringTable.ReadString(43422);
                }

                string edition = StringTable.ReadString(43435);
                if (AppServices.ErrorReporter.IsAppTypeOne) {
                    edition = StringTable.ReadString(43460);
                }

                // When opted in, the newsletter date is the timestamp and noEmail is false.
                // Otherwise the date stays null and noEmail is true. String.Format writes a null
                // argument as an empty string and the bool? as True or False.
                string newsletterDate = null;
                bool? noEmail;
                if (info.Newsletter) {
                    newsletterDate = timeStamp;
                    noEmail = false;
                } else {
                    noEmail = true;
                }

                string value = String.Format(
                    StringTable.ReadString(43485),
                    productName,
                    timeStamp,
                    HttpEncode(info.Email),
                    HttpEncode(info.CompanyName),
                    HttpEncode(info.FirstName),
                    HttpEncode(info.LastName),
                    HttpEncode(info.Address),
                    HttpEncode(info.CountryCode),
                    HttpEncode(info.CountryName),
                    newsletterDate,
                    noEmail,
                    edition,
                    HttpEncode(serial),
                    AppConfig.LocalSettings.UUID
                );
                
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(value);
                // KeepAlive false closes the connection after this single request instead of
                // keeping it for reuse.
                req.KeepAlive = false;

                // Get the response.
                using (HttpWebResponse webResp = (HttpWebResponse)req.GetResponse())
                using (Stream stream = webResp.GetResponseStream()) {
                    if (stream != null) {
                        using (StreamReader reader = new StreamReader(stream)) {
                            string result = reader.ReadToEnd();

                            // The same entry means success in HttpGet, so both registration paths
                            // agree on the success body.
                            if (result == StringTable.ReadString(43885)) {
                                AppConfig.LocalSettings.UUIDRegistered = true;
                                return (ValidateLicenseOnlineResult.True);
                            }
                            if (result == StringTable.ReadString(43892)) {
                                return (ValidateLicenseOnlineResult.True_UnsupportedEdition);
                            }
                            if (result == StringTable.ReadString(43917)) {
                                return (ValidateLicenseOnlineResult.False);
                            }
                        }
                    }

                    // Also reached when the body matches none of the three expected values.
                    return (ValidateLicenseOnlineResult.NoResult);
                }


            } catch (Exception exc) {
                AppServices.ErrorLogger.LogError(exc);
                return ValidateLicenseOnlineResult.True;
            }
        }

        /// <summary>
        /// Sends registration details, including company size and market but no serial or edition,
        /// via HttpGet. A negative answer is only logged. UUIDRegistered is set to true whatever
        /// the server replied. Only an exception thrown before that line, such as from
        /// WebRequest.Create in HttpGet, leaves it unset; it is logged with LogException.
        /// </summary>
        public static void RegisterStandardEdition(RDMOCreateAccountInfo info) {
            try {
                DateTime now = DateTime.Now;
                string timeStamp = now.ToString(StringTable.ReadString(9482));
                string productName = StringTable.ReadString(43944);
                if (AppServices.ErrorReporter.IsAppTypeOne) {
                    productName = StringTable.ReadString(43959);
                }

                string newsletterDate = null;
                bool? noEmail;
                if (info.Newsletter) {
                    newsletterDate = timeStamp;
                    noEmail = false;
                } else {
                    noEmail = true;
                }

                string value = String.Format(
                    StringTable.ReadString(43974),
                    productName,
                    timeStamp,
                    HttpEncode(info.Email),
                    HttpEncode(info.CompanyName),
                    HttpEncode(info.FirstName),
                    HttpEncode(info.LastName),
                    HttpEncode(info.Address),
                    HttpEncode(info.CompanySize),
                    HttpEncode(info.Market),
                    HttpEncode(info.CountryCode),
                    HttpEncode(info.CountryName),
                    newsletterDate,
                    noEmail,
                    AppConfig.LocalSettings.UUID
                    );

                // HttpGet swallows network errors itself and returns false, so this branch covers
                // both a failed request and an unexpected body.
                if (!HttpGet(value)) {
                    AppServices.ErrorLogger.LogError(ErrorMessages.UnableToRegisterStandardEdition);
                }

                AppConfig.LocalSettings.UUIDRegistered = true;

            } catch (Exception exc) {
                AppServices.ErrorLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Sends product name, timestamp and UUID. The response is read but not inspected.
        /// UUIDRegistered becomes true both after a response and after any exception, so after one
        /// call the flag is set either way.
        /// </summary>
        public static void RegisterUuid() {
            try {
                DateTime now = DateTime.Now;
                string timeStamp = now.ToString(StringTable.ReadString(9482));
                string productName = StringTable.ReadString(44416);
                if (AppServices.ErrorReporter.IsAppTypeOne) {
                    productName = StringTable.ReadString(44433);
                }
                string value = String.Format(StringTable.ReadString(44450), productName, timeStamp, AppConfig.LocalSettings.UUID);

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(value);
                req.KeepAlive = false;

                // Get the response.
                using (HttpWebResponse webResp = (HttpWebResponse)req.GetResponse())
                using (Stream stream = webResp.GetResponseStream()) {
                    if (stream != null) {
                        using (StreamReader reader = new StreamReader(stream)) {
                            string result = reader.ReadToEnd();
                        }
                    }

                    AppConfig.LocalSettings.UUIDRegistered = true;
                }
            } catch (Exception exc) {
                AppConfig.LocalSettings.UUIDRegistered = true;
                AppServices.ErrorLogger.LogError(exc);
            }
        }

        /// <summary>
        /// Reads the keyboard modifiers when called. Holding Control sends the message through the
        /// local mail client and returns false, whatever the send outcome. Holding Shift removes
        /// every occurrence of a string-table entry from the message first. Otherwise the support
        /// panel collects contact details, and the message is formatted as HTML with environment
        /// details and sent through the service.
        /// </summary>
        public static bool SendSupportRequest(string tbMessage, string tbSubject = null, ProgressCallback callback = null) {

            // useApi is false only when the Control bit is set in the current AppKit modifier
            // flags.
            bool useApi = !((MonoMac.AppKit.NSEvent.CurrentModifierFlags & MonoMac.AppKit.NSEventModifierMask.ControlKeyMask) == MonoMac.AppKit.NSEventModifierMask.ControlKeyMask);
            bool removeLineBreaks = (MonoMac.AppKit.NSEvent.CurrentModifierFlags & MonoMac.AppKit.NSEventModifierMask.ShiftKeyMask) == MonoMac.AppKit.NSEventModifierMask.ShiftKeyMask;
            if (removeLineBreaks) {
                tbMessage = tbMessage.Replace(StringTable.ReadString(44577), string.Empty);
            }

            ErrorReportInfo ri = null;
            if (useApi) {
                ri = GetRegistrationInfo();
                
                // The panel receives the prefilled contact data and the subject. A null return
                // means the user cancelled.
                ri = AppServices.Dialogs.ShowSupportRequestPanel(ri, tbSubject, callback);
                if (ri == null) return false;

                AppConfig.ActionQueueSettings.ErrorCompany = ri.CompanyName;
                AppConfig.ActionQueueSettings.ErrorEmail = ri.Email;
                AppConfig.SaveSettings(false);
            }

            string content = tbMessage;
            // If the message is valid XML, XDocument.ToString re-serialises it in indented form.
            // Otherwise the parse exception is swallowed and the text is kept as entered.
            try {
                XDocument document = XDocument.Parse(tbMessage);
                content = document.ToString();
            } catch {
            }

            if (!useApi) {
                bool sent = AppServices.MailClient.Send(content);
                return false;
            }

            // The text is HTML-escaped by StringToHtml before being placed into the body format
            // together with a newline.
            content = String.Format(StringTable.ReadString(44664), System.Environment.NewLine, StringUtils.StringToHtml(content));

            string OSFlavour = ProcessProvider.OSFlavour;
            // Unlike SendErrorReport, an empty OS flavour adds nothing here instead of a fallback
            // value.
            if (!String.IsNullOrEmpty(OSFlavour)) OSFlavour = StringTable.ReadString(65) + OSFlavour;

            // One summary block: product name, trimmed serial info, a newline, a version label
            // with the version, and the optional flavour.
            string fullInfo = AppServices.ErrorReporter.ProductName + StringTable.ReadString(65) + SerialInfo.Trim() + System.Environment.NewLine + StringTable.ReadString(44705) + ProcessProvider.Version + OSFlavour;

            string dataSource = string.Empty;
            // The data-source type line is included only when UI state is available.
            if (AppServices.UiState.UiUpdates != null) {
                dataSource = StringTable.ReadString(44724) + AppServices.UiState.UiUpdates.DataSourceType.ToString() + System.Environment.NewLine;
            }

            // Collects the data-source type, OS flavour, current UI culture name and OS details,
            // one per line. The formatted message is appended below them when it is not empty.
            string applicationFileName = String.Concat(
                dataSource,
                String.IsNullOrEmpty(ProcessProvider.OSFlavour) ? string.Empty : StringTable.ReadString(44761) + ProcessProvider.OSFlavour + System.Environment.NewLine,
                StringTable.ReadString(44806),
                System.Windows.Forms.Application.CurrentCulture.Name,
                System.Environment.NewLine,
                StringTable.ReadString(44825),
                Daldevel.Utils.SystemUtils.OSInfo);
            if (!String.IsNullOrEmpty(content)) {
                applicationFileName = String.Format(StringTable.ReadString(44834), applicationFileName, System.Environment.NewLine, content);
            }

            string appClarif = AppServices.ErrorReporter.ProductName + StringTable.ReadString(44966);
            
            // ri is non-null here: the Control path returned earlier, and the panel path returned
            // on null.
            Service.SendSupportMessage(ri.CompanyName, ri.Email, appClarif, ri.Message, applicationFileName, fullInfo, null);
            return true;
        }

        /// <summary>
        /// Same flow as SendSupportRequest but with the contact panel, a caller-supplied subject
        /// and optional attachments. There is no Shift line-break removal or XML reformatting.
        /// Holding Control again routes through the mail client and returns false.
        /// </summary>
        public static bool SendSupportEmail(string subject, string suppMsg, List<RDMOEmailAttachment> attachments = null, ProgressCallback callback = null) {

            bool useApi = !((MonoMac.AppKit.NSEvent.CurrentModifierFlags & MonoMac.AppKit.NSEventModifierMask.ControlKeyMask) == MonoMac.AppKit.NSEventModifierMask.ControlKeyMask);

            ErrorReportInfo ri = null;
            if (useApi) {
                ri = GetRegistrationInfo();

                ri = AppServices.Dialogs.ShowContactPanel(ri, callback);
                if (ri == null) return false;

                AppConfig.ActionQueueSettings.ErrorCompany = ri.CompanyName;
                AppConfig.ActionQueueSettings.ErrorEmail = ri.Email;
                AppConfig.SaveSettings(false);
            }

            if (!useApi) {
                bool sent = AppServices.MailClient.Send(suppMsg);
                return false;
            }

            suppMsg = String.Format(StringTable.ReadString(44664), System.Environment.NewLine, StringUtils.StringToHtml(suppMsg));

            string OSFlavour = ProcessProvider.OSFlavour;
            if (!String.IsNullOrEmpty(OSFlavour)) OSFlavour = StringTable.ReadString(65) + OSFlavour;

            string fullInfo = AppServices.ErrorReporter.ProductName + StringTable.ReadString(65) + SerialInfo.Trim() + System.Environment.NewLine + StringTable.ReadString(44705) + ProcessProvider.Version + OSFlavour;

            string dataSource = string.Empty;
            if (AppServices.UiState.UiUpdates != null) {
                dataSource = StringTable.ReadString(44724) + AppServices.UiState.UiUpdates.DataSourceType.ToString() + System.Environment.NewLine;
            }

            string infosToSend = String.Concat(
                dataSource,
                String.IsNullOrEmpty(ProcessProvider.OSFlavour) ? string.Empty : StringTable.ReadString(44761) + ProcessProvider.OSFlavour + System.Environment.NewLine,
                StringTable.ReadString(44806),
                System.Windows.Forms.Application.CurrentCulture.Name,
                System.Environment.NewLine,
                StringTable.ReadString(44825),
                Daldevel.Utils.SystemUtils.OSInfo);
            if (!String.IsNullOrEmpty(suppMsg)) {
                infosToSend = String.Format(StringTable.ReadString(44834), infosToSend, System.Environment.NewLine, suppMsg);
            }

            // An empty subject is replaced by a default string-table entry and then prefixed with
            // the product name and a separator.
            if (String.IsNullOrEmpty(subject)) {
                subject = StringTable.ReadString(45003);
            }

            subject = AppServices.ErrorReporter.ProductName + StringTable.ReadString(7398) + subject;

            Service.SendSupportMessage(ri.CompanyName, ri.Email, subject, ri.Message, infosToSend, fullInfo, attachments);
            return true;
        }

        /// <summary>
        /// Converts the service result into RDMOSaveResult and reuses the dialog mapping below.
        /// </summary>
        public static void ShowSaveError(SaveResult e, string winDescription) {
            ShowSaveError(ResultConverter.ConvertSaveResult(e), winDescription);
        }

        /// <summary>
        /// Error shows an error dialog naming the item; the other listed failures show fixed
        /// warnings. Any value not listed, such as a success value, shows nothing.
        /// </summary>
        public static void ShowSaveError(RDMOSaveResult e, string winDescription) {
            switch (e) {
                case RDMOSaveResult.Error:
                    bool result = AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveEntry + StringTable.ReadString(45018) + winDescription, false);
                    break;
                case RDMOSaveResult.AccessDenied:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToSaveAccessDenied, false);
                    break;
                case RDMOSaveResult.InvalidData:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToSaveInvalidData, false);
                    break;
                case RDMOSaveResult.AlreadyExists:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToSaveAlreadyExists, false);
                    break;
                case RDMOSaveResult.MaximumReached:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToAddTheSessionYouHaveReachedTheMaximumAllowedForYourSubscription, false);
                    break;
                case RDMOSaveResult.NotFound:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToSaveNotFound, false);
                    break;
                case RDMOSaveResult.LicenseExpired:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToSaveLicenseExpired, false);
                    break;
            }
        }

        public static RDMOSaveBackupResult StarBackup(string name, int id, bool starred) {
            // A failed login is reported as UnableToSave; otherwise the server's result is passed
            // back unchanged.
            if (!EnsureLogin(false, RDMOLoginDialogSource.Backup)) return RDMOSaveBackupResult.UnableToSave;

            return Service.StarBackupHistory(name, id, starred);
        }

        public static void RefreshDataSources() {
            // The non-short-circuit '|' runs both steps even when removal already changed the
            // list. For example, removal true and sync false still gives true, so settings are
            // saved and panels refreshed.
            bool newDataSources = RemoveDeletedDataSources() | SynchronizeWithCloud();
            if (!newDataSources) return;

            AppConfig.SaveSettings(false);
            AppServices.Dialogs.ListView2Helper.RefreshAllPanels();
        }

        /// <summary>
        /// Maps the four known product types one to one; any other value becomes None.
        /// </summary>
        public static RDMOSubscriptionType ConvertSubscriptionType(SubscriptionProductType e) {
            switch (e) {
                case SubscriptionProductType.Basic:
                    return RDMOSubscriptionType.Basic;
                case SubscriptionProductType.Full:
                    return RDMOSubscriptionType.Full;
                case SubscriptionProductType.Platinum:
                    return RDMOSubscriptionType.Platinum;
                case SubscriptionProductType.Enterprise:
                    return RDMOSubscriptionType.Enterprise;
                default:
                    return RDMOSubscriptionType.None;
            }
        }
        
        /// <summary>
        /// Ensures a login and fetches the user licences. The result is false only when login
        /// fails, and true in every other case.
        /// </summary>
        private static bool SetCloudLicense() {
            if (!EnsureLogin(false, RDMOLoginDialogSource.None)) return false;
            
            RDMOUserLicense[] licenses = GetUserLicenses();
            
            return true;
        }
        
        /// <summary>
        /// The new entry points at the current server URL. It stores the server ID as text, which
        /// later matching compares case-insensitively. The display name is the server name behind a
        /// string-table prefix. The user is prompted for the password but not the user name.
        /// </summary>
        private static DataSource2 CreateRDMODataSource(RDMODataSourceInfo info, string username)
        {
            return new RDMOConnectionDataSource()
            {
                Server = ServerUrl,
                UserName = username,
                DataSourceID = info.ID.ToString(),
                DataSourceName = info.Name,
                Name = StringTable.ReadString(45027) + info.Name,
                PromptForPassword = true,
                PromptForUserName = false
            };
        }

        /// <summary>
        /// A null server list gives false. RemoveDeletedDataSources would then treat every local
        /// entry of this user as deleted.
        /// </summary>
        private static bool RDMODataSourceInList(RDMOConnectionDataSource source, IEnumerable<RDMODataSourceInfo> dataSourceInfoArray)
        {
            if (dataSourceInfoArray == null) return false;


            foreach (RDMODataSourceInfo i in dataSourceInfoArray)
            {
                // IDs are compared as strings ignoring case, matching the upper-case comparison in
                // IsCurrentDataSourceOnline.
                if (String.Equals(i.ID.ToString(), source.DataSourceID,
                                  StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Calls Login only when no session exists. After a new or existing session it always
        /// refreshes the list status display before returning true.
        /// </summary>
        private static bool EnsureLogin(bool promptAutoLogin, RDMOLoginDialogSource LoginSource) {
            
            if ((IsLogged == false))
            {
                if (!Login(false, promptAutoLogin, LoginSource)) return false;
            }

            AppServices.Dialogs.ListView2Helper.RefreshStatus();
            return true;
        }

        /// <summary>
        /// Null or empty input becomes an empty string, so absent fields leave empty URL parameters
        /// instead of throwing. Other text goes through Uri.EscapeUriString.
        /// </summary>
        private static string HttpEncode(string str) {
            if (String.IsNullOrEmpty(str)) {
                return string.Empty;
            } else {
                return Uri.EscapeUriString(str);
            }
        }

        /// <summary>
        /// Returns true only when the body equals the expected success entry. Any other body, a
        /// missing stream or an exception during the request gives false, and the exception is
        /// logged. WebRequest.Create runs outside the try, so a malformed URL throws to the caller.
        /// </summary>
        private static bool HttpGet(string url) {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.KeepAlive = false;
            try {
                // Get the response.
                using (HttpWebResponse webResp = (HttpWebResponse)req.GetResponse())
                using (Stream stream = webResp.GetResponseStream()) {
                    if (stream != null) {
                        using (StreamReader reader = new StreamReader(stream)) {
                            string result = reader.ReadToEnd();

                            if (result == StringTable.ReadString(43885)) return true;
                        }
                    }

                    return false;
                }
            } catch (Exception exc) {
                AppServices.ErrorLogger.LogError(exc);
                return false;
            }
        }

        /// <summary>
        /// Matches on current user name, current server URL and ID, comparing IDs after ToUpper.
        /// Entries of other types are skipped. This reads the DataSources setting, while removal
        /// and import work on DataSourceList.
        /// </summary>
        private static bool IsCurrentDataSourceOnline(RDMODataSourceInfo info)
        {
            foreach (DataSource2 i in AppConfig.ActionQueueSettings.DataSources)
            {
                RDMOConnectionDataSource dataSource = i as RDMOConnectionDataSource;
                if (dataSource == null) continue;

                if (dataSource.UserName == UserName && dataSource.Server == ServerUrl && dataSource.DataSourceID.ToUpper() == info.ID.ToString().ToUpper())
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Only cloud entries owned by the current user are checked against the server list;
        /// entries of other types or other users are kept. Matches are collected first and removed
        /// afterwards, since removing from a List while enumerating it with foreach throws. Each
        /// removal is logged, and true means the list changed.
        /// </summary>
        private static bool RemoveDeletedDataSources() {
            if ((IsLogged == false)) return false;

            RDMODataSourceInfo[] availableOnlineDataSources = Service.GetDataSources(UserName, Password);


            List<RDMOConnectionDataSource> sourcesToRemove = new List<RDMOConnectionDataSource>();

            foreach (DataSource2 i in AppConfig.ActionQueueSettings.DataSourceList)
            {
                RDMOConnectionDataSource source = i as RDMOConnectionDataSource;

                if (source == null) continue;
                if (source.UserName != UserName) continue;

                if (!RDMODataSourceInList(source, availableOnlineDataSources))
                {
                    sourcesToRemove.Add(source);
                }
            }

            if (sourcesToRemove.Count > 0)
            {

                foreach (RDMOConnectionDataSource rdmOConnectionDataSource in sourcesToRemove)
                {
                    AppConfig.ActionQueueSettings.DataSourceList.Remove(rdmOConnectionDataSource);
                    AppServices.ErrorLogger.LogMessage(StringTable.ReadString(45170) + rdmOConnectionDataSource.Name);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Email falls back from the last error-report email, to the registration email, to the
        /// standard registration email. Name falls back from the last error-report name to the
        /// registration name. The company has no fallback.
        /// </summary>
        private static ErrorReportInfo GetRegistrationInfo()
        {
            ErrorReportInfo ri = new ErrorReportInfo();
            ri.CompanyName = AppConfig.ActionQueueSettings.ErrorCompany;
            ri.Email = AppConfig.ActionQueueSettings.ErrorEmail;

            if (String.IsNullOrEmpty(AppConfig.ActionQueueSettings.ErrorEmail))
            {
                if (String.IsNullOrEmpty(AppConfig.ActionQueueSettings.RegistrationEmail))
                {
                    ri.Email = AppConfig.ActionQueueSettings.StandardRegistrationEmail;
                }
                else
                {
                    ri.Email = AppConfig.ActionQueueSettings.RegistrationEmail;
                }
            }

            ri.Name = AppConfig.ActionQueueSettings.ErrorName;
            if (String.IsNullOrEmpty(AppConfig.ActionQueueSettings.ErrorName)) {
                ri.Name = AppConfig.ActionQueueSettings.RegistrationName;
            }
            return ri;
        }

        /// <summary>
        /// For each server data source, skips ones already configured for this user and server, and
        /// ones marked disabled. Under subscription access it also skips any whose subscription
        /// type is not Full or Basic. Each remaining one becomes a new local entry and is logged.
        /// </summary>
        private static List<DataSource2> GetMissingRDMODataSources()
        {
            RDMODataSourceInfo[] dataSources = Service.GetDataSources(UserName, Password);

            List<DataSource2> missingSources = new List<DataSource2>();

            foreach (RDMODataSourceInfo info in dataSources)
            {
                if (IsCurrentDataSourceOnline(info)) continue;

                if (!info.IsEnabled) continue;

                {
                    if (AppServices.Licensing.SubscriptionAccess)
                    {
                        // Array.Exists returns true only if one of the two paid types equals this
                        // data source's subscription type.
                        var isValid = Array.Exists (_paidSubscriptionType, e => e == info.SubscriptionType);
                        if (!isValid) continue;
                    }
                }

                DataSource2 ds = CreateRDMODataSource(info, UserName);
                missingSources.Add(ds);

                AppServices.ErrorLogger.LogMessage(StringTable.ReadString(45119) + info.Name);
            }

            return missingSources;
        }

        private static string GetBackupPassword()
        {
            // The same string-table entry serves both encryption and decryption, so backups can be
            // restored only with a matching value.
            return StringTable.ReadString(45042);
        }

        /// <summary>
        /// Compresses first and then encrypts. UnpackBackupData reverses this by decrypting and
        /// then decompressing. The GZip stream is disposed when this method returns, so only the
        /// encrypted stream is handed back.
        /// </summary>
        private static Stream CompressBackupData(Stream source)
        {
            using (Stream compressed = StreamUtils.GetCompressedGZipStream(source))
            {
                return AppServices.Encryption.EncryptStream(compressed, GetBackupPassword());
            }
        }

        private static byte[] UnpackBackupData(byte[] data)
        {
            // Null or empty input is returned unchanged without decryption, so RestoreBackup
            // passes it straight to the deserializer.
            if (ArrayUtils.IsNullOrEmpty(data)) return data;

            data = AppServices.Encryption.DecryptData(data, GetBackupPassword());
            // A null from decryption is reported to the user, and an empty array is returned
            // instead of attempting decompression.
            if (data == null)
            {
                bool result = AppServices.Dialogs.ShowError(ErrorMessages.UnableToDecryptTheData, false);
                return new byte[0];
            }

            using (MemoryStream stream = new MemoryStream(data))
            {
                // Starts the GZip reader at the beginning of the decrypted bytes.
                stream.Position = 0;
                using (Stream uncompressed = StreamUtils.GetUncompressedGZipStream(stream))
                {
                    return StreamUtils.ToArray(uncompressed);
                }
            }
        }

        public static RDMOSaveResult SaveCustomInstaller(RDMOCustomInstaller ci, byte[] data) {
            // A failed login is reported as Error; otherwise the upload result is converted by
            // ResultConverter.
            if (!EnsureLogin(false, RDMOLoginDialogSource.CustomInstaller)) return RDMOSaveResult.Error;
            SaveResult result = Service.AddCustomInstaller(ci, data);
            return ResultConverter.ConvertSaveResult(result);
        }

        public static RDMOSaveResult SaveUserLicense(RDMOUserLicense hash) {
            // A failed login is reported as Error; otherwise the service result is converted by
            // ResultConverter.
            if (!EnsureLogin(false, RDMOLoginDialogSource.None)) return RDMOSaveResult.Error;
            SaveResult result = Service.SaveUserLicense(hash);
            return ResultConverter.ConvertSaveResult(result);
        }

        /// <summary>
        /// Adds the missing server data sources to the list without saving. RefreshDataSources
        /// saves and refreshes the panels when this or the removal step reports a change.
        /// </summary>
        private static bool SynchronizeWithCloud()
        {
            if (!IsLogged) return false;

            List<DataSource2> dataSources = GetMissingRDMODataSources();
            if (dataSources.Count > 0)
            {
                AppConfig.ActionQueueSettings.DataSourceList.AddRange(dataSources.ToArray());
                return true;
            }

            return false;
        }
    }
}

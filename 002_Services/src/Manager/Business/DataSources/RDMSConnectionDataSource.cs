/*
 * Implements a data source that keeps its connection entries on a remote server. Most server calls
 * go through Client, which is one of two client objects chosen by ServiceType. Login runs in
 * stages: GetUserFromPasswordBox gets credentials from a stored credential, the saved settings or
 * a login dialog, and performs the first server login. SetTwoFactor and ValidateTwoFactor then
 * handle server-driven two-factor setup and code prompts. HandleLoginInfoUpdate turns the final
 * LoginInfo.Result into a logged-in state, a cancel flag or a thrown RetryableServiceException,
 * and the logged-in flag is the keep-alive timer's Enabled state. LoadDataSourceSettings must run
 * before GetConnections, because it fills the connection list that GetConnections turns into
 * Connection objects through cache records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;
using Timer = System.Timers.Timer;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Serialized with XmlSerializer as part of the saved settings. Members marked XmlIgnore are
    /// runtime state only, so only SafePassword (the encrypted form) is written, never the plain
    /// Password.
    /// </summary>
    [Serializable]
    [XmlSerializerAssemblyAttribute("Core.XmlSerializers")]
    public class RDMSConnectionDataSource : DataSource2, IRemoteDataSource
    {
        /// <summary>
        /// Legacy client; Client returns it only when ServiceType is Legacy. It is built with a
        /// reference to this data source, which Dispose clears.
        /// </summary>
        private readonly WebServiceDataSource clientWebService;
        /// <summary>
        /// Server description fetched lazily by ServerInfo and dropped by ClearServerInfoCache.
        /// </summary>
        private WebServerInfo cachedServerInfo;
        /// <summary>
        /// Password of the last successful login, set by HandleLoginInfoUpdate. Login (after a
        /// first success), LoadUserInfo, IsCachedPassword and LoginToDuoCallBack read it;
        /// ClearCredentials sets it to null.
        /// </summary>
        private System.Security.SecureString cachePassword;
        /// <summary>
        /// Last full connection array received from the server. LoadDataSourceSettings reuses it
        /// when the server reports that the client's copy is still current.
        /// </summary>
        private RDMOConnectionInfo[] connectionDataCache;
        /// <summary>
        /// Array that GetConnections converts. It is reset to null at the start of each
        /// LoadDataSourceSettings, so GetConnections returns an empty array when the server sent no
        /// connection data.
        /// </summary>
        private RDMOConnectionInfo[] dataSourceSettingsConnectionData;
        /// <summary>
        /// Set once a parameterized login fails with a particular SOAP error. After that, logins
        /// with no RepositoryID go straight to LoginWithDefaults for the life of this object.
        /// </summary>
        private bool isUsingOldLogin;
        /// <summary>
        /// Server version of the last successful login. TryAutoLogin copies it back into LoginInfo
        /// when a later login result comes back without a version.
        /// </summary>
        private string lastServerVersion;
        /// <summary>
        /// Set after a successful login. It makes Login reuse LoggedUserName and cachePassword, and
        /// lets GetUserFromPasswordBox skip the dialog even when prompting is configured.
        /// ClearCredentials resets it.
        /// </summary>
        private bool overridePromptFor;
        /// <summary>
        /// Backing field for TwoFactorServerType. Logoff sets it to null so the next read queries
        /// the server again. VerifySms reads the field directly.
        /// </summary>
        private WebServerInfo twoFactorServerType;
        /// <summary>
        /// Client used for every ServiceType other than Legacy.
        /// </summary>
        private readonly DataSaver clientWebApi = new DataSaver();
        /// <summary>
        /// Keep-alive timer whose Enabled flag is also the IsLogged state.
        /// </summary>
        private readonly Timer timerKeepAlive = new Timer();
        /// <summary>
        /// Cache version captured by IsCacheOutdated. IsIntelligentCacheOutdated takes it once and
        /// nulls it, so its next call asks the server. Because it starts as an 8-byte array, a
        /// first IsIntelligentCacheOutdated call with no earlier IsCacheOutdated uses that initial
        /// array instead of querying the server.
        /// </summary>
        private byte[] lastCurrentMaxVersion = new byte[8];

        /// <summary>
        /// Only wires things up; no network call happens here. A System.Timers.Timer starts
        /// disabled, so the keep-alive stays off until IsLogged is set true by a login.
        /// </summary>
        public RDMSConnectionDataSource()
        {
            // 600000 ms is 10 minutes between keep-alive checks; each tick either pings the server
            // or logs out (see TimerKeepAlive_Elapsed).
            timerKeepAlive.Interval = 600000; // 10 min
            timerKeepAlive.Elapsed += TimerKeepAlive_Elapsed;

            // Both clients receive this instance so they can read its server address, credentials
            // and settings.
            clientWebService = new WebServiceDataSource(this);

            clientWebApi.DataSource = this;

            // TwoFactorServerInfo starts non-null because ValidateTwoFactor writes its Key without
            // checking for null.
            TwoFactorServerInfo = new TwoFactorInfo();
        }

        public static string DefaultServerName
        {
            get { return "https://api.daldevel.com/RDMS/"; }
        }

        /// <summary>
        /// LockIfAllowed uses this to decide whether to set IsLocked after the base behaviour.
        /// </summary>
        public override bool AllowLock
        {
            get { return !this.DisableLock; }
        }

        /// <summary>
        /// The current webService RDMS client used by this data source
        /// </summary>
        public BusinessBase Client
        {
            get
            {
                // Chosen on every access, so changing ServiceType changes which client (and which
                // IsUserCanceled flag) later calls use. Every value other than Legacy selects the
                // web API client.
                switch (this.ServiceType)
                {
                    case RDMSServiceType.Legacy:
                        return this.clientWebService;
                    default:
                        return this.clientWebApi;
                }
            }
        }

        public override ImageResource DashboardImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DashboardRDMSLarge); }
        }

        /// <summary>
        /// Fixed at 1; the setter discards any assigned value, and XmlIgnore keeps it out of the
        /// saved settings.
        /// </summary>
        [XmlIgnore]
        public override int DatabaseVersion
        {
            get { return 1; }
            set { }
        }

        public override DataSourceCategory DataSourceCategory
        {
            get { return DataSourceCategory.Advanced; }
        }

        public override DataSourceCategoryDetail DataSourceCategoryDetail
        {
            get { return DataSourceCategoryDetail.Server; }
        }

        public RDMODataSourceInfo DataSourceInfo { get; set; }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.RemoteDesktopManagerServer; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.Main; }
        }

        public override string Description
        {
            get
            {
                // The user part is the prompt label when prompting, otherwise the user name,
                // otherwise empty. For example, PromptForUserName false and UserName "admin" gives
                // "admin".
                var userNameFlag = string.Empty;
                if (this.PromptForUserName)
                {
                    userNameFlag = Labels.chkPromptForUserName;
                }
                else if (!string.IsNullOrEmpty(this.UserName))
                {
                    userNameFlag = this.UserName;
                }

                // The password part only says whether a password is stored or prompted for; the
                // password text is never put into the description.
                var passwordFlag = string.Empty;
                if (this.PromptForPassword)
                {
                    passwordFlag = Labels.chkPromptForPassword;
                }
                else if (!string.IsNullOrEmpty(this.Password))
                {
                    passwordFlag = ErrorMessages.PasswordFilledIn;
                }
                return string.Format(ErrorMessages.TeamConnectionDataSourceDescriptionFormat, base.Description, userNameFlag, passwordFlag);
            }
        }

        public override ImageResource ImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceRDMSLarge); }
        }

        public override ImageResource ImageSmall
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceRDMSSmall); }
        }

        public override bool IsAdvancedDataSource
        {
            get { return true; }
        }

        public override bool IsExpired
        {
            get
            {
                // Without server info or an expiration date the source is never reported as
                // expired. Otherwise it is expired only when the date is earlier than the local
                // current time.
                if (this.DataSourceInfo == null)
                    return false;

                if (!this.DataSourceInfo.LicenseExpiration.HasValue)
                    return false;


                return this.DataSourceInfo.LicenseExpiration.HasValue && this.DataSourceInfo.LicenseExpiration < DateTime.Now;
            }
        }

        /// <summary>
        /// Reads and writes the keep-alive timer's Enabled flag. Setting it true starts the
        /// 10-minute pings, and setting it false stops them, which is how Logoff and login errors
        /// end the keep-alive.
        /// </summary>
        [XmlIgnore]
        public override bool IsLogged
        {
            get
            {
                return this.timerKeepAlive.Enabled;
            }
            set
            {
                this.timerKeepAlive.Enabled = value;
            }
        }

        public bool IsProxyEnabled
        {
            get
            {
                // Reading ServerInfo can trigger a server request when nothing is cached yet; a
                // null ServerInfo counts as no proxy.
                if (this.ServerInfo == null)
                    return false;

                return this.ServerInfo.ProxyEnabled;
            }
        }

        /// <summary>
        /// Indicates if the current webServerType supports server Backup or not
        /// </summary>
        public override bool IsServerBackupSupported
        {
            // Not supported by legacy
            get
            {
                // Every non-legacy client supports server backup.
                return this.ServiceType != RDMSServiceType.Legacy;
            }
        }

        public bool IsTwilioConfigured
        {
            get
            {
                // Same lazy ServerInfo lookup as IsProxyEnabled; a null ServerInfo means Twilio is
                // treated as not activated.
                if (this.ServerInfo == null)
                    return false;

                return this.ServerInfo.Is2FATwilioActivated;
            }
        }

        public bool IsTwoFactorServerOptional
        {
            get
            {
                // Reading TwoFactorServerType may query the server. If that query throws, the
                // getter caches an empty WebServerInfo, and its usage type decides the answer.
                if (this.TwoFactorServerType == null)
                    return false;

                return this.TwoFactorServerType.TwoFactorUsageType == Daldevel.RemoteDesktopManager.TwoFactorUsageType.Optional;
            }
        }

        public bool IsTwoFactorServerRequired
        {
            get
            {
                if (this.TwoFactorServerType == null)
                    return false;

                return this.TwoFactorServerType.TwoFactorUsageType == Daldevel.RemoteDesktopManager.TwoFactorUsageType.Required;
            }
        }

        public override bool IsUpgradeRequired
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        public bool LoggedOn
        {
            get
            {
                // Alias of IsLogged, so it also reflects the timer state.
                return this.IsLogged;
            }
        }

        [XmlIgnore]
        public string LoggedUserName
        {
            // Set by HandleLoginInfoUpdate on a successful result and cleared by ClearCredentials.
            // Login and LoginToDuoCallBack fall back to it when reusing a session.
            get;
            private set;
        }

        [XmlIgnore]
        public RDMSLoginInfo LoginInfo
        {
            // Result of the most recent login attempt. GetUserFromPasswordBox, ValidateTwoFactor,
            // LoginWithDuo, LoginOffline and the Verify methods each replace it, and
            // HandleLoginInfoUpdate creates one if it is still null.
            get;
            private set;
        }
        
        [XmlIgnore]
        public string Password
        {
            get 
            {
                // An empty SafePassword maps to an empty string without calling decryption.
                if (string.IsNullOrEmpty(this.SafePassword))
                    return string.Empty;

                // Decrypts with the same key from GetPasswordKey that the setter uses, so only
                // SafePassword needs to be persisted.
                return SecurityContext.DecryptString(this.SafePassword, GetPasswordKey()); 
            }
            set 
            {
                // Null or empty clears the stored ciphertext instead of encrypting an empty value.
                // HandleLoginInfoUpdate relies on this when it assigns null to drop a saved
                // password.
                if (string.IsNullOrEmpty(value))
                {
                    this.SafePassword = string.Empty;
                    return;
                }

                this.SafePassword = SecurityContext.EncryptString(value, GetPasswordKey());
            }
        }

        /// <summary>
        /// Decides whether ShowLicenseExpirationWarning shows anything: never, only for
        /// administrators, or otherwise.
        /// </summary>
        public PopupLicenseExpirationType PopupLicenseExpiration { get; set; }

        /// <summary>
        /// Prompt for password. Same as the AlwaysAskForPassword setting.
        /// </summary>
        public bool PromptForPassword
        {
            get
            {
                return base.AlwaysAskForPassword;
            }
            set
            {
                base.AlwaysAskForPassword = value;
            }
        }

        /// <summary>
        /// Prompt for UserName
        /// </summary>
        public bool PromptForUserName { get; set; }

        /// <summary>
        /// The RDM Server Attachment
        /// </summary>
        public RdmsAttachmentSource RDMSAttachment
        {
            get
            {
                // A direct cast, so it throws InvalidCastException if Attachment holds any other
                // type. CreateAttachment below returns RdmsAttachmentSource.
                return (RdmsAttachmentSource)this.Attachment;
            }
        }

        /// <summary>
        /// Public access to RDM Server Logs
        /// </summary>
        public ConnectionLogDataSource RDMSLog
        {
            // Cast to the type that CreateLog returns.
            get { return (ConnectionLogDataSource)this.Log; }
        }

        /// <summary>
        /// Public access to RDM Server security
        /// </summary>
        public RdmsConnectionSecurity RDMSSecurity
        {
            // Cast to the type that CreateSecurity returns.
            get { return (RdmsConnectionSecurity)this.Security; }
        }

        /// <summary>
        /// The encrypted password
        /// </summary>
        public string SafePassword { get; set; }

        /// <summary>
        /// The server address
        /// </summary>
        public string Server { get; set; }

        public WebServerInfo ServerInfo
        {
            get
            {
                // The lookup order is: cached value, then the server info carried by LoginInfo
                // (returned but not cached), then a direct request to the server address, which is
                // cached. A null response is not remembered, so the next read requests again.
                if (cachedServerInfo == null)
                {
                    if (this.LoginInfo?.ServerInfo != null)
                        return this.LoginInfo.ServerInfo;

                    var serverApi = new WebServerInfoClient(this.Server);
                    cachedServerInfo = serverApi.GetServerInfo();
                }
                return cachedServerInfo;
            }
        }

        public string ServerVersion
        {
            get
            {
                // Null until a login has produced LoginInfo. IsServerVersionNewerThan treats that
                // as "not newer".
                if (this.LoginInfo == null)
                    return null;

                return this.LoginInfo.ServerVersion;
            }
        }

        /// <summary>
        /// Selects the client returned by Client and is copied by CopyDataSource. It also decides
        /// IsServerBackupSupported.
        /// </summary>
        public RDMSServiceType ServiceType { get; set; }

        public override bool SupportDataSourceInfoHtml
        {
            get { return true; }
        }

        public override bool SupportIntelligentCaching
        {
            get { return true; }
        }

        public override bool SupportLogOff
        {
            get { return true; }
        }

        public override bool SupportOfflineMode
        {
            get { return true; }
        }

        public override bool SupportPingOnline
        {
            // Ping support follows the configured method; None disables it, and PingServer then
            // reports success without contacting the host.
            get { return this.PingOnlineMethod != PingOnlineMethod.None; }
        }

        [XmlIgnore]
        public override bool SupportRemoteCommandsThroughDataSource
        {
            get
            {
                // When the server proxy is enabled, ExecuteRemoteCommand and
                // ExecuteRemoteCommandBatch send commands through the client instead of the base
                // implementation.
                return this.IsProxyEnabled;
            }
        }

        /// <summary>
        /// Set true by TestConnection before it asks the client whether it is ready.
        /// </summary>
        public bool TestLoginMode { get; set; }

        /// <summary>
        /// The two factor informations required to login.
        /// </summary>
        public TwoFactorInfo TwoFactorServerInfo { get; set; }

        public TwoFactorUsageType TwoFactorUsageType
        {
            get
            {
                // Any exception while reading the server's two-factor settings degrades to None,
                // so HasTwoFactorConfigured then reports no two-factor.
                try
                {
                    if (this.TwoFactorServerType == null)
                        return TwoFactorUsageType.None;

                    return this.TwoFactorServerType.TwoFactorUsageType;
                }
                catch
                {
                    return TwoFactorUsageType.None;
                }
            }
        }

        public override string TypeName
        {
            get { return "RDMS"; }
        }

        [XmlIgnore]
        public override bool UserCancelled
        {
            // Forwards to whichever client is current. The login methods set this flag to stop
            // later login stages, which check it first.
            get { return Client.IsUserCanceled; }
            set { Client.IsUserCanceled = value; }
        }

        public string UserName { get; set; }

        /// <summary>
        /// True unless configuration disables multi-threaded loading. It changes the profiler
        /// names, enables LogEmptyConnection, and lets CanAddConnection accept connections already
        /// built by the batch cache fill.
        /// </summary>
        private static bool RunMultiThreaded { get { return !AppConfig.ActionQueueSettings.DisableMultiThreadLoading; } }


        private WebServerInfo TwoFactorServerType
        {
            // Fetched once from the client and kept until Logoff sets it to null.
            get
            {
                try
                {
                    if (twoFactorServerType == null)
                        twoFactorServerType = Client.GetTwoFactorServerInfo();

                    return twoFactorServerType;
                }
                catch
                {
                    // On failure an empty WebServerInfo is stored and returned, so later reads do
                    // not retry the request until the next Logoff.
                    return twoFactorServerType = new WebServerInfo();
                }
            }
            set
            {
                twoFactorServerType = value;
            }
        }

        public override void CopyDataSource(DataSource2 targetDataSource)
        {
            // Base fields are copied first. Only another instance of this type gets the server
            // fields below, and other targets receive just the base copy.
            base.CopyDataSource(targetDataSource);

            RDMSConnectionDataSource ds = targetDataSource as RDMSConnectionDataSource;
            if (ds == null)
                return;

            // Goes through the Password getter and setter, so the target stores its own ciphertext
            // made with the same key.
            ds.Password = this.Password;
            ds.AlwaysAskForPassword = this.AlwaysAskForPassword;
            ds.PromptForUserName = this.PromptForUserName;
            ds.PromptForOfflineMode = this.PromptForOfflineMode;
            ds.SessionCachingType = this.SessionCachingType;
            ds.UserName = this.UserName;
            ds.Server = this.Server;
            ds.ServiceType = this.ServiceType;
            ds.PopupLicenseExpiration = this.PopupLicenseExpiration;
        }

        /// <summary>
        /// Delegated to the current client chosen by ServiceType.
        /// </summary>
        public override bool DeleteConnection(Connection connection)
        {
            return Client.DeleteConnection(connection);
        }

        public override bool DeleteConnectionById(int id)
        {
            return Client.DeleteConnectionById(id);
        }

        /// <summary>
        /// Drops the stored ciphertext and forces the next login to ask for the password.
        /// </summary>
        public override void ClearSavedPassword()
        {
            base.ClearSavedPassword();
            SafePassword = string.Empty;
            AlwaysAskForPassword = true;
        }

        /// <summary>
        /// Breaks the back references from both clients to this data source.
        /// </summary>
        public override void Dispose()
        {
            clientWebService.DataSource = null;
            clientWebApi.DataSource = null;
        }

        public override void ExecuteRemoteCommandBatch(RemoteCommandBatch input)
        {
            // Uses the server proxy path only when SupportRemoteCommandsThroughDataSource is true;
            // otherwise the base class handles the batch.
            if (!SupportRemoteCommandsThroughDataSource)
            {
                base.ExecuteRemoteCommandBatch(input);
            }
            else
            {
                RemoteCommandExecuter.ExecuteRemoteCommandBatch(input, Client.RunRemoteCommandBatch);
            }
        }

        public override TResult ExecuteRemoteCommand<TResult, TInput>(string commandId, ConnectionInfoEntity connection, TInput commandInput)
        {
            // Same routing rule as ExecuteRemoteCommandBatch, passing the client's
            // RunRemoteCommand as the transport.
            if (!SupportRemoteCommandsThroughDataSource)
            {
                return base.ExecuteRemoteCommand<TResult, TInput>(commandId, connection, commandInput);
            }
            else
            {
                return RemoteCommandExecuter.ExecuteRemoteCommand<TResult, TInput>(commandId, connection, commandInput, Client.RunRemoteCommand);
            }
        }

        public override Connection[] GetConnections()
        {
            // Works only on data already loaded by LoadDataSourceSettings; no server request is
            // made here.
            using (BeginGetConnectionsProfile())
            {
                List<ConnectionEntry> cachedConnections;
                if (dataSourceSettingsConnectionData != null)
                {
                    using (BeginDeserializeProfile())
                    {
                        // Each server record is wrapped in a ConnectionEntry so the deserialized
                        // Connection can be attached to it later. The wrapping is timed under the
                        // Deserialize profiler.
                        cachedConnections = dataSourceSettingsConnectionData.Select(c => new ConnectionEntry { ConnectionInfo = c }).ToList();
                    }
                }
                else
                {
                    // Null means LoadDataSourceSettings did not receive connections, so an empty
                    // array is returned.
                    return new Connection[] { };
                }

                var res = new List<Connection>();

                // Fills res in place: placeholders for removed entries and deserialized
                // connections for the rest.
                GetConnectionFromDataSourceSettings(cachedConnections, res);

                // Logs how many results are unchanged (action None) and how many are to be
                // removed.
                LogCount(res);

                // Clearing the wrappers releases the server records; the Connection objects
                // already copied into res are unaffected.
                cachedConnections.ForEach(c => c.Clear());

                return res.ToArray();
            }
        }

        public override DataSourceSettingHistoryEntity[] GetSettingHistory()
        {
            // Delegated to the current client.
            return Client.GetDataSourceHistory();
        }

        public override string GetConnectionData(int connectionID)
        {
            // Delegated to the current client.
            return Client.GetHistoryEntry(connectionID);
        }

        /// <summary>
        /// Get the remote datasource settings
        /// </summary>
        /// <returns>The DataSourceSettings object</returns>
        public override DataSourceSettings LoadDataSourceSettings()
        {
            // Reset first, so a response without connections leaves GetConnections returning an
            // empty array. A cancelled call leaves it null as well, because the user-cancel check
            // then throws CancelledException.
            dataSourceSettingsConnectionData = null;
            // Sends the stored cache ID and version so the server can report that the client's
            // connections are still current instead of resending them.
            var rdmSettings = Client.LoadDataSourceSettings(IntelligentCacheID, CachedVersion);

            // CanceledByUser
            if (Client.IsUserCanceled)
                throw new CancelledException();

            // Cache state and the connection array are updated only when the response includes
            // connections; the settings themselves are always converted below.
            if (rdmSettings.IncludeConnections)
            {
                // Which server ID is stored depends on the caching mode, matching the comparison
                // that IsCacheOutdated makes later.
                this.IntelligentCacheID = this.SessionCachingType == SessionCachingType.Intelligent ? rdmSettings.IntelligentCacheID : rdmSettings.ConnectionCacheID;
                this.CachedVersion = rdmSettings.Version;

                // A missing repository ID or the literal "none" shows an error and aborts with
                // CancelledException. The cache ID and version have already been updated at that
                // point.
                if (String.IsNullOrEmpty(rdmSettings.RepositoryID) || rdmSettings.RepositoryID == "none")
                {
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.RepositoryDoesNotExist, false);
                    throw new CancelledException();
                }

                // When the server says nothing changed, the array kept from the previous full load
                // is reused. Otherwise the new array is kept in both fields for the next call.
                if (rdmSettings.IsConnectionCached)
                    dataSourceSettingsConnectionData = connectionDataCache;
                else
                    dataSourceSettingsConnectionData = connectionDataCache = rdmSettings.Connections;
            }

            // CreateSetting prefers the serialized settings string and otherwise copies the fields
            // one by one.
            return CreateSetting(rdmSettings);
        }

        public override string BuildVersionSummary()
        {
            // For example, server version 12.1 with ServiceType Legacy gives "Version [12.1],
            // ServiceType [Legacy]". Before login the version part is empty.
            return "Version [" + ServerVersion + "], ServiceType [" + ServiceType + "]";
        }

        public override Connection[] GetSecureGroupConnections()
        {
            // Filters the connections already active in memory; no server call.
            return ConnectionHelper.ActiveConnections.Where(c => c.IsSecureGroup).ToArray();
        }

        public override bool IsCacheOutdated()
        {
            // No stored cache ID (never loaded, or cleared) always counts as outdated, without
            // asking the server.
            if (string.IsNullOrEmpty(this.IntelligentCacheID))
            {
                return true;
            }
            else
            {
                Guid infoID = this.DataSourceInfo != null ? this.DataSourceInfo.ID : Guid.Empty ;
                // With no DataSourceInfo, Guid.Empty is sent as the ID.
                var currentServerCache = Client.GetCacheValues(infoID);
                // The server version is kept for the next IsIntelligentCacheOutdated call, which
                // can then skip its own request.
                lastCurrentMaxVersion = currentServerCache.Version;

                if (this.SessionCachingType == SessionCachingType.Intelligent)
                {
                    // Compared ignoring case; a stored "AB12" and a server value "ab12" are equal,
                    // so the cache is not outdated.
                    return !StringUtils.AreCaseInsensitiveEquals(this.IntelligentCacheID, currentServerCache.IntelligentCacheID);
                }
                else
                {
                    return !StringUtils.AreCaseInsensitiveEquals(this.IntelligentCacheID, currentServerCache.ConnectionCacheID);
                }
            }
        }

        public override bool IsIntelligentCacheOutdated()
        {
            // Only intelligent caching uses the version check; other modes fall through to the
            // base implementation.
            if (this.SessionCachingType == SessionCachingType.Intelligent && this.SupportIntelligentCaching)
            {
                byte[] cacheInitialVersion = this.lastCurrentMaxVersion;
                // The stored version is used at most once; nulling it makes the next call fetch a
                // fresh maximum session version.
                this.lastCurrentMaxVersion = null;

                if (cacheInitialVersion == null)
                {
                    Guid infoID = this.DataSourceInfo != null ? this.DataSourceInfo.ID : Guid.Empty;
                    cacheInitialVersion = Client.GetMaxSessionVersion(infoID);
                }

                // The cache is outdated when IsCachedVersion does not recognise the server's
                // version.
                return !IsCachedVersion(cacheInitialVersion);
            }

            return base.IsIntelligentCacheOutdated();
        }
        
        public bool IsServerVersionNewerThan(string version)
        {
            // No known server version (not logged in) counts as not newer.
            if (string.IsNullOrEmpty(ServerVersion))
                return false;

            // System.Version compares component by component, and a missing component sorts lower.
            // "12.0.3" is newer than "12.0", but "12.0" is not newer than "12.0". A malformed
            // string makes the constructor throw, which LoadUserInfo catches.
            Version serverVersion = new Version(ServerVersion);
            return serverVersion > new Version(version);
        }

        public override void LockIfAllowed()
        {
            // The base behaviour runs first; IsLocked is then set only when DisableLock is off.
            base.LockIfAllowed();

            if (AllowLock)
            {
                IsLocked = true;
            }
        }

        /// <summary>
        /// Stage order matters: credentials and first login, then server-driven two-factor setup,
        /// then the two-factor code prompt, then the final state update. Each stage returns early
        /// once the client's cancel flag is set.
        /// </summary>
        public ServerLoginResult Login(bool saveConnectionInfo)
        {
            // The web client must exist before any stage below makes a request.
            Client.EnsureWebClient();

            // Already logged in (keep-alive timer running) returns Ok without contacting the
            // server.
            if (IsLogged)
                return ServerLoginResult.Ok;

            // Variables in the saved user name and password are expanded before use.
            string username = VariableExpander.ExpandPath(UserName);
            string pwd = VariableExpander.ExpandPath(Password);

            // After a first successful login in this session, the remembered user and password
            // replace the saved ones. This lets a repeat login skip prompts.
            if (overridePromptFor)
            {
                username = LoggedUserName;
                pwd = StringUtils.SecureStringToString(this.cachePassword);
            }

            // Sets LoginInfo, or sets the cancel flag, or throws CacheException when the user
            // picks offline mode in the dialog.
            GetUserFromPasswordBox(saveConnectionInfo, ref username, ref pwd, true);
            // Runs only when the server enables two-factor and the first result was not Ok.
            SetTwoFactor(username, pwd, saveConnectionInfo);

            // Prompts for a code (or runs Duo) when two-factor applies; can replace LoginInfo with
            // the two-factor login result.
            ValidateTwoFactor(pwd, ref username);

            // A hash of the password and the user name are stored in SecurityContext before the
            // final update.
            SecurityContext.OfflineHash = SecurityContext.HashString(pwd);
            SecurityContext.OfflineUserName = username;

            // The password is transferred to the settings only when the password prompt is off.
            HandleLoginInfoUpdate(username, pwd, !this.PromptForPassword, true);

            // HandleLoginInfoUpdate creates LoginInfo if it is still null, so reading Result here
            // does not fail on null.
            return this.LoginInfo.Result;
        }

        /// <summary>
        ///Logoff from the server
        /// </summary>
        public override void Logoff(bool resetCredentials = true)
        {
            // The server logout is sent only when a session is active; the local reset below
            // always happens.
            if (this.IsLogged)
            {
                ConnectionLogHelper.WriteDebugLog("LogOff called on proxy", DebugLevel.DataSources, false);
                this.Client.LogOut();
            }
            // Forces the next two-factor query to ask the server again.
            TwoFactorServerType = null;
            // Stops the keep-alive timer.
            IsLogged = false;

            this.Client.ResetWebClient();
            ConnectionLogHelper.WriteDebugLog("LogOff called", DebugLevel.DataSources, false);

            // With true, the stored credential for this data source ID is deleted and the
            // in-memory user and password are cleared. LoadUserInfo passes false so they survive.
            if (resetCredentials)
            {
                AppSettings.DeleteCredential(ID.ToString());
                ClearCredentials();
            }
        }

        public override void ReloadAccountInfo()
        {
            // User details are refreshed before the base reload runs.
            LoadUserInfo();
            base.ReloadAccountInfo();
        }

        public override bool PingServer()
        {
            try
            {
                // No server address cannot be reached, so false.
                if (String.IsNullOrEmpty(this.Server))
                    return false;

                // With pinging disabled the server is assumed reachable.
                if (PingOnlineMethod == PingOnlineMethod.None)
                    return true;

                return HostUtilities.PingHost(this.Server);
            }
            catch (Exception ex)
            {
                // Any failure during the ping is logged and reported as unreachable instead of
                // propagating.
                ConnectionLogHelper.LogError(ex, true);
                return false;
            }
        }

        public override void ClearServerInfoCache()
        {
            base.ClearServerInfoCache();

            // The next ServerInfo read falls back to LoginInfo or a new server request.
            cachedServerInfo = null;
        }

        /// <summary>
        /// Resets the credentials and some informations used to hold the password valid.
        /// </summary>
        public override void ClearCredentials()
        {
            // After this, Login no longer reuses the previous session's user and password and
            // follows the prompt settings again.
            LoggedUserName = null;
            cachePassword = null;
            overridePromptFor = false;
        }

        public override bool? SaveConnection(Connection connection)
        {
            // The whole save is timed under a profiler named after this class and method.
            using (Profiler.BeginProfile(nameof(RDMSConnectionDataSource) + "." + MethodBase.GetCurrentMethod().Name, true, ProfilerLevel.Normal))
            {
                // The connection is mapped with the active security provider before it is sent.
                var response = Client.SaveConnection(RdmoMapper.CreateConnectionInfo(this, connection, SecurityProviders.ActiveProvider));
                // A null response returns null, so callers can tell "no answer" apart from true
                // and false.
                if (response == null)
                    return null;

                // A failed save shows an error, but the server's Exists flag is still returned.
                if (response.Result != SaveResult.OK)
                    CloudAccount.ShowSaveError(response.Result, response.ErrorMessage);

                return response.Exists;
            }
        }

        public override void SaveConnectionOverride(string data)
        {
            RDMOConnectionOverrideInfo userInfo = new RDMOConnectionOverrideInfo();
            userInfo.Data = data;
            // The record is keyed by the current user's info ID, or that type's default value when
            // none is set.
            userInfo.ID = SecurityContext.UserInfoID.GetValueOrDefault();

            var result = Client.SaveConnectionOverride(userInfo);
        }

        public override bool SaveConnections(Connection[] connections)
        {
            // Sends all connections in one request, mapped with the active security provider.
            var response = Client.SaveConnections(RdmoMapper.CreateConnectionInfos(this, connections, SecurityProviders.ActiveProvider));

            if (response.Result != SaveResult.OK)
                CloudAccount.ShowSaveError(response.Result, response.ErrorMessage);

            // Only an OK result counts as success; any other result has already been shown to the
            // user.
            return response.Result == SaveResult.OK;
        }

        public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            // The settings are converted with RdmoMapper and sent through the current client.
            var saveResponse = Client.SaveDataSourceSettings(RdmoMapper.ToDataSourceSettings(dataSourceSettings));
        }

        public bool TestConnection(out String message)
        {
            try
            {
                // Set before the readiness call so the client can act as a connection test.
                TestLoginMode = true;
                var res = Client.IsWebClientReady();
                // Success is judged by the logged-in state (keep-alive timer) after the readiness
                // call, not by the readiness result.
                if (LoggedOn)
                {
                    message = ErrorMessages.ConnectionSuccessful;
                    return true;
                }
                else
                {
                    message = ErrorMessages.ConnectionFailed;
                    return false;
                }
            }
            catch (RetryableServiceException)
            {
                // Retryable service errors get the generic failure text, while other exceptions
                // pass their own message to the caller.
                message = ErrorMessages.ConnectionFailed;
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        public override bool TryAutoLogin()
        {
            // Unlike Login, this does not check IsLogged and does not reuse the in-memory session
            // user and password.
            var webUsername = VariableExpander.ExpandPath(UserName);
            var pwd = VariableExpander.ExpandPath(Password);

            var hasCachedPassword = false;
            var promptUserName = false;
            if (String.IsNullOrEmpty(webUsername))
                promptUserName = PromptForUserName;

            // Passing false as saveConnectionInfo skips the saved-settings path, so only a stored
            // credential or the login dialog can supply credentials.
            GetUserFromPasswordBox(hasCachedPassword, ref webUsername, ref pwd, promptUserName);

            // A dialog cancel or an earlier stage setting the cancel flag ends here with false.
            if (this.Client.IsUserCanceled)
                return false;

            // Ok here means the stored credential or the dialog login already succeeded without
            // two-factor.
            if (this.LoginInfo.Result == ServerLoginResult.Ok)
                return true; //Did not need to ask for username and password

            // NotRepository comes from a failed offline check in LoginOffline and is reported as
            // invalid credentials.
            if (this.LoginInfo.Result == ServerLoginResult.NotRepository)
            {
                AppServices.Dialogs.ShowErrorMessage(ErrorMessages.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
                return false;
            }


            if (this.LoginInfo != null)
            {
                // A result without a server version gets the version of the last successful login,
                // so ServerVersion and IsServerVersionNewerThan keep working.
                if (string.IsNullOrEmpty(this.LoginInfo.ServerVersion))
                    this.LoginInfo.ServerVersion = this.lastServerVersion;
            }

            // The remaining stages mirror Login, except that SetTwoFactor is not run here.
            ValidateTwoFactor(pwd, ref webUsername);

            SecurityContext.OfflineHash = SecurityContext.HashString(pwd);
            SecurityContext.OfflineUserName = webUsername;

            HandleLoginInfoUpdate(webUsername, pwd, !this.PromptForPassword, true);

            if (this.Client.IsUserCanceled)
                return false;

            // The final update may have set the cancel flag; otherwise success means the result is
            // Ok.
            return LoginInfo.Result == ServerLoginResult.Ok;
        }

        public override bool IsTwoFactorVerified()
        {
            // The flag is sticky: once the registry reports two-factor as configured, later calls
            // return true even if that changes.
            if (TwoFactorRegistry.IsTwoFactorConfigured(TwoFactorInfo))
                IsTwoFactorChecked = true;

            return IsTwoFactorChecked;
        }

        public override bool Upgrade(bool silent, IUpgradeLogger logger = null)
        {
            // Nothing to upgrade on the client side; always reports success.
            return true;
        }

        public bool IsCachedPassword(string passwordString)
        {
            // Compares against the password kept from the last successful login.
            return passwordString.Equals(StringUtils.SecureStringToString(cachePassword));
        }

        internal void LoadUserInfo()
        {
            try
            {
                // Without a login there is nothing to refresh.
                if (LoginInfo == null)
                    return;

                // Servers newer than 12.0 are asked again for the user with the cached password,
                // and the result fills User and UserInfo.
                if (IsServerVersionNewerThan("12.0"))
                {
                    var pwd = StringUtils.SecureStringToString(this.cachePassword);

                    var user = Client.LoginUser(TwoFactorService.EncryptPassword(pwd));
                    this.LoginInfo.User = user;
                    this.LoginInfo.UserInfo = ResultConverter.ToUserInfo(user);
                }
                else
                {
                    // Older servers, and any failure in the refresh (including a malformed version
                    // string), log off but keep the stored credentials.
                    Logoff(false);
                }
            }
            catch
            {
                Logoff(false);
            }
        }

        public RepositoryEntity GetRepository()
        {
            String message;
            // A failed test shows the failure message and returns null without listing
            // repositories.
            if (!TestConnection(out message))
            {
                if (!string.IsNullOrEmpty(message))
                    AppServices.Dialogs.ShowMessage(ErrorMessages.UnableToConnectToTheDatabaseCrLfCrLf + message);
                return null;
            }

            var repos = new List<RepositoryEntity>();
            // The list always starts with a "default" entry whose ID is Guid.Empty, followed by
            // the server's repositories sorted by name.
            repos.Add(new RepositoryEntity() { ID = Guid.Empty, Name = Labels.lblDefault });

            repos.AddRange(Security.GetRepositories(false).OrderBy(c => c.Name).ToArray());
            var repoForm = AppServices.Dialogs.SelectRepository(repos);

            // A cancelled selection returns null, the same as a failed connection.
            if (repoForm.Canceled)
                return null;

            return repoForm.Repository;
        }

        #region Override methods

        protected override AttachmentDataSourceBase CreateAttachment()
        {
            // The factories below supply the server-specific helper objects; the RDMS properties
            // above cast back to these types.
            return new RdmsAttachmentSource();
        }

        protected override CommandBuilder CreateSharedStore()
        {
            return new RdmsInfoReport();
        }

        protected override DataSourceBase2 CreateLog()
        {
            return new ConnectionLogDataSource();
        }

        protected override ConnectionDataSourceBase CreateSecurity()
        {
            return new RdmsConnectionSecurity();
        }

        protected override RepositoryBase CreateSessionInfo()
        {
            return new RdmsTodoDataSource();
        }

        #endregion

        #region Profiling and logging

        /// <summary>
        /// Profiler names come from StringTable entries; the Cache and Settings profilers are
        /// children of the load profiler.
        /// </summary>
        private static IConnectionLoadSink BeginDeserializeProfile()
        {
            return Profiler.BeginProfile("Deserialize", true, ProfilerLevel.Normal);
        }

        private static IConnectionLoadSink BeginCacheProfile(IConnectionLoadSink parent)
        {
            // The suffix is added only in multi-threaded mode, so the two loading modes appear
            // under different profile names.
            string suffix = RunMultiThreaded ? StringTable.ReadString(30263) : string.Empty;
            return Profiler.BeginProfile("Cache" + suffix, parent, false, false, ProfilerLevel.Normal);
        }

        private static IConnectionLoadSink BeginSettingsProfile(IConnectionLoadSink parent)
        {
            string suffix = RunMultiThreaded ? StringTable.ReadString(30263) : string.Empty;
            return Profiler.BeginProfile("Settings" + suffix, parent, false, false, ProfilerLevel.Normal);
        }

        private static IConnectionLoadSink BeginLoadProfile()
        {
            return Profiler.BeginProfile(StringTable.ReadString(30339), true, ProfilerLevel.Normal);
        }

        private static IConnectionLoadSink BeginGetConnectionsProfile()
        {
            return Profiler.BeginProfile(StringTable.ReadString(526882), true, ProfilerLevel.Normal);
        }

        private static string GetPasswordKey()
        {
            // The same key is used for both encryption and decryption of SafePassword.
            return StringTable.ReadString(30389);
        }

        private static IgnoredSystemMessageInfo GetIgnoredMessage(string serverId, DateTime expirationDate, bool findOnly)
        {
            // The message ID is prefix + server ID + expiration date in a fixed format, so a new
            // expiration date for the same server gives a new ID.
            string prefix = StringTable.ReadString(526837);
            string messageId = prefix + serverId + expirationDate.ToString(StringTable.ReadString(35691));

            foreach (var message in AppConfig.GlobalSettings.IgnoredSystemMessageList)
            {
                if (message.DBID == messageId)
                    return message;
            }

            // With findOnly set, a missing entry returns null and the list is left unchanged.
            if (findOnly)
                return null;

            // Before adding, every entry for the same server is removed, so only the entry for the
            // current expiration date remains.
            AppConfig.GlobalSettings.IgnoredSystemMessageList.RemoveAll(m => m.DBID.StartsWith(prefix + serverId));
            var ignoredSystemMessageInfo = new IgnoredSystemMessageInfo(messageId);
            AppConfig.GlobalSettings.IgnoredSystemMessageList.Add(ignoredSystemMessageInfo);
            return ignoredSystemMessageInfo;
        }

        private static void LogEmptyConnection(Guid connectionId, CacheRecord record)
        {
            // Logs only in multi-threaded mode with PassiveSec debugging on, and only for records
            // whose Connection was not produced.
            if (!RunMultiThreaded)
                return;

            if (!AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.PassiveSec))
                return;

            if (record.Connection != null)
                return;

            // The preview uses Data, then Value, then a fixed fallback text when both are empty.
            string value = record.Data;
            if (string.IsNullOrEmpty(value))
            {
                value = record.Value;
                if (string.IsNullOrEmpty(value))
                    value = StringTable.ReadString(30466);
            }

            // Long values are cut to 20 characters plus "..."; a 30-character value logs its first
            // 20 characters followed by "...".
            value = value.Length < 20 ? value : value.Substring(0, 20) + "...";

            string dataState = string.IsNullOrEmpty(record.Data) ? "Data is empty" : "Data is filled";
            ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(30490), connectionId, value, dataState), DebugLevel.PassiveSec, false);
        }

        private static void LogCount(List<Connection> connections)
        {
            // Two debug lines: the number of results with action None and the number with action
            // Remove.
            ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(29706), connections.Count(q => q.IntelligentCacheAction == IntelligentCacheAction.None)), DebugLevel.Loading, false);
            ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter(StringTable.ReadString(29747), connections.Count(q => q.IntelligentCacheAction == IntelligentCacheAction.Remove)), DebugLevel.Loading, false);
        }

        #endregion

        #region Connection loading

        private static CacheRecord CreateCacheRecord(ConnectionEntry entry)
        {
            // Object keeps the originating entry so the caller can map each filled record back to
            // its ConnectionEntry.
            return new CacheRecord
            {
                ConnectionID = entry.ConnectionInfo.ID,
                Value = entry.ConnectionInfo.Data,
                Object = entry,
                SecurityGroup = entry.ConnectionInfo.SecurityGroup,
                AttachmentCount = entry.ConnectionInfo.AttachmentCount,
                AttachmentPrivateCount = entry.ConnectionInfo.AttachmentPrivateCount,
                TodoOpenCount = entry.ConnectionInfo.TodoOpenCount
            };
        }

        private static DataSourceSettings CreateSetting(RDMODataSourceSettings rdmSettings)
        {
            // A null response yields default settings.
            if (rdmSettings == null)
                return new DataSourceSettings();

            // A serialized settings string takes priority; it is used whenever it deserializes to
            // a non-null object.
            if (!string.IsNullOrEmpty(rdmSettings.Settings))
            {
                var dsSettings = Serializer.Deserialize<DataSourceSettings>(rdmSettings.Settings, false);
                if (dsSettings != null)
                    return dsSettings;
            }

            // Otherwise the settings are copied field by field from the server response.
            DataSourceSettings settings = new DataSourceSettings
            {
                DBID = rdmSettings.DBID,
                AllowLogCommentsEditing = rdmSettings.AllowLogCommentsEditing,
                AutoLockOnIdle = rdmSettings.AutoLockOnIdle,
                AutoLockOnMinimize = rdmSettings.AutoLockOnMinimize,
                AutoLockTimeOut = rdmSettings.AutoLockTimeOut,
                ConnectionUnsafePassword = rdmSettings.ConnectionUnsafePassword,
                DisableDragAndDrop = rdmSettings.DisableDragAndDrop,
                DisableToolPassword = rdmSettings.DisableToolPassword,
                DisablePrivateVault = rdmSettings.DisablePrivateVault,
                DisableDataSourcePassword = rdmSettings.DisableDataSourcePassword,
                DisableUserSpecificSettingsPassword = rdmSettings.DisableUserSpecificSettingsPassword,
                ExcludedTypes = rdmSettings.ExcludedTypes,
                HideRegistration = rdmSettings.HideRegistration,
                CheckMinimalVersion = rdmSettings.CheckMinimalVersion,
                Serial = rdmSettings.Serial,
                SystemMessage = rdmSettings.SystemMessage,
                RDMInstallerPath = rdmSettings.RDMInstallerPath,
                RDMMinimalVersion = rdmSettings.RDMMinimalVersion,
                PVMInstallerPath = rdmSettings.PVMInstallerPath,
                PVMMinimalVersion = rdmSettings.PVMMinimalVersion,
                AllowOfflineCaching = rdmSettings.AllowOfflineCaching,
                AllowOfflineMode = rdmSettings.AllowOfflineMode,
                AllowOfflineEdit = rdmSettings.AllowOfflineEdit,
                SecurityProviderName = rdmSettings.SecurityProviderName,
                SecurityProviderSettings = rdmSettings.SecurityProviderSettings,
                AllowAttachments = rdmSettings.AllowAttachments,
                AllowClipboardPassword = rdmSettings.AllowClipboardPassword,
                AllowConnectionLogs = rdmSettings.AllowConnectionLogs,
                AllowLocalSpecificSettings = rdmSettings.AllowLocalSpecificSettings,
                AllowRevealPassword = rdmSettings.AllowRevealPassword,
                AllowSendKeyPassword = rdmSettings.AllowSendKeyPassword,
                AllowUserSpecificSettings = rdmSettings.AllowUserSpecificSettings,
                ForceApplicationPasswordWindows = rdmSettings.ForceApplicationPasswordWindows,
                DisableAutoUpdate = rdmSettings.DisableAutoUpdate,
                DisableSharedFavorites = rdmSettings.DisableSharedFavorites,
                PromptForOfflinePassword = rdmSettings.PromptForOfflinePassword,
                DisableLocalPassword = rdmSettings.DisableLocalPassword,
                DisablePasswordVariable = rdmSettings.DisablePasswordVariable,
                DisableSharedPassword = rdmSettings.DisableSharedPassword,
                OfflineModeExpiration = rdmSettings.OfflineModeExpiration,
                PasswordClipboard = rdmSettings.PasswordClipboard,
                PasswordHistory = rdmSettings.PasswordHistory,
            };

            return settings;
        }

        private void GetConnectionFromDataSourceSettings(IEnumerable<ConnectionEntry> cachedConnectionDatas, List<Connection> connections)
        {
            // The settings and cache profilers are paused and resumed inside CanAddConnection, so
            // only their measured sections are counted under the load profile.
            using (var loadProfiler = BeginLoadProfile())
            using (var settingProfiler = BeginSettingsProfile(loadProfiler))
            using (var cacheProfiler = BeginCacheProfile(loadProfiler))
            {
                // One record per entry, filled in a single batch so connections can be built
                // before the per-item loop.
                List<CacheRecord> records = cachedConnectionDatas.Select(CreateCacheRecord).ToList();
                CacheRecord.FillCache(this, records);

                foreach (var record in records)
                {
                    var item = (ConnectionEntry)record.Object;
                    // The batch result is copied onto the entry first; CanAddConnection checks it
                    // to decide whether more work is needed.
                    item.Connection = record.Connection;
                    var connI = item.ConnectionInfo;

                    Connection conn;
                    // A removed entry with no data becomes a placeholder carrying only ID,
                    // security group, name, group, type and the Remove action, so the removal
                    // still reaches the caller.
                    if (string.IsNullOrEmpty(record.Data) && connI.IntelligentCacheAction == IntelligentCacheAction.Remove)
                    {
                        conn = new Connection();
                        conn.ID = connI.ID;
                        conn.SecurityGroup = connI.SecurityGroup;
                        conn.Name = connI.MetaData.Name;
                        conn.Group = connI.MetaData.Group;
                        conn.ConnectionType = connI.MetaData.ConnectionType;
                        conn.IntelligentCacheAction = connI.IntelligentCacheAction;
                        connections.Add(conn);
                        continue;
                    }

                    LogEmptyConnection(connI.ID, record);

                    // Entries whose data cannot be computed or deserialized are skipped.
                    if (!CanAddConnection(item, settingProfiler, cacheProfiler))
                        continue;

                    conn = item.Connection;
                    if (conn != null)
                    {
                        // ID, security group and cache action always come from the server record.
                        conn.ID = connI.ID;
                        conn.SecurityGroup = connI.SecurityGroup;

                        // Name and group are overridden only when the server metadata has a value,
                        // keeping the deserialized ones otherwise.
                        if (!string.IsNullOrEmpty(connI.MetaData.Name))
                            conn.Name = connI.MetaData.Name;
                        if (!string.IsNullOrEmpty(connI.MetaData.Group))
                            conn.Group = connI.MetaData.Group;

                        conn.IntelligentCacheAction = connI.IntelligentCacheAction;

                        connections.Add(conn);
                    }
                }
            }
        }

        private bool CanAddConnection(ConnectionEntry cachedConnection, IConnectionLoadSink settingProfiler, IConnectionLoadSink cacheProfiler)
        {
            // In multi-threaded mode a connection already built by the batch fill is accepted as
            // is.
            if (RunMultiThreaded && cachedConnection.Connection != null)
                return true;

            // Decided before any work, because the entry's Connection may be filled below.
            bool logDetails = cachedConnection.Connection == null && AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.PassiveSec);
            // A new record is built from the entry, so this step does not depend on the batch
            // record.
            CacheRecord record = CreateCacheRecord(cachedConnection);

            cacheProfiler.Resume(false);
            // The cache is computed for this record alone, timed by the cache profiler.
            record.ComputeCache(this, false);
            cacheProfiler.Pause();

            if (logDetails)
            {
                string dataState = string.IsNullOrEmpty(record.Data) ? StringTable.ReadString(30749) : StringTable.ReadString(30762);
                ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(30694), dataState), DebugLevel.PassiveSec, false);
            }

            // No data after computing means nothing to deserialize, so the entry is rejected.
            if (string.IsNullOrEmpty(record.Data))
                return false;

            settingProfiler.Resume(false);
            // Deserializing produces the Connection, which is stored on the entry so the caller's
            // loop picks it up.
            record.Deserialize(false);
            ((ConnectionEntry)record.Object).Connection = record.Connection;
            settingProfiler.Pause();

            if (logDetails)
            {
                string connectionState = cachedConnection.Connection == null ? StringTable.ReadString(30749) : StringTable.ReadString(30762);
                ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(30775), connectionState), DebugLevel.PassiveSec, false);
            }

            // Accepted only when deserialization actually produced a connection.
            return cachedConnection.Connection != null;
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Check periodically if the datasource session is still active.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerKeepAlive_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // No keep-alive while online mode is requested or the connection is unreachable; the
            // timer keeps running and tries again on the next tick.
            if (OfflineManager.IsOnlineRequested || !ConnectionInfo.IsReachable)
                return;

            try
            {
                // With sessions in use the server is pinged to keep the session alive. Otherwise
                // the client logs out and stopping the timer also makes IsLogged false.
                if (this.UseSession)
                {
                    Client.PingServer();
                }
                else
                {
                    Client.LogOut();
                    timerKeepAlive.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions with that abort text are ignored. Others are handed to the main
                // thread, since a System.Timers.Timer with no SynchronizingObject raises Elapsed
                // on a thread-pool thread.
                if (!ex.Message.Contains("It was aborted when trying to check the server"))
                {
                    AppServices.Dialogs.RunOnMainThread(() => ConnectionLogHelper.HandleThreadAbort(ex));
                }
            }
        }

        #endregion

        #region Auto login

        /// <summary>
        /// Builds the parameters for a second-stage login that carries a two-factor ID or a
        /// serialized TwoFactorInfo. Callers treat a null return as "keep the previous LoginInfo"
        /// or as failure.
        /// </summary>
        private RDMSLoginInfo LoginWithTwoFactor(string userName, string pwd, string twoFactorId = "", TwoFactorInfo twoFactorInfo = null)
        {
            RDMOLoginParameters para = new RDMOLoginParameters();
            para.Version = AppServices.AppInfo.Version;
            para.Client = AppServices.AppInfo.CurrentProduct.ToString();
            para.Platform = AppServices.AppInfo.CurrentPlatform.ToString();
            // The password travels only encrypted inside the parameters; the plain password
            // argument to LoginWithParameters is empty.
            para.SafePassword = TwoFactorService.EncryptPassword(pwd);
            para.TwoFactorID = twoFactorId;
            para.RepositoryID = RepositoryID;

            bool forcePublicIPValidation = false;
            try
            {
                // If the server cannot say whether it forces public-IP validation, the answer is
                // taken as no.
                forcePublicIPValidation = Client.GetForcePublicIPValidation();
            }
            catch
            {
            }

            // The public address is looked up only when the server requires it.
            para.PublicIPAddress = forcePublicIPValidation ? NetworkUtils.GetPublicIPAddress() : string.Empty;

            if (twoFactorInfo != null)
                para.Twofactor = SerializationUtils.SaveObjectToString(twoFactorInfo);

            // Once the old-login mode is known, logins without a repository skip the parameterized
            // call.
            if (isUsingOldLogin && string.IsNullOrEmpty(RepositoryID))
            {
                AppServices.Tracer.WriteDebugLog(StringTable.ReadString(526921), ProfilerLevel.Normal);
                return Client.LoginWithDefaults(userName, pwd);
            }

            try
            {
                AppServices.Tracer.WriteDebugLog(StringTable.ReadString(526954), ProfilerLevel.Normal);
                return Client.LoginWithParameters(userName, string.Empty, para);
            }
            catch (SoapException ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                // A SOAP error containing that text switches to the old login for good and retries
                // at once. Any other SOAP error is logged and returns null.
                if (ex.Message.Contains(StringTable.ReadString(526975)))
                {
                    isUsingOldLogin = true;
                    AppServices.Tracer.WriteDebugLog(StringTable.ReadString(526921), ProfilerLevel.Normal);
                    return Client.LoginWithDefaults(userName, pwd);
                }
                return null;
            }
            catch (WebException)
            {
                // Network failures return null when offline mode should be used; otherwise they
                // propagate to the caller.
                if (OfflineManager.ShouldUseOffline())
                    return null;

                throw;
            }
        }

        private RDMSLoginInfo LoginOffline(string userName, string pwd)
        {
            // The existing LoginInfo is reused, so its other fields are kept and only Result
            // changes.
            if (LoginInfo == null)
                LoginInfo = new RDMSLoginInfo();

            // The offline check in SecurityContext decides between Ok and NotRepository; the
            // server is not contacted.
            if (!SecurityContext.IsOfflineLoginValid(userName, pwd))
            {
                LoginInfo.Result = ServerLoginResult.NotRepository;
            }
            else
            {
                LoginInfo.Result = ServerLoginResult.Ok;
            }

            return LoginInfo;
        }

        private bool HasTwoFactorConfigured()
        {
            // No two-factor or a required server setting is decided by the server alone. For the
            // optional setting, the answer depends on what is recorded for this account.
            if (TwoFactorUsageType == TwoFactorUsageType.None)
                return false;

            if (TwoFactorUsageType == TwoFactorUsageType.Required)
                return true;

            // Looks up the saved UserName's account, not the user who logged in.
            var twoFactor = SecurityContext.GetTwoFactorInfoByAccount(UserName);

            if (twoFactor == null)
                return false;

            // Pre-configured counts as configured even if IsConfigured is false.
            if (twoFactor.IsPreConfigured)
                return true;

            return twoFactor.IsConfigured;
        }

        /// <summary>
        /// Check if server is awaiting a client-side action then handle it
        /// </summary>
        private ServerLoginResult HandleTwoFactorServerApproval(TwoFactorInfo twoFactor)
        {
            // Nothing to set up when the account already has a configured method with a type.
            if ((twoFactor.IsConfigured && twoFactor.AuthenticationType != TwoFactorAuthenticationType.None) || this.TwoFactorServerType == null)
                return ServerLoginResult.Ok;

            // These two results are passed through so SetTwoFactor can end the login with them.
            if (LoginInfo.Result == ServerLoginResult.TwoFactorYouCantConfigureMail || LoginInfo.Result == ServerLoginResult.TwoFactorYouCantConfigureSms)
                return LoginInfo.Result;

            bool shouldAccept = false;

            TwoFactorAuthenticationType defaultTwoFactor;
            // For OnlyTwilioCodeEnabled the account's own method is used after the web client is
            // recreated; otherwise the server's default method is used.
            if (LoginInfo.Result == ServerLoginResult.OnlyTwilioCodeEnabled)
            {
                Client.EnsureWebClient();
                defaultTwoFactor = twoFactor.AuthenticationType;
            }
            else
            {
                defaultTwoFactor = this.TwoFactorServerType.TwoFactorDefault;
            }

            // Setup runs only for these two results. For other results shouldAccept stays false,
            // so the login becomes NotAuthorized unless two-factor is optional.
            if (LoginInfo.Result == ServerLoginResult.TwoFactorRequiredByServer || LoginInfo.Result == ServerLoginResult.OnlyTwilioCodeEnabled)
            {
                switch (defaultTwoFactor)
                {
                    case TwoFactorAuthenticationType.GoogleAuthenticator:
                        shouldAccept = VerifyGoogleAuthenticator(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.Yubikey:
                        shouldAccept = VerifyYubikey(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.Email:
                        shouldAccept = VerifyEmail(LoginInfo);
                        break;
                    // None is sent to VerifyByType, which has no None case, so it yields false and
                    // leads to NotAuthorized unless two-factor is optional.
                    case TwoFactorAuthenticationType.None:
                        shouldAccept = VerifyByType(defaultTwoFactor, LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.Duo:
                        shouldAccept = VerifyDuo(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.SafeNetEtoken:
                        shouldAccept = VerifySafeNet(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.AuthAnvil:
                        shouldAccept = VerifyAuthAnvil(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.SMS:
                        shouldAccept = VerifySms(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.FIDO:
                        shouldAccept = VerifyFido(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.RadiusSecurID:
                        shouldAccept = VerifyRadiusSecureId(LoginInfo);
                        break;
                    case TwoFactorAuthenticationType.FIDODuo2Fa:
                        shouldAccept = VerifyFidoDuo2Fa(LoginInfo);
                        break;
                    // Any method not listed falls back to the Google Authenticator setup.
                    default:
                        shouldAccept = VerifyGoogleAuthenticator(LoginInfo);
                        break;
                }
            }

            // With optional two-factor the setup outcome never blocks login.
            if (IsTwoFactorServerOptional)
                shouldAccept = true;

            return shouldAccept ? ServerLoginResult.Ok : ServerLoginResult.NotAuthorized;
        }

        private void SetTwoFactor(string userName, string pwd, bool saveConnectionInfo)
        {
            if (Client.IsUserCanceled)
                return;

            // Runs only when the server reports required or optional two-factor and the first
            // login did not already succeed.
            if (!IsTwoFactorServerRequired && !IsTwoFactorServerOptional)
                return;

            if (LoginInfo.Result == ServerLoginResult.Ok)
                return;

            // The account's saved two-factor settings decide whether HandleTwoFactorServerApproval
            // needs to run a setup dialog.
            this.TwoFactorInfo = SecurityContext.GetTwoFactorInfoByAccount(userName);

            try
            {
                var error = HandleTwoFactorServerApproval(this.TwoFactorInfo);

                // Each failing result sets the cancel flag and stores the result, which makes
                // ValidateTwoFactor return early.
                switch (error)
                {
                    case ServerLoginResult.TwoFactorYouCantConfigureMail:
                        {
                            this.Client.IsUserCanceled = true;
                            this.LoginInfo.Result = ServerLoginResult.TwoFactorYouCantConfigureMail;
                            HandleLoginInfoUpdate(userName, pwd, saveConnectionInfo, false);
                            return;
                        }
                    case ServerLoginResult.TwoFactorYouCantConfigureSms:
                        {
                            this.Client.IsUserCanceled = true;
                            this.LoginInfo.Result = ServerLoginResult.TwoFactorYouCantConfigureSms;
                            HandleLoginInfoUpdate(userName, pwd, saveConnectionInfo, false);
                            return;
                        }
                }

                if (error != ServerLoginResult.NotAuthorized)
                    return;

                this.Client.IsUserCanceled = true;
                this.LoginInfo.Result = ServerLoginResult.NotAuthorized;
                HandleLoginInfoUpdate(userName, pwd, saveConnectionInfo, false);
            }
            finally
            {
                // TwoFactorInfo is replaced with a new None object in every case, including
                // exceptions, so later stages do not inherit the per-account object.
                this.TwoFactorInfo = new TwoFactorInfo();
                this.TwoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.None;
            }
        }

        private void ValidateTwoFactor(string pwd, ref string username)
        {
            if (Client.IsUserCanceled)
                return;

            // Skips when two-factor is neither required by the server nor configured for this
            // account, or when the login already succeeded.
            if (!IsTwoFactorServerRequired && !HasTwoFactorConfigured())
                return;

            if (LoginInfo.Result == ServerLoginResult.Ok)
                return;

            // The account's method decides the path: Duo tries its own push/passcode flow, FIDO
            // returns without prompting, and other methods use the code prompt below.
            TwoFactorInfo twoFactorInfo = SecurityContext.GetTwoFactorInfoByAccount(username);

            // A Duo login that returns false (no devices, or no login result) falls through to the
            // code prompt.
            if (twoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.Duo && LoginWithDuo(username, pwd))
                return;

            if (twoFactorInfo.AuthenticationType == TwoFactorAuthenticationType.FIDO)
                return;

            if (Client.IsUserCanceled)
                return;

            // Up to three codes. The first prompt sees remainingAttempts == 3 and each rejected
            // code decrements it, so after the third rejection the loop ends with NotAuthorized
            // and the cancel flag.
            int remainingAttempts = 3;
            while (true)
            {
                if (remainingAttempts == 0)
                {
                    LoginInfo.Result = ServerLoginResult.NotAuthorized;
                    Client.IsUserCanceled = true;
                    break;
                }

                TwoFactorPromptResult promptResult = null;
                // The last argument of the prompt is true only for the first attempt. A null
                // result is handled below the same way as a cancel.
                MainThreadDispatcher.RunOnMainThread(() => promptResult = AppServices.Dialogs.ShowTwoFactorPrompt(twoFactorInfo, true, HasTwoFactorConfigured(), remainingAttempts == 3), false);

                if (promptResult != null && !promptResult.Canceled)
                {
                    TwoFactorServerInfo.Key = promptResult.ValidationCode;
                    TwoFactorInfo.ValidationCode = promptResult.ValidationCode;
                    // A null result from LoginWithTwoFactor keeps the previous LoginInfo, which is
                    // not Ok at this point, so it counts as a rejected code.
                    LoginInfo = LoginWithTwoFactor(username, pwd, promptResult.ValidationCode, TwoFactorInfo) ?? LoginInfo;

                    if (LoginInfo.Result != ServerLoginResult.Ok)
                    {
                        // The method type is restored because ShowTwoFactorValidationError chooses
                        // its message from it and then resets it to None.
                        TwoFactorInfo.AuthenticationType = twoFactorInfo.AuthenticationType;
                        ShowTwoFactorValidationError();
                        remainingAttempts--;
                        continue;
                    }

                    // A success is reported to the client here; Login's final update then sees an
                    // Ok result.
                    Client.OnLoginCompleted(LoginInfo);
                    break;
                }

                // Choosing offline in the prompt throws CacheException; a plain cancel ends with
                // NotAuthorized and the cancel flag.
                if (promptResult != null && promptResult.GoOffline)
                    throw new CacheException();

                LoginInfo.Result = ServerLoginResult.NotAuthorized;
                Client.IsUserCanceled = true;
                break;
            }
        }

        private RDMSLoginInfo LoginWithPasswordHandling(string username, string pwd, RDMOLoginParameters para)
        {
            RDMSLoginInfo info = null;
            // The login runs under a wait dialog. Any exception becomes a CouldNotContactService
            // result, which HandleLoginInfoUpdate turns into an error message and a cancel.
            AppServices.Dialogs.ShowWaitProgress(StringTable.ReadString(527068), () =>
            {
                try
                {
                    info = this.Client.LoginWithParameters(username, pwd, para);
                }
                catch
                {
                    info = new RDMSLoginInfo();
                    info.Result = ServerLoginResult.CouldNotContactService;
                }
            }, null);

            // An expired subscription also sets the cancel flag, so later stages return early
            // while the caller still gets the expired result.
            if (info.Result == ServerLoginResult.Expired)
            {
                Client.IsUserCanceled = true;
                return info;
            }

            return info;
        }

        private void GetUserFromPasswordBox(bool saveConnectionInfo, ref string username, ref string pwd, bool promptUserName = true)
        {
            bool forcePublicIPValidation = false;
            // A failed query means no public-IP validation is forced.
            try { forcePublicIPValidation = Client.GetForcePublicIPValidation(); } catch { }

            string publicIPAddress = forcePublicIPValidation ? NetworkUtils.GetPublicIPAddress() : string.Empty;

            //If we have a memory password and username
            var internalInfos = AppSettings.GetCredential(ID.ToString());
            // First source: a credential stored under this data source's ID by an earlier
            // successful login.
            if (internalInfos != null)
            {
                var para = new RDMOLoginParameters()
                {
                    Version = AppServices.AppInfo.Version,
                    RepositoryID = RepositoryID,
                    Client = ApplicationHost.Application.CurrentProduct.ToString(),
                    Platform = ApplicationHost.Application.CurrentPlatform.ToString(),
                    SafePassword = TwoFactorService.EncryptPassword(StringUtils.FromSecureString(internalInfos.Password)),
                    PublicIPAddress = publicIPAddress
                };

                this.LoginInfo =
                    LoginWithPasswordHandling(internalInfos.UserName, StringUtils.FromSecureString(internalInfos.Password), para);

                // Without a session key, keepPasswordInMemory is false, so HandleLoginInfoUpdate
                // records the user but clears IsLogged again and skips saving the credential.
                if (String.IsNullOrEmpty(this.LoginInfo.SessionKey))
                    HandleLoginInfoUpdate(internalInfos.UserName, StringUtils.FromSecureString(internalInfos.Password), true, false);
                else
                    HandleLoginInfoUpdate(internalInfos.UserName, StringUtils.FromSecureString(internalInfos.Password), true, true);
                return;
            }

            // Second source: the saved user name and password. They are used only when the caller
            // allows it and neither prompt is set, or when a session already succeeded once.
            if (!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(pwd) && saveConnectionInfo)
            {
                if (overridePromptFor || (!PromptForUserName && !base.AlwaysAskForPassword)) //We want to force user prompt when chkPromptForUserName or chkPromptForPassword is checked ...
                {
                    var para = new RDMOLoginParameters()
                    {
                        Version = AppServices.AppInfo.Version,
                        Client = AppServices.AppInfo.CurrentProduct.ToString(),
                        Platform = AppServices.AppInfo.CurrentPlatform.ToString(),
                        SafePassword = TwoFactorService.EncryptPassword(pwd),
                        RepositoryID = RepositoryID,
                        PublicIPAddress = publicIPAddress
                    };

                    this.LoginInfo = LoginWithPasswordHandling(username, pwd, para);

                    if (String.IsNullOrEmpty(this.LoginInfo.SessionKey))
                        HandleLoginInfoUpdate(username, pwd, true, false);
                    else
                        HandleLoginInfoUpdate(username, pwd, true, true);
                    return;
                }
            }

            // Last source: the dialog. Fields are pre-filled only when the matching prompt option
            // is off.
            var dialogRes = AppServices.Dialogs.ShowLoginDialog(PromptForUserName ? string.Empty : username, PromptForPassword ? string.Empty : pwd, PromptForPassword);

            if (!dialogRes.Canceled)
            {
                username = dialogRes.UserName;
                pwd = dialogRes.Password;

                // When online mode is requested, the entered password is checked offline against
                // the stored offline user name instead of logging in to the server.
                if (OfflineManager.IsOnlineRequested)
                {
                    this.LoginInfo = LoginOffline(SecurityContext.OfflineUserName, dialogRes.Password);
                    if (String.IsNullOrEmpty(this.LoginInfo.SessionKey))
                        HandleLoginInfoUpdate(username, pwd, true, false);
                    else
                        HandleLoginInfoUpdate(username, pwd, saveConnectionInfo, true);
                    return;
                }

                var para = new RDMOLoginParameters()
                {
                    Version = AppServices.AppInfo.Version,
                    Client = AppServices.AppInfo.CurrentProduct.ToString(),
                    Platform = AppServices.AppInfo.CurrentPlatform.ToString(),
                    SafePassword = TwoFactorService.EncryptPassword(pwd),
                    PublicIPAddress = publicIPAddress,
                    RepositoryID = RepositoryID
                };

                this.LoginInfo =
                    LoginWithPasswordHandling(username, pwd, para);

                // Credentials are transferred to the settings unconditionally when no session key
                // came back, otherwise only when the caller asked for it.
                if (String.IsNullOrEmpty(this.LoginInfo.SessionKey))
                    HandleLoginInfoUpdate(username, pwd, true, false);
                else
                    HandleLoginInfoUpdate(username, pwd, saveConnectionInfo, true);
                return;
            }

            //GoOffline
            if (dialogRes.GoOffline)
            {
                // Choosing offline throws CacheException; a plain cancel only sets the cancel
                // flag.
                throw new CacheException();
            }

            //CancelByUser
            Client.IsUserCanceled = true;
        }

        private void HandleLoginError(Exception ex)
        {
            // Stops the keep-alive and forgets the session user and password before showing the
            // message.
            IsLogged = false;
            ClearCredentials();
            AppServices.Dialogs.ShowErrorMessage(ex.Message, false);
        }

        private void HandleLoginInfoUpdate(string userName, string pwd, bool transferUserNameAndPassword, bool keepPasswordInMemory = true)
        {
            // A missing LoginInfo is created as Ok when the source is offline and as NotAuthorized
            // otherwise.
            if (LoginInfo == null)
                LoginInfo = new RDMSLoginInfo(IsOffline ? ServerLoginResult.Ok : ServerLoginResult.NotAuthorized);

            // Returns early once the login is cancelled or already marked logged in, so repeated
            // calls in one login do not redo the update.
            if (Client.IsUserCanceled)
                return;

            if (IsLogged)
                return;

            Exception ex;
            switch (LoginInfo.Result)
            {
                case ServerLoginResult.ExpiredInGracePeriod:
                case ServerLoginResult.TwoFactorRequiredByServer:
                case ServerLoginResult.TwoFactorOptional:
                case ServerLoginResult.OnlyTwilioCodeEnabled:
                case ServerLoginResult.TwoFactorRequired:
                // These results all count as a successful server login at this stage. The
                // two-factor stages run separately and check for a plain Ok result.
                case ServerLoginResult.Ok:
                    {
                        Client.OnLoginCompleted(LoginInfo);
                        // Starts the keep-alive timer.
                        IsLogged = true;
                        LoggedUserName = userName;
                        cachePassword = StringUtils.ToSecureString(pwd);
                        // Later Login calls reuse this user and password instead of prompting.
                        overridePromptFor = true;

                        if (transferUserNameAndPassword)
                        {
                            // With the password prompt on, null clears the stored password;
                            // otherwise the password is encrypted into SafePassword. The
                            // configuration is then saved.
                            Password = base.AlwaysAskForPassword ? null : pwd;
                            AppConfig.Save(false);
                        }

                        // Without a session key the session is not kept: IsLogged goes back to
                        // false and the warnings and stored credential are skipped, but the
                        // remembered user and password stay set.
                        if (!keepPasswordInMemory)
                        {
                            IsLogged = false;
                            return;
                        }

                        if (LoginInfo.Result == ServerLoginResult.ExpiredInGracePeriod)
                            AppServices.Dialogs.ShowNotification(ErrorMessages.YourRemoteDesktopManagerServerSubscriptionIsExpiredYouAreInGracePeriod);
                        else
                            ShowLicenseExpirationWarning(LoginInfo.ServerExpiration, ID.ToString());

                        // Kept so TryAutoLogin can restore it when a later result omits the
                        // version.
                        lastServerVersion = LoginInfo.ServerVersion;
                        // The credential stored under this data source's ID is what
                        // GetUserFromPasswordBox tries first next time.
                        AppSettings.SaveCredential(new CredentialEntry(ID.ToString(), LoggedUserName, string.Empty, cachePassword));
                        break;
                    }
                // Each failure below resets state, shows the message, and throws a
                // RetryableServiceException.
                case ServerLoginResult.Expired:
                    {
                        ex = new RetryableServiceException(ErrorMessages.YourRemoteDesktopManagerServerSubscriptionIsExpired);
                        HandleLoginError(ex);
                        throw ex;
                    }
                case ServerLoginResult.EmptyToken:
                    {
                        ex = new RetryableServiceException(ErrorMessages.TheCurrentDataSourceSubscriptionIsInvalid);
                        HandleLoginError(ex);
                        throw ex;
                    }
                case ServerLoginResult.UserDisabled:
                    {
                        ex = new RetryableServiceException(ErrorMessages.TheUserIsDisabled);
                        HandleLoginError(ex);
                        throw ex;
                    }
                case ServerLoginResult.UserNotApproved:
                    {
                        ex = new RetryableServiceException(ErrorMessages.RDMSUserIsNotApproved);
                        HandleLoginError(ex);
                        throw ex;
                    }
                case ServerLoginResult.UserLockedOut:
                    {
                        ex = new RetryableServiceException(ErrorMessages.TheUserIsLocked);
                        HandleLoginError(ex);
                        throw ex;
                    }
                case ServerLoginResult.TwoFactorYouCantConfigureMail:
                    {
                        ex = new RetryableServiceException(ErrorMessages.RDMSTwoFactorYouCantConfigureEmail);
                        HandleLoginError(ex);
                        throw ex;
                    }
                case ServerLoginResult.TwoFactorYouCantConfigureSms:
                    {
                        ex = new RetryableServiceException(ErrorMessages.RDMSTwoFactorYouCantConfigureSMS);
                        HandleLoginError(ex);
                        throw ex;
                    }
                // This case and the next set the cancel flag instead of throwing, so the caller
                // gets a non-Ok result without an exception.
                case ServerLoginResult.TwoFactorActivatedNotAllowedClientSide:
                    {
                        ex = new RetryableServiceException(ErrorMessages.RDMSTwoFactorActivatedNotAllowedClientSide);
                        this.Client.IsUserCanceled = true;
                        HandleLoginError(ex);
                        break;
                    }
                case ServerLoginResult.CouldNotContactService:
                    {
                        ex = new RetryableServiceException(ErrorMessages.DVLSNotResponding);
                        this.Client.IsUserCanceled = true;
                        HandleLoginError(ex);
                        break;
                    }
                default:
                    {
                        //Invalid username, password
                        ex = new RetryableServiceException(ErrorMessages.InvalidUserNameOrPasswordPleaseVerifyYourCredentials);
                        // Resets the session state and shows the invalid-credentials message
                        // before the exception is thrown.
                        HandleLoginError(ex);
                        throw ex;
                    }
            }
        }

        private bool LoginWithDuo(string userName, string pwd)
        {
            // No device list, or an empty one, returns false so ValidateTwoFactor falls back to
            // the code prompt.
            DuoDevice[] devices = Client.GetDuoDevices(userName);
            if (devices == null)
                return false;

            if (!devices.Any())
                return false;

            DuoDevice device;
            // A single device is used directly; with several the user picks one, and cancelling
            // that choice sets the cancel flag.
            if (devices.Count() == 1)
            {
                device = devices[0];
            }
            else
            {
                var selectedDevice = AppServices.Dialogs.SelectDuoDevice(devices);
                if (selectedDevice == null)
                {
                    Client.IsUserCanceled = true;
                    return false;
                }
                device = selectedDevice;
            }

            DuoSettingsEntity duoSettings = Client.GetDuoSettings();
            // The Duo client is configured with the server's integration settings before the
            // authentication dialog opens.
            DuoClient.Configure(duoSettings.IntegrationKey, duoSettings.SecretKey, duoSettings.ApiHostname);

            // The dialog calls LoginToDuoCallBack for the second step and returns either a
            // passcode or the login result from that callback.
            var duoResult = AppServices.Dialogs.ShowDuoAuthentication(device, TwoFactorUsageMode.Login, userName, LoginToDuoCallBack);
            if (!duoResult.Canceled)
            {
                RDMSLoginInfo loginInfo;
                if (!string.IsNullOrEmpty(duoResult.Passcode))
                    loginInfo = LoginWithTwoFactor(userName, pwd, duoResult.Passcode, null);
                else
                    loginInfo = duoResult.LoginInfo;

                // No login result returns false, so the caller continues with the code prompt.
                if (loginInfo == null)
                    return false;

                LoginInfo = loginInfo;
                Client.OnLoginCompleted(LoginInfo);
            }
            else
            {
                // A cancelled Duo dialog sets the cancel flag but still returns true, so
                // ValidateTwoFactor stops without prompting.
                Client.IsUserCanceled = true;
            }

            return true;
        }

        private void ShowTwoFactorValidationError()
        {
            // Methods without a case here (such as Duo, FIDO or None) show no message.
            switch (TwoFactorInfo.AuthenticationType)
            {
                case TwoFactorAuthenticationType.GoogleAuthenticator:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToValidateYourGoogleAuthenticator, false);
                    break;
                case TwoFactorAuthenticationType.Yubikey:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToValidateYourYubikey, false);
                    break;
                case TwoFactorAuthenticationType.Email:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToValidateYourEmailCode, false);
                    break;
                case TwoFactorAuthenticationType.SMS:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToValidateYourSmsCode, false);
                    break;
                case TwoFactorAuthenticationType.SafeNetEtoken:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToValidateYourSafeNetCode, false);
                    break;
                case TwoFactorAuthenticationType.AuthAnvil:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToValidateYourAuthAnvilCode, false);
                    break;
                case TwoFactorAuthenticationType.RadiusSecurID:
                    AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToValidateYourRadiusPassCode, false);
                    break;
            }

            // Always reset to None after a rejected code; ValidateTwoFactor restores the type
            // before each call.
            TwoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.None;
        }

        private void ShowLicenseExpirationWarning(DateTime? expirationDate, string serverId)
        {
            // Never suppresses the warning, and AdministratorOnly shows it only to administrators.
            if (PopupLicenseExpiration == PopupLicenseExpirationType.Never
                || (PopupLicenseExpiration == PopupLicenseExpirationType.AdministratorOnly && !SecurityContext.IsAdministrator))
                return;

            if (!expirationDate.HasValue)
                return;

            // Whole days between the expiration date and today. For example, a date five days
            // ahead gives Days = 5 and a warning "5 days"; a date already past gives a negative
            // count, which is also shown.
            var dateDiff = expirationDate.Value.Date - DateTime.Now.Date;

            //Should only pop up 7 days before the date
            if (dateDiff.Days > 7)
                return;

            var ignoredMessage = GetIgnoredMessage(serverId, expirationDate.Value, true);
            // The hash ties the dismissal to this server and this exact expiration date, so a
            // renewed date shows the warning again.
            var expirationFlag = EncryptionUtils.CreateSHAHash(serverId + expirationDate.Value.ToString("yyyyMMddHHmmssfffffff"));

            //This is in case the message was disabled with Dont show again
            if (ignoredMessage != null && ignoredMessage.Message == expirationFlag)
                return;

            // The dialog returns whether the user ticked "don't show again".
            var res = AppServices.Dialogs.ShowMessageWithDontShowAgain(string.Format(ErrorMessages.YourLicenseWillExpireInDays, dateDiff.Days));

            //The user cliked on Dont show message again
            if (!res.DontShowMessageAgain)
                return;

            // The dismissal is recorded by creating (or replacing) the server's ignored-message
            // entry and storing the hash in it.
            ignoredMessage = GetIgnoredMessage(serverId, expirationDate.Value, false);
            ignoredMessage.Message = expirationFlag;
        }

        #endregion

        #region Verify Security

        private bool VerifyByType(TwoFactorAuthenticationType authenticationType, RDMSLoginInfo loginOptions)
        {
            // Methods without a case (Duo, AuthAnvil, None) and SMS return false.
            switch (authenticationType)
            {
                case TwoFactorAuthenticationType.GoogleAuthenticator:
                    return VerifyGoogleAuthenticator(loginOptions);
                case TwoFactorAuthenticationType.Yubikey:
                    return VerifyYubikey(loginOptions);
                case TwoFactorAuthenticationType.Email:
                    return VerifyEmail(loginOptions);
                case TwoFactorAuthenticationType.SMS:
                    break;
                case TwoFactorAuthenticationType.SafeNetEtoken:
                    return VerifySafeNet(loginOptions);
                case TwoFactorAuthenticationType.FIDO:
                    return VerifyFido(loginOptions);
                case TwoFactorAuthenticationType.RadiusSecurID:
                    return VerifyRadiusSecureId(loginOptions);
                case TwoFactorAuthenticationType.FIDODuo2Fa:
                    return VerifyFidoDuo2Fa(loginOptions);
            }

            return false;
        }

        private bool VerifyAuthAnvil(RDMSLoginInfo loginOptions)
        {
            return false;
        }

        private bool VerifySafeNet(RDMSLoginInfo loginOptions)
        {
            return false;
        }

        /// <summary>
        /// Shared pattern of the setup methods below: show the method's dialog (a cancel sets the
        /// cancel flag and returns false), make the server's response the LoginInfo, log in again
        /// with the new factor, mark logged in, and save the configuration for the user's ID. They
        /// then notify and call Logoff(true), which ends the session and deletes the stored
        /// credential.
        /// </summary>
        private bool VerifyFido(RDMSLoginInfo loginOptions)
        {
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            twoFactorInfo.AccountName = loginOptions.UserInfo.Name;
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.FIDO;
            twoFactorInfo.IsConfigured = true;

            if (!AppServices.Dialogs.ShowFidoDialog(twoFactorInfo))
            {
                Client.IsUserCanceled = true;
                return false;
            }

            LoginInfo = loginOptions;
            LoginInfo.Result = ServerLoginResult.Ok;

            // Uses the saved UserName and Password properties, not the credentials entered in a
            // dialog.
            var rdmoLoginInfo = LoginWithTwoFactor(UserName, Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);
            Logoff(true);

            return true;
        }

        private bool VerifyDuo(RDMSLoginInfo loginOptions)
        {
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            twoFactorInfo.AccountName = loginOptions.UserInfo.Name;
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.Duo;
            twoFactorInfo.IsConfigured = true;

            if (!AppServices.Dialogs.ShowDuoDialog(twoFactorInfo, this, TwoFactorUsageMode.Login, SecurityContext.DefaultDataSource))
            {
                Client.IsUserCanceled = true;
                return false;
            }

            LoginInfo = loginOptions;
            LoginInfo.Result = ServerLoginResult.Ok;

            var rdmoLoginInfo = LoginWithTwoFactor(UserName, Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);
            Logoff(true);

            return true;
        }

        private bool VerifyEmail(RDMSLoginInfo loginOptions)
        {
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            twoFactorInfo.AccountName = loginOptions.UserInfo.Email;
            // A random key is created and, combined with the server's interval, turned into the
            // validation code that the email dialog checks. The code is emailed before the dialog
            // opens.
            twoFactorInfo.Key = OtpTools.CreateRandomCode();
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.Email;
            twoFactorInfo.ValidationCode = OtpTools.Encrypt(twoFactorInfo.Key, Client.GetEmailTwoFactorInterval());
            bool success = Client.EmailTwoFactorCode(twoFactorInfo);
            
            //Display TwoFactor form
            if (!AppServices.Dialogs.ShowEmailTwoFactorDialog(twoFactorInfo, loginOptions.UserInfo.Email, SecurityContext.DefaultDataSource))
            {
                Client.IsUserCanceled = true;
                return false;
            }

            LoginInfo = loginOptions;

            var rdmoLoginInfo = LoginWithTwoFactor(UserName, Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            // The method is marked configured only after the dialog succeeds and before it is
            // saved to the server.
            twoFactorInfo.IsConfigured = true;
            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);
            Logoff(true);

            return true;
        }

        /// <summary>
        /// Second step for Duo Authentication
        /// </summary>
        /// <param name="duoCapability"></param>
        /// <param name="deviceId"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        private RDMSLoginInfo LoginToDuoCallBack(DuoCapability duoCapability, string deviceId, string code)
        {
            // The chosen Duo capability, device and code are recorded on TwoFactorInfo, which is
            // serialized into the login request.
            TwoFactorInfo.DuoSelectedCapability = duoCapability;
            TwoFactorInfo.DuoSelectedDeviceID = deviceId;
            TwoFactorInfo.ValidationCode = code;

            // When the saved user name or password is empty, those remembered from the current
            // session are used.
            string user = string.IsNullOrEmpty(UserName) ? LoggedUserName : UserName;
            string pwd = string.IsNullOrEmpty(Password) ? StringUtils.FromSecureString(cachePassword) : Password;
            return LoginWithTwoFactor(user, pwd, code, TwoFactorInfo);
        }

        private bool VerifyGoogleAuthenticator(RDMSLoginInfo loginOptions)
        {
            // Starts empty; the dialog fills in the authenticator details that are then sent with
            // the login and saved.
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            if (!AppServices.Dialogs.ShowGoogleAuthenticatorDialog(twoFactorInfo))
            {
                Client.IsUserCanceled = true;
                return false;
            }
            LoginInfo = loginOptions;
            LoginInfo.Result = ServerLoginResult.Ok;
            var rdmoLoginInfo = LoginWithTwoFactor(UserName, Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);
            Logoff(true);
            return true;
        }

        private bool VerifyRadiusSecureId(RDMSLoginInfo loginOptions)
        {
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            // No dialog: the method is marked configured for the saved user name and saved
            // straight away.
            twoFactorInfo.AccountName = UserName;
            twoFactorInfo.IsConfigured = true;
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.RadiusSecurID;
            LoginInfo = loginOptions;
            LoginInfo.Result = ServerLoginResult.Ok;

            var rdmoLoginInfo = LoginWithTwoFactor(UserName, Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);
            Logoff(true);

            return true;
        }

        private bool VerifySms(RDMSLoginInfo loginOptions)
        {
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            // The cell phone number from the user profile is the account. The info is also placed
            // on SmsDescriptor before the dialog opens.
            twoFactorInfo.AccountName = loginOptions.User.UserProfile.CellPhone;
            twoFactorInfo.Key = OtpTools.CreateRandomCode();
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.SMS;
            twoFactorInfo.ValidationCode = OtpTools.Encrypt(twoFactorInfo.Key, Client.GetEmailTwoFactorInterval());
            SmsDescriptor.TwoFactorUserinfo = twoFactorInfo;
            //Display TwoFactor form
            if (!AppServices.Dialogs.ShowSmsTwoFactorDialog(twoFactorInfo, twoFactorServerType.Is2FATwilioActivated))
            {
                Client.IsUserCanceled = true;
                return false;
            }

            LoginInfo = loginOptions;

            var rdmoLoginInfo = LoginWithTwoFactor(this.UserName, this.Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            twoFactorInfo.IsConfigured = true;
            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);

            Logoff(true);
            return true;
        }

        private bool VerifyFidoDuo2Fa(RDMSLoginInfo loginOptions)
        {
            // No dialog, the same as the RADIUS setup.
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            twoFactorInfo.AccountName = UserName;
            twoFactorInfo.IsConfigured = true;
            twoFactorInfo.AuthenticationType = TwoFactorAuthenticationType.FIDODuo2Fa;
            LoginInfo = loginOptions;
            LoginInfo.Result = ServerLoginResult.Ok;

            var rdmoLoginInfo = LoginWithTwoFactor(UserName, Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);
            Logoff(true);

            return true;
        }

        private bool VerifyYubikey(RDMSLoginInfo loginOptions)
        {
            TwoFactorInfo twoFactorInfo = new TwoFactorInfo();
            // The account name is the user's ID, not a name or address.
            twoFactorInfo.AccountName = loginOptions.UserInfo.ID.ToString();

            //Display TwoFactor form Yubikey
            if (!AppServices.Dialogs.ShowYubikeyDialog(twoFactorInfo))
            {
                Client.IsUserCanceled = true;
                return false;
            }
            LoginInfo = loginOptions;
            LoginInfo.Result = ServerLoginResult.Ok;

            var rdmoLoginInfo = LoginWithTwoFactor(UserName, Password, string.Empty, twoFactorInfo);

            IsLogged = true;

            var result = Client.SaveTwoFactor(loginOptions.UserInfo.ID.ToString(), twoFactorInfo);

            AppServices.Dialogs.ShowNotification(ErrorMessages.TwoFactorConfigurationSuccessed);
            Logoff(true);
            return true;
        }

        #endregion

        /// <summary>
        /// Pairs one server record with the Connection built from it, so cache records can attach
        /// results back to their source.
        /// </summary>
        private class ConnectionEntry
        {
            public Connection Connection { get; set; }

            public RDMOConnectionInfo ConnectionInfo { get; set; }

            /// <summary>
            /// Drops both references once GetConnections has copied the results out.
            /// </summary>
            public void Clear()
            {
                ConnectionInfo = null;
                this.Connection = null;
            }
        }
    }
}

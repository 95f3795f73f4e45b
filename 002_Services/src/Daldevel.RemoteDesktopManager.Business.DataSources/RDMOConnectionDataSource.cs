/*
 * Signs in to an online service, reads the data source settings and connection records from it,
 * turns those records into Connection objects, and writes connections and settings back. Every
 * server call goes through Client, which picks one of two client objects by ServiceType. Login
 * gathers credentials from the stored values, the shared cloud account, the last successful login
 * or a prompt, then maps the server's answer to login state or an exception; IsLogged in turn
 * starts or stops a ten-minute keep-alive timer. LoadDataSourceSettings can preload connections
 * into a field that the next LoadConnections uses once instead of querying again. The staleness
 * checks compare cached IDs and an eight-byte version against values fetched from the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Marks the class for binary serialization and names the assembly that holds pregenerated
    /// XmlSerializer code. Members tagged XmlIgnore below, such as the login state and the plain
    /// Password, stay out of the XML form.
    /// </summary>
    [Serializable]
    [XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    public class RDMOConnectionDataSource : DataSource2, ICloudDataSource
    {
        #region Variables

        public static string DefaultUserNameLabel;
        public static string DefaultPasswordLabel;
        /// <summary>
        /// Created stopped and only enabled through the IsLogged setter. System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, so timerKeepAlive_Elapsed runs off the UI thread.
        /// </summary>
        private readonly System.Timers.Timer timerKeepAlive = new System.Timers.Timer();
        /// <summary>
        /// Both clients are built once in the constructor with a reference back to this instance.
        /// The Client property chooses between them on every access, so changing ServiceType takes
        /// effect on the next call.
        /// </summary>
        private readonly RDMOWebApiClient clientWebApi;
        private readonly RDMOWebServiceClient clientWebService;

        /// <summary>
        /// Eight zero bytes serve as "not fetched yet". IsConnectionCacheStale overwrites this with
        /// the server's version. GetCurrentMaxVersion fetches a new value only while this is null
        /// or still all zero.
        /// </summary>
        private byte[] lastCurrentMaxVersion = new byte[8];
        /// <summary>
        /// Connections that came back with the settings call. LoadConnections consumes them once
        /// and then sets this back to null, so only the first load after LoadDataSourceSettings
        /// skips the server query.
        /// </summary>
        private RDMOConnectionInfo[] dataSourceSettingsConnectionData;
        /// <summary>
        /// Credentials from the last successful Login, kept as SecureString so that a later Login
        /// can reuse them without prompting. Logoff with resetCredentials clears only the password,
        /// so the user name can still prefill the next prompt.
        /// </summary>
        private SecureString previousPassword;
        private SecureString previousUserName;
        /// <summary>
        /// Raw backing value. The Server getter replaces an empty value with a default read from
        /// the string table.
        /// </summary>
        private string server;
        #endregion Variables

        #region Constructors

        /// <summary>
        /// Sets up the keep-alive timer without starting it and creates both clients. A new
        /// instance starts with the Free subscription type until something assigns another.
        /// </summary>
        public RDMOConnectionDataSource()
        {
            // The interval is in milliseconds, so 600000 is ten minutes between KeepAlive calls
            // while logged in.
            timerKeepAlive.Interval = 600000;
            timerKeepAlive.Elapsed += timerKeepAlive_Elapsed;

            clientWebService = new RDMOWebServiceClient(this);
            clientWebApi = new RDMOWebApiClient(this);
            SubscriptionType = RDMOSubscriptionType.Free;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// WebApi selects the Web API client. Any other ServiceType, including the enum's default
        /// value, falls through to the web-service client, so an unset ServiceType uses the web
        /// service.
        /// </summary>
        public IRDMOClient Client
        {
            get
            {
                switch (ServiceType)
                {
                    case RDMOServiceType.WebApi:
                        return clientWebApi;

                    case RDMOServiceType.WebService:
                        return clientWebService;

                    default:
                        return clientWebService;
                }
            }
        }

        public override ImageResource DashboardImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DashboardRDMOLarge); }
        }

        public override DataSourceCategory DataSourceCategory
        {
            get { return DataSourceCategory.Daldevel; }
        }

        public override DataSourceCategoryDetail DataSourceCategoryDetail
        {
            get { return DataSourceCategoryDetail.DaldevelOnline; }
        }

        public string DataSourceID { get; set; }

        public RDMODataSourceInfo DataSourceInfo { get; set; }

        public string DataSourceName { get; set; }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.CloudConnection; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.Any; }
        }

        /// <summary>
        /// Always reports DataSourceID. The setter discards what it is given, so the ID can only be
        /// changed through DataSourceID.
        /// </summary>
        public override string DBID
        {
            get { return DataSourceID; }
            set { }
        }

        /// <summary>
        /// Joins the base description with a user-name part and a password part. A prompt flag
        /// takes precedence over a stored value, and the password itself is never shown, only a
        /// "filled in" message. For example, with PromptForUserName false, UserName "ops" and
        /// PromptForPassword true, the parts are "ops" and the prompt-for-password label.
        /// </summary>
        public override string Description
        {
            get
            {
                string userNameDescription = string.Empty;
                if (PromptForUserName)
                {
                    userNameDescription = Labels.chkPromptForUserName;
                }
                else if (!string.IsNullOrEmpty(UserName))
                {
                    userNameDescription = UserName;
                }

                string passwordDescription = string.Empty;
                if (PromptForPassword)
                {
                    passwordDescription = Labels.chkPromptForPassword;
                }
                else if (!string.IsNullOrEmpty(Password))
                {
                    passwordDescription = ErrorMessages.PasswordFilledIn;
                }

                return string.Format(ErrorMessages.TeamConnectionDataSourceDescriptionFormat, base.Description, userNameDescription,
                    passwordDescription);
            }
        }

        public string FileName { get; set; }

        public override ImageResource ImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceRDMOLarge); }
        }

        public override ImageResource ImageSmall
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceRDMOSmall); }
        }

        public override bool IsAdvancedDataSource
        {
            get { return true; }
        }

        /// <summary>
        /// True only when the data source info has been loaded, it has an expiration, that
        /// expiration is earlier than the local clock, and the subscription is not Free. A Free
        /// subscription never counts as expired here, and the result stays false until
        /// LoadDataSourceInfo has run.
        /// </summary>
        public override bool IsExpired
        {
            get
            {
                return (DataSourceInfo != null &&
                        DataSourceInfo.LicenseExpiration != null &&
                        DataSourceInfo.LicenseExpiration < DateTime.Now &&
                        DataSourceInfo.SubscriptionType != SubscriptionProductType.Free);
            }
        }

        /// <summary>
        /// Kept out of the XML so that a saved data source never comes back as already logged in.
        /// </summary>
        [XmlIgnore]
        public override bool IsLogged
        {
            get { return base.IsLogged; }
            // Setting login state also starts or stops the keep-alive timer. Login and Logoff
            // therefore control the pings through this setter.
            set
            {
                base.IsLogged = value;
                timerKeepAlive.Enabled = value;
            }
        }

        public override bool IsUpgradeRequired
        {
            get { return false; }
        }

        [XmlIgnore]
        public RDMOLoginInfo LoginInfo { get; private set; }

        /// <summary>
        /// Only the encrypted SafePassword is serialized; this plain view is XmlIgnore. Reading
        /// decrypts and writing encrypts with the same string-table key. An empty value maps to an
        /// empty string in both directions without calling the security service.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(SafePassword))
                {
                    return string.Empty;
                }

                return AppServices.Security.Decrypt(SafePassword, GetConnectionPasswordEncryptionKey());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafePassword = string.Empty;
                    return;
                }

                SafePassword = AppServices.Security.Encrypt(value, GetConnectionPasswordEncryptionKey());
            }
        }

        public PrivateVaultConnectionType PrivateVaultConnectionType { get; set; }

        /// <summary>
        /// Another name for the base AlwaysAskForPassword flag, so setting either one changes both.
        /// </summary>
        public bool PromptForPassword
        {
            get { return AlwaysAskForPassword; }
            set { AlwaysAskForPassword = value; }
        }

        public bool PromptForUserName { get; set; }

        /// <summary>
        /// A direct cast of the base attachment store to the type that CreateAttachment builds. It
        /// yields null if the store is null and throws InvalidCastException if the store is another
        /// type.
        /// </summary>
        public RdmoAttachmentStore RDMOAttachment
        {
            get { return (RdmoAttachmentStore)Attachment; }
        }

        /// <summary>
        /// A direct cast of the base log to the type that CreateLog builds.
        /// </summary>
        public RdmoConnectionLog RDMOLog
        {
            get { return (RdmoConnectionLog)Log; }
        }

        /// <summary>
        /// A direct cast of the base security object to the proxy type that CreateSecurity builds.
        /// </summary>
        public RdmoDataSourceProxy RDMOSecurity
        {
            get { return (RdmoDataSourceProxy)Security; }
        }

        /// <summary>
        /// The encrypted password text that is written to the XML. ClearSavedPassword empties it.
        /// </summary>
        public string SafePassword { get; set; }

        /// <summary>
        /// When no server is set, a default from the string table is returned. The setter stores
        /// the value as given, so assigning an empty string later reads back as that default.
        /// </summary>
        public string Server
        {
            get
            {
                if (string.IsNullOrEmpty(server))
                {
                    return StringTable.ReadString(29271);
                }

                return server;
            }
            set { server = value; }
        }

        public RDMOServiceType ServiceType { get; set; }

        public RDMOSubscriptionType SubscriptionType { get; set; }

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
            get { return true; }
        }

        public override string TypeName
        {
            get { return "RDMO"; }
        }

        [DefaultValue(false)]
        public bool UseDefaultDaldevelOnlineCredentials { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// The version is fixed at 1 and the setter ignores its value. XmlIgnore keeps it out of
        /// the saved form.
        /// </summary>
        [XmlIgnore]
        public override int DatabaseVersion
        {
            get { return 1; }
            set { }
        }

        /// <summary>
        /// Multithreaded loading is on unless the configuration disables it. The flag changes how
        /// TryDeserialize treats items that the bulk pass already handled, whether
        /// LogMissingConnection writes anything, and the names of the load profiles.
        /// </summary>
        private static bool RunMultiThreaded
        {
            get { return !AppConfig.ActionQueueSettings.DisableMultiThreadLoading; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a URL from the given server, or the default server when it is empty, plus a
        /// string-table path, then opens it through LinkOpener. Nothing is deleted locally by this
        /// code.
        /// </summary>
        public static void DeleteCacheFile(string server)
        {
            string url = BuildServerUrl(server, StringTable.ReadString(29385));

            LinkOpener.OpenLink(url);
        }

        /// <summary>
        /// Builds the same URL, from the same string-table path, as DeleteCacheFile and opens it.
        /// </summary>
        public static void DeleteCacheFileAlternate(string server)
        {
            string url = BuildServerUrl(server, StringTable.ReadString(29385));

            LinkOpener.OpenLink(url);
        }

        /// <summary>
        /// Wraps a connection for the server. The ID is copied, the connection is serialized by the
        /// given serializer into Data, metadata is filled by DataTableConverter, and the security
        /// group is copied. A null connection gives null instead of an info object.
        /// </summary>
        public static RDMOConnectionInfo ConvertToConnectionInfo(DataSource2 dataSource,
            Connection con, IConnectionSerializer serializer)
        {
            if (con == null)
            {
                return null;
            }
            var info = new RDMOConnectionInfo();
            info.ID = con.ID;

            string data = serializer.SerializeConnection(dataSource, con);
            info.Data = data;

            // Makes sure GetConnectionMetaData always has an object to fill, even when a new info
            // has no metadata by default.
            if (info.MetaData == null)
            {
                info.MetaData = new RDMOConnectionMetaData();
            }
            DataTableConverter.GetConnectionMetaData(con, info.MetaData);

            info.SecurityGroup = con.SecurityGroup;
            return info;
        }

        public static RDMOConnectionInfo[] ConvertToConnectionInfos(DataSource2 dataSource,
            Connection[] connections, IConnectionSerializer serializer)
        {
            // A null entry becomes a null element in the result because ConvertToConnectionInfo
            // returns null for it. A null array makes Select throw ArgumentNullException.
            return connections.Select(c => ConvertToConnectionInfo(dataSource, c, serializer)).ToArray();
        }

        /// <summary>
        /// Converts settings to the server entity in two forms: every field is copied one by one,
        /// and the whole object is also serialized into Settings. A null input gives an empty
        /// entity, not null.
        /// </summary>
        public static RDMODataSourceSettings ConvertToSettingsEntity(DataSourceSettings settings)
        {
            var info = new RDMODataSourceSettings();

            if (settings == null)
            {
                return info;
            }

            info.AllowLogCommentsEditing = settings.AllowLogCommentsEditing;
            info.AutoLockOnIdle = settings.AutoLockOnIdle;
            info.AutoLockOnMinimize = settings.AutoLockOnMinimize;
            info.AutoLockTimeOut = settings.AutoLockTimeOut;
            info.ConnectionUnsafePassword = settings.ConnectionUnsafePassword;
            info.DisablePrivateVault = settings.DisablePrivateVault;
            info.DisableDataSourcePassword = settings.DisableDataSourcePassword;
            info.DisableDragAndDrop = settings.DisableDragAndDrop;
            info.DisableToolPassword = settings.DisableToolPassword;
            info.DisableRdmAgentAndJump = settings.DisableRdmAgentAndJump;
            info.DisableUserSpecificSettingsPassword = settings.DisableUserSpecificSettingsPassword;
            info.ExcludedTypes = settings.ExcludedTypes;
            info.HideRegistration = settings.HideRegistration;
            info.CheckMinimalVersion = settings.CheckMinimalVersion;
            info.Serial = settings.Serial;
            info.JumpSerial = settings.JumpSerial;
            info.SystemMessage = settings.SystemMessage;
            info.RDMInstallerPath = settings.RDMInstallerPath;
            info.RDMMinimalVersion = settings.RDMMinimalVersion;
            info.PVMInstallerPath = settings.PVMInstallerPath;
            info.PVMMinimalVersion = settings.PVMMinimalVersion;
            info.AllowOfflineCaching = settings.AllowOfflineCaching;
            info.AllowOfflineMode = settings.AllowOfflineMode;
            info.AllowOfflineEdit = settings.AllowOfflineEdit;
            info.SecurityProviderName = settings.SecurityProviderName;
            info.SecurityProviderSettings = settings.SecurityProviderSettings;

            info.AllowAttachments = settings.AllowAttachments;
            info.AllowClipboardPassword = settings.AllowClipboardPassword;
            info.AllowConnectionLogs = settings.AllowConnectionLogs;
            info.AllowLocalSpecificSettings = settings.AllowLocalSpecificSettings;
            info.AllowRevealPassword = settings.AllowRevealPassword;
            info.AllowSendKeyPassword = settings.AllowSendKeyPassword;
            info.AllowUserSpecificSettings = settings.AllowUserSpecificSettings;
            info.ForceApplicationPasswordWindows = settings.ForceApplicationPasswordWindows;
            info.DisableAutoUpdate = settings.DisableAutoUpdate;
            info.DisableSharedFavorites = settings.DisableSharedFavorites;
            info.DisableLocalPassword = settings.DisableLocalPassword;
            info.DisablePasswordVariable = settings.DisablePasswordVariable;
            info.DisableSharedPassword = settings.DisableSharedPassword;

            info.OfflineModeExpiration = settings.OfflineModeExpiration;
            info.PasswordClipboard = settings.PasswordClipboard;
            info.PasswordHistory = settings.PasswordHistory;

            // The full serialized copy lets the reverse conversion restore every setting,
            // including any that have no field of their own in the entity.
            info.Settings = Serializer.Serialize(settings);

            return info;
        }

        /// <summary>
        /// Reverses ConvertToSettingsEntity. The serialized Settings text is preferred. The
        /// field-by-field copy is used only when that text is empty or does not deserialize, and a
        /// null entity gives default settings.
        /// </summary>
        private static DataSourceSettings ConvertRDMODataSourceSettingsToDataSourceSettings(
            RDMODataSourceSettings settings)
        {
            if (settings == null)
            {
                return new DataSourceSettings();
            }

            if (!string.IsNullOrEmpty(settings.Settings))
            {
                DataSourceSettings smallSettings = Serializer.Deserialize<DataSourceSettings>(settings.Settings, false);
                if (smallSettings != null)
                {
                    return smallSettings;
                }
            }

            return new DataSourceSettings
            {
                AllowLogCommentsEditing = settings.AllowLogCommentsEditing,
                AutoLockOnIdle = settings.AutoLockOnIdle,
                AutoLockOnMinimize = settings.AutoLockOnMinimize,
                AutoLockTimeOut = settings.AutoLockTimeOut,
                ConnectionUnsafePassword = settings.ConnectionUnsafePassword,
                DisableDragAndDrop = settings.DisableDragAndDrop,
                DisableToolPassword = settings.DisableToolPassword,
                DisableUserSpecificSettingsPassword = settings.DisableUserSpecificSettingsPassword,
                DisablePrivateVault = settings.DisablePrivateVault,
                DisableRdmAgentAndJump = settings.DisableRdmAgentAndJump,
                DisableDataSourcePassword = settings.DisableDataSourcePassword,
                ExcludedTypes = settings.ExcludedTypes,
                HideRegistration = settings.HideRegistration,
                CheckMinimalVersion = settings.CheckMinimalVersion,
                Serial = settings.Serial,
                JumpSerial = settings.JumpSerial,
                SystemMessage = settings.SystemMessage,
                RDMInstallerPath = settings.RDMInstallerPath,
                RDMMinimalVersion = settings.RDMMinimalVersion,
                PVMInstallerPath = settings.PVMInstallerPath,
                PVMMinimalVersion = settings.PVMMinimalVersion,
                AllowOfflineCaching = settings.AllowOfflineCaching,
                AllowOfflineMode = settings.AllowOfflineMode,
                AllowOfflineEdit = settings.AllowOfflineEdit,
                SecurityProviderName = settings.SecurityProviderName,
                SecurityProviderSettings = settings.SecurityProviderSettings,

                AllowAttachments = settings.AllowAttachments,
                AllowClipboardPassword = settings.AllowClipboardPassword,
                AllowConnectionLogs = settings.AllowConnectionLogs,
                AllowLocalSpecificSettings = settings.AllowLocalSpecificSettings,
                AllowRevealPassword = settings.AllowRevealPassword,
                AllowSendKeyPassword = settings.AllowSendKeyPassword,
                AllowUserSpecificSettings = settings.AllowUserSpecificSettings,
                ForceApplicationPasswordWindows = settings.ForceApplicationPasswordWindows,
                DisableAutoUpdate = settings.DisableAutoUpdate,
                DisableSharedFavorites = settings.DisableSharedFavorites,
                DisableLocalPassword = settings.DisableLocalPassword,
                DisablePasswordVariable = settings.DisablePasswordVariable,
                DisableSharedPassword = settings.DisableSharedPassword,

                OfflineModeExpiration = settings.OfflineModeExpiration,
                PasswordClipboard = settings.PasswordClipboard,
                PasswordHistory = settings.PasswordHistory
            };
        }

        /// <summary>
        /// Returns Failed without contacting the server when no client is available. Otherwise it
        /// passes the base64 license text on unchanged.
        /// </summary>
        public RDMOApplyLicenseResult ApplyLicense(string licenseBase64)
        {
            if (Client == null)
            {
                return RDMOApplyLicenseResult.Failed;
            }

            return Client.ApplyLicense(licenseBase64);
        }

        /// <summary>
        /// Runs the base copy first, then copies the fields specific to this type only when the
        /// target is the same type; other targets get just the base copy. The password goes through
        /// the Password property, so the target stores its own encrypted SafePassword.
        /// </summary>
        public override void CopyTo(DataSource2 dataSource)
        {
            base.CopyTo(dataSource);
            var source = dataSource as RDMOConnectionDataSource;

            if (source == null)
            {
                return;
            }

            source.DataSourceID = DataSourceID;
            source.DataSourceName = DataSourceName;
            source.Password = Password;
            source.UseDefaultDaldevelOnlineCredentials = UseDefaultDaldevelOnlineCredentials;
            source.AlwaysAskForPassword = AlwaysAskForPassword;
            source.PromptForUserName = PromptForUserName;
            source.PromptForOfflineMode = PromptForOfflineMode;
            source.SessionCachingType = SessionCachingType;
            source.UserName = UserName;
            source.Server = Server;
            source.SubscriptionType = SubscriptionType;
            source.ServiceType = ServiceType;
            source.PrivateVaultConnectionType = PrivateVaultConnectionType;
            source.FileName = FileName;
        }

        /// <summary>
        /// Gives every connection a fresh Guid in place and returns the same array, not a copy. A
        /// null array gives null, while a null element inside it would throw.
        /// </summary>
        public override Connection[] AssignNewIds(Connection[] connections)
        {
            if (connections == null)
            {
                return null;
            }

            foreach (Connection con in connections)
            {
                con.ID = Guid.NewGuid();
            }

            return connections;
        }

        /// <summary>
        /// Builds a private vault only when PrivateVaultConnectionType selects the online drive;
        /// any other type gives null. The new data source shares this one's ID, file name and
        /// credentials and logs in right away, so a login failure shows up in this call.
        /// </summary>
        public override DataSource2 CreatePrivateVaultDataSource()
        {
            if (PrivateVaultConnectionType != PrivateVaultConnectionType.DaldevelOnlineDrive)
            {
                return null;
            }

            var dataSource = new DaldevelOnlineDriveConnectionDataSource();
            dataSource.ID = ID;
            dataSource.PrivateVaultMode = true;
            dataSource.FileName = FileName;
            dataSource.UserName = UserName;
            dataSource.Password = Password;
            dataSource.Login();

            return dataSource;
        }

        /// <summary>
        /// Sends the delete through the current client and passes its answer back unchanged.
        /// </summary>
        public override bool DeleteConnection(Connection con)
        {
            return Client.DeleteConnection(con);
        }

        /// <summary>
        /// Clears the stored encrypted password and switches on password prompting, so the next
        /// Login asks for credentials instead of using an empty stored password.
        /// </summary>
        public override void ClearSavedPassword()
        {
            base.ClearSavedPassword();
            SafePassword = string.Empty;
            AlwaysAskForPassword = true;
        }

        /// <summary>
        /// Gets connection records either from data preloaded by LoadDataSourceSettings or from a
        /// server query since LastVersion. It wraps each record in a CacheItem, deserializes them
        /// into Connection objects, and logs the counts. The whole run is timed under a
        /// "GetAllConnections" profile.
        /// </summary>
        public override Connection[] LoadConnections()
        {
            using (IConnectionLoadSink p = Profiler.BeginProfile("GetAllConnections", true, ProfilerLevel.Method))
            {
                using (IConnectionLoadSink p2 = Profiler.BeginProfile("PreloadConfiguration", true, ProfilerLevel.Method))
                {
                    // Throws before any server work when the network is unreachable, unless the
                    // configuration turns the check off.
                    CheckInternetAccess();
                }
                List<CacheItem> connectionInfoParts;
                // Preloaded records are used once. Clearing the field makes the next load query
                // the server for changes.
                if (dataSourceSettingsConnectionData != null)
                {
                    using (IConnectionLoadSink p3 = Profiler.BeginProfile("Conversion", true, ProfilerLevel.Method))
                    {
                        // retrieve data already fetched with dataSource settings
                        connectionInfoParts = dataSourceSettingsConnectionData.Select(c => new CacheItem { ConnectionInfo = c }).ToList();
                        dataSourceSettingsConnectionData = null;
                    }
                }
                else
                {
                    using (IConnectionLoadSink p3 = Profiler.BeginProfile("GetConnectionsQuery", true, ProfilerLevel.Method))
                    {
                        // fetch from server
                        RDMOConnectionInfos cons = Client.GetConnectionsEx(LastVersion);
                        connectionInfoParts = cons.Connections.Select(c => new CacheItem { ConnectionInfo = ResultConverter.ConvertConnectionInfoMetaDataToConnectionInfoData(c) }).ToList();
                        // Storing the server version means the next query returns only newer
                        // changes.
                        LastVersion = cons.Version;
                    }
                }
                // This first count is the raw records. The counts below are the connections built
                // from them, which can be fewer because records that fail to deserialize are
                // dropped.
                ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter("Connections count {0}", connectionInfoParts.Count), DebugLevel.Verbose, false);

                // processing
                var connections = new List<Connection>();
                ProcessConnectionInfoParts(connectionInfoParts, connections);
                ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter("Connections count {0}", connections.Count), DebugLevel.Verbose, false);
                ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter("Connections count {0}",
                    connections.Count(c => c.IntelligentCacheAction == IntelligentCacheAction.NotSpecified)), DebugLevel.Info, false);

                // Under intelligent caching, records flagged Deleted come back as stub
                // connections, and their count is logged separately.
                if (this.SessionCachingType == SessionCachingType.Intelligent)
                {
                    ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter("Intelligent connections count {0}",
                        connections.Count(c => c.IntelligentCacheAction == IntelligentCacheAction.Deleted)), DebugLevel.Info, false);
                }

                // Drops the references held by each CacheItem once the connections are built, so
                // the list no longer keeps server data alive.
                connectionInfoParts.ForEach(c => c.Reset());
                return connections.ToArray();
            }
        }

        /// <summary>
        /// Returns a table with ID, Name, Description and a string-table column holding the
        /// subscription type. The server name is only a gate and is not passed to GetDataSources. A
        /// missing user or server name, or a null answer, gives an empty table.
        /// </summary>
        public SchemaDataTable BuildDataSourceTable(string serverName, string userName, string password)
        {
            var d = new SchemaDataTable();
            d.Columns.Add("ID");
            d.Columns.Add("Name");
            d.Columns.Add("Description");
            d.Columns.Add(StringTable.ReadString(29901));

            RDMODataSourceInfo[] dataSources = new RDMODataSourceInfo[0];
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(serverName))
            {
                dataSources = Client.GetDataSources(userName, password);
            }

            if (dataSources != null)
            {
                foreach (RDMODataSourceInfo dataSourceInfo in dataSources)
                {
                    d.Rows.Add(new object[] { dataSourceInfo.ID, dataSourceInfo.Name, dataSourceInfo.Description,
                        dataSourceInfo.SubscriptionType });
                }
            }

            // Marks the added rows as unchanged, so the table starts with no pending changes.
            d.AcceptChanges();
            return d;
        }

        /// <summary>
        /// Order matters here: the client is prepared, the network is checked, old preloaded data
        /// is cleared, and then settings plus connections since LastVersion are fetched in one
        /// call. If the server included connections, they are kept for the next LoadConnections,
        /// and the cache ID and LastVersion are updated to match.
        /// </summary>
        public override DataSourceSettings LoadDataSourceSettings()
        {
            Client.PrepareLogin();

            CheckInternetAccess();

            dataSourceSettingsConnectionData = null;

            RDMODataSourceSettings settings = Client.GetDataSourceSettingsAndConnectionsEx(LastVersion);

            // A cancel by the user during the request becomes CancelledException before any of the
            // answer is used.
            if (Client != null && Client.UserCanceled)
            {
                throw new CancelledException();
            }

            if (settings.IncludeConnections)
            {
                ConnectionLogHelper.WriteDebugLog(string.Format("FIG1 - PreloadConfiguration with {0} connections", settings.Connections.Length), DebugLevel.Verbose, false);

                dataSourceSettingsConnectionData = settings.Connections;

                // The cache ID that is kept depends on the caching mode, and
                // IsConnectionCacheStale compares against the same kind of ID later.
                if (SessionCachingType == SessionCachingType.Intelligent)
                {
                    ConnectionCacheID = settings.IntelligentCacheID;
                }
                else
                {
                    ConnectionCacheID = settings.ConnectionCacheID;
                }
                LastVersion = settings.Version;
            }

            return ConvertRDMODataSourceSettingsToDataSourceSettings(settings);
        }

        /// <summary>
        /// Missing user, server or data source ID gives Free without a server call. A null or empty
        /// list from the server gives Beta. Otherwise the ID is matched as a string, ignoring case.
        /// For example, "ABC-1" matches an entry whose ID prints as "abc-1" and returns its
        /// converted type, while no match falls back to Free.
        /// </summary>
        public RDMOSubscriptionType GetSubscriptionType(string serverName, string userName, string password, string dataSourceID)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(serverName) || string.IsNullOrEmpty(dataSourceID))
            {
                return RDMOSubscriptionType.Free;
            }

            RDMODataSourceInfo[] dataSources = Client.GetDataSources(userName, password);

            if (ArrayUtils.IsNullOrEmpty(dataSources))
            {
                return RDMOSubscriptionType.Beta;
            }

            foreach (RDMODataSourceInfo dataSourceInfo in dataSources)
            {
                if (string.Compare(dataSourceInfo.ID.ToString(), dataSourceID, StringComparison.InvariantCultureIgnoreCase) ==
                    0)
                {
                    return CloudAccount.ConvertSubscriptionType(dataSourceInfo.SubscriptionType);
                }
            }

            return RDMOSubscriptionType.Free;
        }

        public RDMODriveDataSourceInfo[] GetDriveDataSources()
        {
            return Client.GetDriveDataSources();
        }

        /// <summary>
        /// Lists a string-table key for each feature currently allowed on the attachment, log and
        /// security stores. SetEnabledFeatures reads the same three keys back.
        /// </summary>
        public override List<string> GetEnabledFeatures()
        {
            var features = new List<string>();
            if (RDMOAttachment.DataSourceAllowAttachments)
            {
                features.Add(StringTable.ReadString(30011));
            }

            if (RDMOLog.DataSourceAllowConnectionLogs)
            {
                features.Add(StringTable.ReadString(30064));
            }

            if (RDMOSecurity.DataSourceAllowSharing)
            {
                features.Add(StringTable.ReadString(30123));
            }

            return features;
        }

        /// <summary>
        /// No cached ID means stale without any server call. Otherwise the server's cache IDs and
        /// version are fetched, and the ID for the current caching mode is compared, ignoring case.
        /// Any difference means stale.
        /// </summary>
        public override bool IsConnectionCacheStale()
        {
            if (string.IsNullOrEmpty(ConnectionCacheID))
            {
                return true;
            }

            CacheValues value = Client.GetConnectionCacheIDAndVersion();
            // Saving the version here lets GetCurrentMaxVersion, and so IsSessionVersionStale,
            // reuse it without a second request.
            lastCurrentMaxVersion = value.Version; //keep for later

            if (SessionCachingType == SessionCachingType.Intelligent)
            {
                return !StringUtils.AreCaseInsensitiveEquals(ConnectionCacheID, value.IntelligentCacheID);
            }

            return !StringUtils.AreCaseInsensitiveEquals(ConnectionCacheID, value.ConnectionCacheID);
        }

        /// <summary>
        /// Only intelligent caching compares session versions here; other modes defer to the base
        /// class. The current maximum version, which may be reused from IsConnectionCacheStale, is
        /// checked against the stored one with ArrayEquals.
        /// </summary>
        public override bool IsSessionVersionStale()
        {
            if (this.SessionCachingType != SessionCachingType.Intelligent || !this.SupportIntelligentCaching)
            {
                return base.IsSessionVersionStale();
            }

            byte[] value = this.GetCurrentMaxVersion();

            return !this.ArrayEquals(value);
        }

        /// <summary>
        /// Returns at once if already logged in. It first tries a silent login when prompting is
        /// off or the shared cloud account is used. It then prompts, or reuses the last
        /// credentials, when needed, and makes one more login call. A success sets the security
        /// identity and loads the data source info. Every failure result shows a message and
        /// throws, while a cancelled prompt only sets Client.UserCanceled and returns.
        /// </summary>
        public void Login()
        {
            if (IsLogged)
            {
                return;
            }

            Client.PrepareLogin();

            bool requireLogin = true;
            LoginInfo = null;

            // Stored credentials can hold variables, so they are expanded before use. The raw
            // UserName is still what gets compared with the cloud account further down.
            string userName = VariableExpander.ExpandPath(UserName);
            string password = VariableExpander.ExpandPath(Password);

            //bypass all individual settings
            if (UseDefaultDaldevelOnlineCredentials)
            {
                // The shared cloud account may have to sign in first. Whether that happens without
                // a question depends on the automatic sign-in setting. A refusal flags the cancel
                // on the client and leaves without throwing.
                if (!CloudAccount.IsLogged)
                {
                    //try login or ask the question if no login could be done
                    if (!CloudAccount.Login(
                        !AppConfig.ActionQueueSettings.RDMOAutomaticSignIn, false, RDMOLoginDialogSource.DataSource))
                    {
                        Client.UserCanceled = true;
                        return;
                    }
                }

                userName = CloudAccount.UserName;
                password = CloudAccount.Password;
            }

            //don't ask password
            if (UseDefaultDaldevelOnlineCredentials || (!AlwaysAskForPassword && !PromptForUserName))
            {
                // A silent attempt. It runs only when the shared account is used or neither prompt
                // flag is set, and a Success or GracePeriod answer clears requireLogin.
                AppServices.Dialogs.ShowWaitProgress(ErrorMessages.ConnectingToRemoteDesktopManagerOnline,
                    () => LoginInfo = Client.Login(userName, password, DataSourceID), null);

                if (LoginInfo.Result == RDMOLoginResult.Success || LoginInfo.Result == RDMOLoginResult.GracePeriod)
                {
                    requireLogin = false;
                }
            }

            //ask password
            if (requireLogin || AlwaysAskForPassword || PromptForUserName)
            {
                //prompt for password has higher priority
                bool passwordEnabled = !AppSettings.Current.DisableDataSourcePassword;

                // Fills an empty user name from the last successful login, if there was one, so
                // the prompt below is prefilled.
                if (string.IsNullOrEmpty(userName))
                {
                    //first time there is no password nor username
                    if (!StringUtils.IsNullOrEmpty(previousUserName))
                    {
                        userName = StringUtils.FromSecureString(previousUserName);
                    }
                }

                // Passwords are asked for or reused only when the silent attempt did not run or
                // did not succeed. A prompt flag alone enters the outer block but gets no further
                // than the user-name fill when requireLogin is false.
                if (requireLogin)
                {
                    // Reuses the signed-in cloud account's password and jumps past the prompt.
                    // This requires data source passwords to be enabled, the raw UserName to equal
                    // the cloud account's name, that account to be signed in, and shared
                    // credentials to be turned on.
                    if (passwordEnabled)
                    {
                        //check if the user is the same and the current login was successfull
                        if (CloudAccount.UserName == UserName)
                        {
                            if (CloudAccount.IsLogged)
                            {
                                if (UseDefaultDaldevelOnlineCredentials)
                                {
                                    password = CloudAccount.Password;
                                    goto SkipPasswordAsking;
                                }
                            }
                        }
                    }

                    // A password kept from the last successful login is used without asking. This
                    // is why ResetLogin keeps it and Logoff(true) clears it.
                    if (!StringUtils.IsNullOrEmpty(previousPassword))
                    {
                        password = StringUtils.FromSecureString(previousPassword);
                    }
                    else
                    {
                        // A prompt flag blanks the matching prefill, so the user must type that
                        // value. The dialog returns the user name through its Email field.
                        PasswordPromptResult result = AppServices.Dialogs.AskCredentials(PromptForUserName ? string.Empty : userName,
                            PromptForPassword ? string.Empty : password, false);

                        if (result.Canceled)
                        {
                            Client.UserCanceled = true;
                            return;
                        }
                        else
                        {
                            userName = result.Email;
                            password = result.Password;
                        }
                    }
                }
            }

            // Every path that does not return ends here, so the result below always comes from
            // this login call, including after a successful silent attempt.
            SkipPasswordAsking:

            AppServices.Dialogs.ShowWaitProgress(ErrorMessages.ConnectingToRemoteDesktopManagerOnline,
                () => LoginInfo = Client.Login(userName, password, DataSourceID), null);

            // LoginInfo is assigned inside the action passed to ShowWaitProgress. It is read right
            // after, so that call must have run the action before returning.
            CloudAccount.ShowLoginMessages(LoginInfo);

            // Disabled and ExpiredLicense do not reset IsLogged, which is still false because the
            // method returns early when already logged in. User and credential problems throw
            // ServiceBusyException, while data source and license problems throw
            // CancelledException.
            switch (LoginInfo.Result)
            {
                case RDMOLoginResult.Success:
                case RDMOLoginResult.GracePeriod:
                    //security fields initialization
                    AppServices.Security.UserPassword = AppServices.Security.ProtectPassword(password);
                    // The security service is given the protected password and the plain user name
                    // before IsLogged changes.
                    AppServices.Security.UserName = userName;

                    // Keeps the session header returned by the login on the client, so later calls
                    // are authenticated.
                    Client.PersistHeader(LoginInfo); //Save cookie

                    // This also starts the keep-alive timer.
                    IsLogged = true;

                    // Kept so that a later Login after ResetLogin can reuse them without
                    // prompting.
                    previousPassword = StringUtils.ToSecureString(password); //keep password if we need it again
                    previousUserName = StringUtils.ToSecureString(userName);

                    if (LoginInfo.Result == RDMOLoginResult.GracePeriod)
                    {
                        AppServices.Dialogs.ShowMessage(ErrorMessages.YourRemoteDesktopManagerOnlineSubscriptionIsExpiredYouAreInGracePeriod);
                    }

                    // Loads the data source info last, so the feature flags it sets match the
                    // signed-in session.
                    LoadDataSourceInfo();
                    break;

                case RDMOLoginResult.Disabled:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.YourRemoteDesktopManagerOnlineDataSourceIsDisabled);
                    throw new CancelledException();

                case RDMOLoginResult.ExpiredLicense:
                    AppServices.Dialogs.ShowWarning(ErrorMessages.YourRemoteDesktopManagerOnlineDataSourceSubscriptionIsExpiredOnlyTheOwnerCanConnect);
                    throw new CancelledException();

                case RDMOLoginResult.InvalidLicense:
                    IsLogged = false;
                    AppServices.Dialogs.ShowError(ErrorMessages.TheCurrentDataSourceSubscriptionIsInvalid, false);
                    throw new CancelledException();

                case RDMOLoginResult.UserLimit:
                    IsLogged = false;
                    AppServices.Dialogs.ShowError(ErrorMessages
                        .TooManyUsersConfiguredForTheCurrentRemoteDesktopManagerOnlineSubscription, false);
                    throw new CancelledException();

                case RDMOLoginResult.UserDisabled:
                    IsLogged = false;
                    AppServices.Dialogs.ShowError(ErrorMessages.TheUserIsDisabled, false);
                    throw new ServiceBusyException();

                case RDMOLoginResult.UserLocked:
                    IsLogged = false;
                    AppServices.Dialogs.ShowError(ErrorMessages.TheUserIsLocked, false);
                    throw new ServiceBusyException();

                case RDMOLoginResult.UserNotFound:
                    AppServices.Dialogs.ShowError(ErrorMessages.TheUserIsNotFound, false);
                    IsLogged = false;
                    throw new ServiceBusyException();

                case RDMOLoginResult.UserNotApproved:
                    IsLogged = false;
                    AppServices.Dialogs.ShowError(ErrorMessages.TheUserIsNotApproved, false);
                    throw new ServiceBusyException();

                case RDMOLoginResult.InvalidDataSource:
                    IsLogged = false;
                    AppServices.Dialogs.ShowError(ErrorMessages.InvalidOrDeletedDataSource, false);
                    throw new CancelledException();

                default:
                    IsLogged = false;
                    AppServices.Dialogs.ShowError(ErrorMessages.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, false);
                    throw new ServiceBusyException();
            }
        }

        /// <summary>
        /// Stopping the login state also stops the keep-alive timer, and the client's web client is
        /// reset. When credentials are reset only the saved password is dropped; the saved user
        /// name stays for prefilling the next prompt.
        /// </summary>
        public override void Logoff(bool resetCredentials = true)
        {
            IsLogged = false;
            Client.ResetWebClient();

            if (resetCredentials)
            {
                previousPassword = null;
            }
        }

        /// <summary>
        /// Keeps the saved password by passing false, so the next Login can sign in again without
        /// asking.
        /// </summary>
        public override void ResetLogin()
        {
            base.ResetLogin();
            Logoff(false);
        }

        /// <summary>
        /// A PingOnlineMethod of None counts as online without probing. Otherwise the server's port
        /// is checked. Any exception is logged and reported as offline instead of propagating.
        /// </summary>
        public override bool PingServer()
        {
            try
            {
                if (string.IsNullOrEmpty(Server))
                {
                    return false;
                }

                if (PingOnlineMethod == PingOnlineMethod.None)
                {
                    return true;
                }

                return HostUtilities.IsPortOpen(Server);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return false;
            }
        }

        /// <summary>
        /// Serializes with SecurityProviders.ActiveProvider and sends a single connection. A null
        /// answer gives null, meaning the result is unknown. A failed save shows the error but
        /// still returns the answer's Exists value.
        /// </summary>
        public override bool? SaveConnection(Connection con)
        {
            using (IConnectionLoadSink p = Profiler.BeginProfile("SaveConnection", true, ProfilerLevel.Method))
            {
                SaveInfoEntity r = Client.SaveConnection(ConvertToConnectionInfo(this, con, SecurityProviders.ActiveProvider));

                if (r == null)
                {
                    return null;
                }

                if (r.Result != SaveResult.Success)
                {
                    CloudAccount.ShowSaveError(r.Result, r.ErrorMessage);
                }

                return r.Exists;
            }
        }

        /// <summary>
        /// Sends the override XML tagged with the current user's ID, which becomes the default
        /// value when the security service has no ID.
        /// </summary>
        public override void SaveOverrideData(string innerXml)
        {
            var info = new RDMOConnectionOverrideInfo();
            info.Data = innerXml;
            info.ID = AppServices.Security.UserID.GetValueOrDefault();
            SaveResult r = Client.SaveConnectionOverride(info);
        }

        /// <summary>
        /// Serializes with AppServices.Providers.ActiveProvider and sends all connections in one
        /// call. Returns true only on Success, and shows the server's error otherwise.
        /// </summary>
        public override bool SaveConnections(Connection[] cons)
        {
            SaveInfoEntity r = Client.SaveConnections(ConvertToConnectionInfos(this, cons, AppServices.Providers.ActiveProvider));
            if (r.Result != SaveResult.Success)
            {
                CloudAccount.ShowSaveError(r.Result, r.ErrorMessage);
            }

            return (r.Result == SaveResult.Success);
        }

        /// <summary>
        /// Sends both the field-by-field and the serialized form of the settings, as built by
        /// ConvertToSettingsEntity.
        /// </summary>
        public override void SaveDataSourceSettings(DataSourceSettings settings)
        {
            SaveResult r = Client.SaveDataSourceSettings(ConvertToSettingsEntity(settings));
        }

        /// <summary>
        /// Each flag becomes true only if its string-table key is in the list, so a key left out
        /// switches that feature off. For example, a list holding only the attachments key allows
        /// attachments and turns off connection logs and sharing. A null list leaves every flag as
        /// it was.
        /// </summary>
        public override void SetEnabledFeatures(List<string> features)
        {
            if (features == null)
            {
                return;
            }

            if (RDMOAttachment != null)
            {
                RDMOAttachment.DataSourceAllowAttachments = features.Contains(StringTable.ReadString(30011));
            }

            if (RDMOLog != null)
            {
                RDMOLog.DataSourceAllowConnectionLogs = features.Contains(StringTable.ReadString(30064));
            }

            if (RDMOSecurity != null)
            {
                RDMOSecurity.DataSourceAllowSharing = features.Contains(StringTable.ReadString(30123));
            }
        }

        /// <summary>
        /// Always true, since connections are saved through the client.
        /// </summary>
        public override bool SupportsConnectionSave()
        {
            return true;
        }

        public override bool ShouldPromptForSave(bool isOnline, IUpgradeLogger logger = null)
        {
            return true;
        }

        /// <summary>
        /// The base class stores this object, and RDMOAttachment casts it back to this type.
        /// </summary>
        protected override AttachmentDataSourceBase CreateAttachment()
        {
            return new RdmoAttachmentStore();
        }

        protected override CommandBuilder CreateRuntimeInfo()
        {
            return new RdmoInfoReport();
        }

        /// <summary>
        /// RDMOLog relies on the base log being this type.
        /// </summary>
        protected override DataSourceBase2 CreateLog()
        {
            return new RdmoConnectionLog();
        }

        /// <summary>
        /// RDMOSecurity relies on the base security object being this proxy type.
        /// </summary>
        protected override ConnectionDataSourceBase CreateSecurity()
        {
            return new RdmoDataSourceProxy();
        }

        /// <summary>
        /// Throws a plain Exception with a string-table message when the network is unreachable,
        /// unless the configuration disables the check. LoadConnections and LoadDataSourceSettings
        /// call this before contacting the server.
        /// </summary>
        private static void CheckInternetAccess()
        {
            if (!App.Connections.ConnectionInfo.IsReachable && !AppConfig.ActionQueueSettings.DisableInternetCheck)
            {
                throw new Exception(StringTable.ReadString(30207));
            }
        }

        /// <summary>
        /// Adds a string-table suffix to the profile name in multithreaded mode, so timings from
        /// the two loading modes are reported apart. The profile is attached to the given parent.
        /// </summary>
        private static IConnectionLoadSink StartDeserializeProfile(IConnectionLoadSink parent)
        {
            string name = StringTable.ReadString(30248);
            string suffix = RunMultiThreaded ? StringTable.ReadString(30263) : string.Empty;

            return Profiler.BeginProfile(name + suffix, parent, false, false, ProfilerLevel.Method);
        }

        /// <summary>
        /// Uses the same suffix rule as StartDeserializeProfile, for the processing step.
        /// </summary>
        private static IConnectionLoadSink StartProcessProfile(IConnectionLoadSink parent)
        {
            string name = StringTable.ReadString(30298);
            string suffix = RunMultiThreaded ? StringTable.ReadString(30263) : string.Empty;

            return Profiler.BeginProfile(name + suffix, parent, false, false, ProfilerLevel.Method);
        }

        private static IConnectionLoadSink StartProcessingProfile()
        {
            return Profiler.BeginProfile(StringTable.ReadString(30339), true, ProfilerLevel.Method);
        }

        /// <summary>
        /// An empty server falls back to the default server. EnsureTraillingString adds the
        /// string-table suffix only if the server does not already end with it, so the path is
        /// appended without doubling that suffix.
        /// </summary>
        private static string BuildServerUrl(string server, string path)
        {
            if (string.IsNullOrEmpty(server))
            {
                server = StringTable.ReadString(29271);
            }

            return StringUtils.EnsureTraillingString(server, StringTable.ReadString(30386)) + path;
        }

        /// <summary>
        /// The same key encrypts and decrypts SafePassword, so changing it would make passwords
        /// saved before the change unreadable.
        /// </summary>
        private static string GetConnectionPasswordEncryptionKey()
        {
            return StringTable.ReadString(30389);
        }

        /// <summary>
        /// Logs only in multithreaded mode with verbose logging on, and only for items the bulk
        /// pass left without a connection. The preview comes from the item's Data, then the
        /// record's Data, then the word "empty". It is cut to 20 characters plus "...", so a
        /// 35-character string shows its first 20.
        /// </summary>
        private static void LogMissingConnection(CacheItem infoPart)
        {
            if (!RunMultiThreaded || !AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
            {
                return;
            }

            if (infoPart.Connection == null)
            {
                string data = infoPart.Data;
                if (string.IsNullOrEmpty(data))
                {
                    data = infoPart.ConnectionInfo.Data;
                    if (string.IsNullOrEmpty(data))
                    {
                        data = "empty";
                    }
                }
                data = data.Length < 20 ? data : data.Substring(0, 20) + "...";

                ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(30490), infoPart.ConnectionInfo.ID, data, string.IsNullOrEmpty(infoPart.Data) ? "no" : "yes"), DebugLevel.Verbose, false);
            }
        }

        /// <summary>
        /// Copies the record's ID, raw data, security group and counts into a CacheRecord. Object
        /// holds the CacheItem, so results from deserialization can be written back to it.
        /// </summary>
        private static CacheRecord ToCacheRecord(CacheItem item)
        {
            return new CacheRecord
            {
                ConnectionID = item.ConnectionInfo.ID,
                Value = item.ConnectionInfo.Data,
                Object = item,
                SecurityGroup = item.ConnectionInfo.SecurityGroup,
                AttachmentCount = item.ConnectionInfo.AttachmentCount,
                AttachmentPrivateCount = item.ConnectionInfo.AttachmentPrivateCount,
                TodoOpenCount = item.ConnectionInfo.TodoOpenCount
            };
        }

        /// <summary>
        /// First deserializes every record in one bulk pass and copies each result back to its
        /// CacheItem. It then walks the items in order and builds a Connection for each one that
        /// can be built, applying server-side fields over the deserialized values.
        /// </summary>
        private void ProcessConnectionInfoParts(List<CacheItem> connectionInfoParts, List<Connection> connections)
        {
            using (IConnectionLoadSink p = StartProcessingProfile())
            {
                using (IConnectionLoadSink processProfile = StartProcessProfile(p))
                {
                    using (IConnectionLoadSink deserializeProfile = StartDeserializeProfile(p))
                    {
                        List<CacheRecord> records = connectionInfoParts.Select(ToCacheRecord).ToList();
                        CacheRecord.DeserializeAll(this, records);
                        // DeserializeAll sets Connection on each record, and this copies it to the
                        // CacheItem so TryDeserialize and LogMissingConnection can see which items
                        // are already done.
                        records.ForEach(r => ((CacheItem)r.Object).Connection = r.Connection);

                        foreach (CacheItem infoPart in connectionInfoParts)
                        {
                            RDMOConnectionInfo info = infoPart.ConnectionInfo;
                            Connection con;

                            // A record flagged Deleted with no data becomes a stub built from
                            // metadata only. This lets intelligent caching remove the connection
                            // locally without a full payload.
                            if (string.IsNullOrEmpty(info.Data) && info.IntelligentCacheAction == IntelligentCacheAction.Deleted)
                            {
                                con = new Connection();
                                con.ID = info.ID;
                                con.SecurityGroup = info.SecurityGroup;
                                con.Name = info.MetaData.Name;
                                con.Group = info.MetaData.Group;
                                con.ConnectionType = info.MetaData.ConnectionType;
                                con.IntelligentCacheAction = info.IntelligentCacheAction;
                                connections.Add(con);
                                continue;
                            }

                            LogMissingConnection(infoPart);

                            // Items that still have no connection after a retry are left out of
                            // the result without an error.
                            if (!TryDeserialize(infoPart, processProfile, deserializeProfile))
                            {
                                continue;
                            }

                            con = infoPart.Connection;
                            // The server's ID, security group, group, inheritance flag and cache
                            // action replace whatever the deserialized payload held.
                            con.ID = info.ID;
                            con.SecurityGroup = info.SecurityGroup;
                            con.Group = info.MetaData.Group;
                            con.SecurityGroupInherited = info.MetaData.SecurityGroupInherited;
                            con.IntelligentCacheAction = info.IntelligentCacheAction;
                            // Shared templates keep the name from their payload; every other
                            // connection takes its name from the server metadata.
                            if (!con.SharedTemplate)
                            {
                                con.Name = info.MetaData.Name;
                            }

                            connections.Add(con);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In multithreaded mode an item the bulk pass already filled is accepted as is. Otherwise
        /// the record's data is loaded and then deserialized on its own, each step timed by its
        /// profile. Empty data gives false, and the result is whether a connection came out.
        /// </summary>
        private bool TryDeserialize(CacheItem infoPart, IConnectionLoadSink processProfile, IConnectionLoadSink deserializeProfile)
        {
            if (RunMultiThreaded && infoPart.Connection != null)
            {
                return true;
            }

            // Decided before the retry, so verbose logs are written only for items the bulk pass
            // missed.
            bool logVerbose = infoPart.Connection == null && AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose);
            CacheRecord record = ToCacheRecord(infoPart);

            deserializeProfile.Start(false);
            record.LoadData(this, false);
            deserializeProfile.Stop();

            if (logVerbose)
            {
                ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(30694),
                    string.IsNullOrEmpty(record.Data) ? StringTable.ReadString(30749) : StringTable.ReadString(30762)), DebugLevel.Verbose, false);
            }

            if (string.IsNullOrEmpty(record.Data))
            {
                return false;
            }

            processProfile.Start(false);
            record.Deserialize(false);
            ((CacheItem)record.Object).Connection = record.Connection;
            processProfile.Stop();

            if (logVerbose)
            {
                ConnectionLogHelper.WriteDebugLog(string.Format(StringTable.ReadString(30775),
                    infoPart.Connection == null ? StringTable.ReadString(30749) : StringTable.ReadString(30762)), DebugLevel.Verbose, false);
            }

            return infoPart.Connection != null;
        }

        /// <summary>
        /// Reuses the stored version unless it is null or all zero; in that case it asks the
        /// server. A null answer gives eight zero bytes, so callers always get an array, and the
        /// next call tries the server again.
        /// </summary>
        private byte[] GetCurrentMaxVersion()
        {
            if (lastCurrentMaxVersion == null || System.Linq.Enumerable.SequenceEqual(lastCurrentMaxVersion, new byte[8]))
            {
                this.lastCurrentMaxVersion = this.Client.GetMaxSessionVersion();
            }

            if (this.lastCurrentMaxVersion == null)
            {
                return new byte[8];
            }

            return this.lastCurrentMaxVersion;
        }

        /// <summary>
        /// Fetches the data source info and pushes its allow flags for attachments, connection logs
        /// and sharing into the three stores. A null answer stores null and leaves the flags as
        /// they were, which also keeps IsExpired false.
        /// </summary>
        private void LoadDataSourceInfo()
        {
            DataSourceInfo = Client.GetDataSourceInfo();

            if (DataSourceInfo == null)
            {
                return;
            }

            RDMOAttachment.DataSourceAllowAttachments = DataSourceInfo.AllowAttachments;
            RDMOLog.DataSourceAllowConnectionLogs = DataSourceInfo.AllowConnectionLogs;
            RDMOSecurity.DataSourceAllowSharing = DataSourceInfo.AllowSharing;
        }

        /// <summary>
        /// Skips the ping while an online switch is requested or the network is down. Exceptions
        /// whose message contains the name-resolution text are dropped silently; any other
        /// exception goes to HandleThreadAbort.
        /// </summary>
        private void timerKeepAlive_Elapsed(object sender, EventArgs e)
        {
            if (OfflineManager.IsOnlineRequested)
            {
                return;
            }

            if (!App.Connections.ConnectionInfo.IsReachable)
            {
                return;
            }

            try
            {
                Client.KeepAlive();
            }
            catch (Exception ex)
            {
                // in case the Web service is not available, we don't want to log constantly
                if (ex.Message.Contains("The remote name could not be resolved"))
                {
                    return;
                }
                else
                {
                    ConnectionLogHelper.HandleThreadAbort(ex);
                }
            }
        }
        #endregion Methods

        #region Nested Types

        /// <summary>
        /// Pairs a server record with its deserialized connection for the length of one load.
        /// LoadConnections calls Reset afterwards to drop both references.
        /// </summary>
        private class CacheItem
        {
            #region Properties

            public Connection Connection { get; set; }

            public RDMOConnectionInfo ConnectionInfo { get; set; }

            /// <summary>
            /// Only Reset assigns this; LogMissingConnection and TryDeserialize read it.
            /// </summary>
            public string Data { get; private set; }
            #endregion Properties

            #region Methods

            public void Reset()
            {
                Data = string.Empty;
                ConnectionInfo = null;
                Connection = null;
            }

            #endregion Methods
        }
        #endregion Nested Types
    }
}

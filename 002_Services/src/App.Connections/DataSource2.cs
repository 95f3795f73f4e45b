using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// Base class of every data source (XML file, SQLite, SQL Server, RDMS, RDMO...).
	/// It holds the settings every data source has (they are saved with the application settings,
	/// so the class is XML-serializable: runtime state is marked XmlIgnore), its parts (security, log,
	/// attachments, todos, info report) created by the virtual Create methods, and virtual members
	/// with the neutral behaviour that data sources override.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(SQLiteConnectionDataSource))]
	[XmlInclude(typeof(RDMSConnectionDataSource))]
	[XmlInclude(typeof(RDMOConnectionDataSource))]
	[XmlInclude(typeof(XmlConnectionDataSource))]
	[XmlInclude(typeof(CachedXmlConnectionDataSource))]
	[XmlInclude(typeof(SQLServerConnectionDataSource))]
	[XmlInclude(typeof(S3ConnectionDataSource))]
	[XmlInclude(typeof(DropBoxConnectionDataSource))]
	[XmlInclude(typeof(FtpConnectionDataSource))]
	[XmlInclude(typeof(SFTPConnectionDataSource))]
	[XmlInclude(typeof(AddOnConnectionDataSource))]
	[XmlInclude(typeof(MySQLConnectionDataSource))]
	[XmlInclude(typeof(MariaDBConnectionDataSource))]
	public abstract class DataSource2 : DataSourceNode, IDisposable
	{
		#region Constants

		/// <summary>
		/// Feature name (see <see cref="SupportsFeature"/>) asking the client to reload every entry instead of the changes only.
		/// </summary>
		public const string ForceFullReload = "ForceFullReload";

		public const int DisconnectedState = 0;

		public const int ConnectedState = 1;

		/// <summary>
		/// Cache ID of a data source that has no cached entries.
		/// </summary>
		protected static readonly byte[] EmptyCacheID = new byte[0];

		/// <summary>
		/// Cache ID asking the database for every entry that is not frozen.
		/// </summary>
		protected static readonly byte[] FrozenCacheID = new byte[8];

		/// <summary>
		/// Version of data that has never been loaded.
		/// </summary>
		public static byte[] EmptyVersion
		{
			get { return new byte[8]; }
		}

		#endregion

		#region Fields

		private ConnectionDataSourceBase security;
		private DataSourceBase2 log;
		private AttachmentDataSourceBase attachment;
		private RepositoryBase todo;
		private SecureString offlinePassword;
		private List<string> enabledFeatures = new List<string>();
		private int batchDepth;
		private bool isLogged;
		private string description;
		private int databaseVersion = -1;
		private string dbid;
		private DataSourceFilter filters = new DataSourceFilter();
		private string[] securityValues;

		#endregion

		protected DataSource2()
		{
			OfflineVersion = -1;
			OfflineMode = OfflineMode.None;
			SessionCachingType = SessionCachingType.Deterministic;
			CacheVersion = EmptyVersion;
			UseSession = true;
		}

		#region Description of the data source type

		public virtual DataSourceType DataSourceType
		{
			get { return DataSourceType.Xml; }
		}

		public virtual DataSourceCategory DataSourceCategory
		{
			get { return DataSourceCategory.File; }
		}

		public virtual DataSourceCategoryDetail DataSourceCategoryDetail
		{
			get { return DataSourceCategoryDetail.NONE; }
		}

		public virtual DataSourceUsage DataSourceUsage
		{
			get { return DataSourceUsage.Any; }
		}

		/// <summary>
		/// Short name of the data source type.
		/// </summary>
		public virtual string TypeName
		{
			get { return GetType().Name; }
		}

		public virtual ImageResource ImageSmall
		{
			get { return null; }
		}

		public virtual ImageResource ImageLarge
		{
			get { return null; }
		}

		public virtual ImageResource DashboardImageLarge
		{
			get { return ImageLarge; }
		}

		/// <summary>
		/// Sub-type within the data source type (the add-on id of an add-on data source).
		/// </summary>
		public virtual string SubTypeValue
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Advanced data sources (databases and servers) are multi-user, have security, logs and settings, and need a licence.
		/// </summary>
		public virtual bool IsAdvancedDataSource
		{
			get { return false; }
		}

		public virtual bool RequiresLicense
		{
			get { return IsAdvancedDataSource; }
		}

		public virtual bool IsMultiUser
		{
			get { return IsAdvancedDataSource; }
		}

		public virtual bool IsDataSourceSettingsSupported
		{
			get { return IsAdvancedDataSource; }
		}

		/// <summary>
		/// True when the whole data source is one file (XML, SQLite).
		/// </summary>
		public virtual bool IsSingleFileStore
		{
			get { return false; }
		}

		public virtual bool IsExpired
		{
			get { return false; }
		}

		public virtual bool IsServerBackupSupported
		{
			get { return false; }
		}

		public virtual bool IsUpgradeRequired
		{
			get { return false; }
		}

		public virtual bool SupportDataSourceInfoHtml
		{
			get { return false; }
		}

		public virtual bool SupportIntelligentCaching
		{
			get { return false; }
		}

		public virtual bool SupportLogOff
		{
			get { return false; }
		}

		public virtual bool SupportOfflineMode
		{
			get { return false; }
		}

		public virtual bool SupportPingOnline
		{
			get { return false; }
		}

		public virtual bool SupportRemoteCommandsThroughDataSource
		{
			get { return false; }
		}

		public virtual bool AllowLock
		{
			get { return false; }
		}

		/// <summary>
		/// Without a licence, advanced data sources start with a delay and do not load their entries.
		/// </summary>
		public virtual bool HasStartupDelay
		{
			get { return RequiresLicense; }
		}

		/// <summary>
		/// Variables of the data source settings may be used in entries.
		/// </summary>
		public virtual bool AllowDataSourceVariables
		{
			get { return IsDataSourceSettingsSupported; }
		}

		public virtual bool IsAutoRefreshSupported
		{
			get { return AutoRefreshInterval > 0; }
		}

		public virtual bool SupportsSchemaDump()
		{
			return false;
		}

		public virtual bool SupportsConnectionSave()
		{
			return true;
		}

		public bool SupportsFeature(string feature)
		{
			List<string> features = GetEnabledFeatures();
			return features != null && features.Contains(feature);
		}

		#endregion

		#region Settings saved with the data source definition

		/// <summary>
		/// Description of the data source (data sources may decorate the text the user typed).
		/// </summary>
		[XmlIgnore]
		public virtual string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// The description as the user typed it (what is saved).
		/// </summary>
		[XmlElement("Description")]
		public string UserDescription
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// Identifier of the database behind the data source (from its settings).
		/// </summary>
		[XmlIgnore]
		public virtual string DBID
		{
			get { return dbid; }
			set { dbid = value; }
		}

		/// <summary>
		/// Version of the database schema (-1: unknown).
		/// </summary>
		[XmlIgnore]
		public virtual int DatabaseVersion
		{
			get { return databaseVersion; }
			set { databaseVersion = value; }
		}

		/// <summary>
		/// Repository (Guid as text, empty for the default one) whose entries are loaded.
		/// </summary>
		public string RepositoryID { get; set; }

		public bool AlwaysAskForPassword { get; set; }

		public virtual bool IsReadOnly { get; set; }

		public bool PromptForOfflineMode { get; set; }

		/// <summary>
		/// Go offline without asking when the data source can't be reached and offline data exists.
		/// </summary>
		public bool AutoGoOffline { get; set; }

		/// <summary>
		/// Offline capabilities the user chose for this data source.
		/// </summary>
		public virtual OfflineMode OfflineMode { get; set; }

		public virtual SessionCachingType SessionCachingType { get; set; }

		public PingOnlineMethod PingOnlineMethod { get; set; }

		public ClearTextPasswordMode ClearTextPasswordMode { get; set; }

		public bool DisableRevealPassword { get; set; }

		public bool UseTwoFactor { get; set; }

		/// <summary>
		/// Version of the entry format of the data source (entries are upgraded from it by ConnectionVersionManager).
		/// </summary>
		public int DataVersion { get; set; }

		/// <summary>
		/// Key of the Duo second factor of the application lock.
		/// </summary>
		public string Duo { get; set; }

		/// <summary>
		/// Key of the Google Authenticator second factor of the application lock.
		/// </summary>
		public string GoogleAuthenticator { get; set; }

		/// <summary>
		/// Key of the Yubikey second factor of the application lock.
		/// </summary>
		public string Yubikey { get; set; }

		/// <summary>
		/// Stamp of the application lock password.
		/// </summary>
		public string VersionStamp { get; set; }

		[XmlIgnore]
		public bool TwoFactorEnabled
		{
			get { return UseTwoFactor; }
		}

		/// <summary>
		/// Keep the server session alive between loads (else the session is closed after each use).
		/// </summary>
		public bool UseSession { get; set; }

		/// <summary>
		/// The application is not locked while this data source is open.
		/// </summary>
		public bool DisableLock { get; set; }

		/// <summary>
		/// Password kept in memory for the session (cleared with the credentials).
		/// </summary>
		[XmlIgnore]
		public string CachedPassword { get; set; }

		/// <summary>
		/// Minutes between automatic refreshes (0: never).
		/// </summary>
		public int AutoRefreshInterval { get; set; }

		/// <summary>
		/// Where the automatic backups of the entries go.
		/// </summary>
		public BackupConnectionType BackupConnectionType { get; set; }

		/// <summary>
		/// Name of the data source in the online backup service.
		/// </summary>
		public string OnlineBackupDataSourceName { get; set; }

		/// <summary>
		/// Cache ID of the entries last loaded (rowversion as hex text for databases, server cache ID for servers).
		/// </summary>
		public string IntelligentCacheID { get; set; }

		[XmlIgnore]
		public string ConnectionCacheID
		{
			get { return IntelligentCacheID; }
			set { IntelligentCacheID = value; }
		}

		/// <summary>
		/// Version of the entries last loaded (or of the offline copy they were loaded from).
		/// </summary>
		public byte[] CacheVersion { get; set; }

		[XmlIgnore]
		public byte[] CachedVersion
		{
			get { return CacheVersion; }
			set { CacheVersion = value; }
		}

		/// <summary>
		/// Key of the cached entries (their version).
		/// </summary>
		[XmlIgnore]
		public byte[] CachingKey
		{
			get { return CacheVersion; }
		}

		[XmlIgnore]
		public byte[] LastVersion
		{
			get { return CacheVersion; }
			set { CacheVersion = value; }
		}

		/// <summary>
		/// Cache ID (Guid as text) of the offline copy the entries were last synchronized with.
		/// </summary>
		public string OfflineCacheId { get; set; }

		/// <summary>
		/// Key of the settings row last read (changes when the data source is reconfigured).
		/// </summary>
		public string LastConnectionKey { get; set; }

		/// <summary>
		/// The web browser extensions paired with the program on this data source (Linker): each one's key and realm.
		/// </summary>
		public List<HttpBrowserLinkerInfo> HttpBrowserLinkerList { get; set; } = new List<HttpBrowserLinkerInfo>();

		/// <summary>
		/// The pairing with this id; null when there is none.
		/// </summary>
		public HttpBrowserLinkerInfo FindHttpBrowserLinkerInfo(Guid id)
		{
			return HttpBrowserLinkerList.FirstOrDefault(info => info.Id == id);
		}

		#endregion

		#region Runtime state

		[XmlIgnore]
		public virtual bool IsLogged
		{
			get { return isLogged; }
			set { isLogged = value; }
		}

		[XmlIgnore]
		public virtual bool UserCancelled { get; set; }

		[XmlIgnore]
		public int State { get; set; }

		[XmlIgnore]
		public bool IsDisabled { get; set; }

		[XmlIgnore]
		public bool IsLoaded { get; set; }

		[XmlIgnore]
		public bool IsLocked { get; set; }

		/// <summary>
		/// The data source works from its offline copy.
		/// </summary>
		[XmlIgnore]
		public bool IsOffline { get; set; }

		[XmlIgnore]
		public bool IsGoingOnline { get; set; }

		/// <summary>
		/// A batch of changes to the entries is under way (OpenBatch ... CloseBatch, which may nest).
		/// </summary>
		[XmlIgnore]
		public bool IsInBatch
		{
			get { return batchDepth > 0; }
		}

		public void OpenBatch()
		{
			batchDepth++;
		}

		public void CloseBatch()
		{
			if (batchDepth > 0)
			{
				batchDepth--;
			}
		}

		[XmlIgnore]
		public bool HasVerifiedPromptForOfflineMode { get; set; }

		[XmlIgnore]
		public bool IsOfflineInitialized { get; set; }

		/// <summary>
		/// Schema version of the offline cache file (-1: not read yet).
		/// </summary>
		[XmlIgnore]
		public int OfflineVersion { get; set; }

		[XmlIgnore]
		public bool IsTwoFactorChecked { get; set; }

		[XmlIgnore]
		public TwoFactorInfo TwoFactorInfo { get; set; } = new TwoFactorInfo();

		/// <summary>
		/// Entry filters applied when the entries are loaded (the department given on the command line...).
		/// </summary>
		[XmlIgnore]
		public DataSourceFilter Filters
		{
			get { return filters; }
		}

		/// <summary>
		/// Key under which lists read from the data source (groups, roles, repositories) are cached: it changes when the data changes.
		/// </summary>
		[XmlIgnore]
		public string CacheKey
		{
			get
			{
				if (!string.IsNullOrEmpty(IntelligentCacheID))
				{
					return ID.ToString() + "|" + IntelligentCacheID;
				}

				return CacheVersion == null || CacheVersion.All(b => b == 0) ? null : ID + "|" + StringUtils.ByteArrayToHexString(CacheVersion);
			}
		}

		#endregion

		#region Offline

		/// <summary>
		/// The offline cache of the data source.
		/// </summary>
		[XmlIgnore]
		public DataSourceCacheEntry CachedOfflineData
		{
			get { return OfflineManager.GetOrCreateCache(this); }
		}

		/// <summary>
		/// The data source keeps its offline data itself (instead of the offline cache file).
		/// </summary>
		public virtual bool IsCustomOffline
		{
			get { return false; }
		}

		public virtual bool HasCustomOfflineData
		{
			get { return false; }
		}

		/// <summary>
		/// The user's role restricts the offline mode of this data source.
		/// </summary>
		public virtual bool HasCustomOfflineMode
		{
			get { return IsAdvancedDataSource; }
		}

		public virtual bool CanSaveOffline
		{
			get { return SupportOfflineMode && !IsCustomOffline; }
		}

		/// <summary>
		/// Offline capabilities of this data source alone (the current data source also applies its settings, see OfflineManager).
		/// </summary>
		public OfflineMode OfflineModeFlags
		{
			get { return OfflineMode & (SupportOfflineMode ? OfflineMode.Enabled : OfflineMode.None); }
		}

		/// <summary>
		/// Password of the offline cache file: the application's offline password, read once.
		/// </summary>
		[XmlIgnore]
		public SecureString OfflinePassword
		{
			get
			{
				if (offlinePassword == null)
				{
					offlinePassword = StringUtils.ToSecureString(StringUtils.FromSecureString(OfflineManager.EffectiveOfflinePassword));
				}

				return offlinePassword;
			}
		}

		/// <summary>
		/// Password of the offline cache file; null when there is none (the file is then not encrypted).
		/// </summary>
		[XmlIgnore]
		public SecureString Password
		{
			get
			{
				SecureString password = OfflinePassword;
				return password == null || password.Length == 0 ? null : password;
			}
		}

		public void ClearOfflinePassword()
		{
			offlinePassword = null;
		}

		public bool IsInOfflineMode(OfflineMode mode)
		{
			return (OfflineModeFlags & mode) == mode;
		}

		/// <summary>
		/// Entries may be changed while the data source is offline.
		/// </summary>
		public bool AllowOfflineEdit
		{
			get
			{
				DataSourceSettings settings = ConnectionHelper.Settings;
				return OfflineManager.IsInOfflineMode(this, OfflineMode.ReadWrite) && (settings == null || settings.AllowOfflineEdit);
			}
		}

		public bool IsOfflineEnabled(OfflineMode mode)
		{
			return OfflineManager.IsInOfflineMode(this, mode);
		}

		#endregion

		#region Parts

		[XmlIgnore]
		public ConnectionDataSourceBase Security
		{
			get
			{
				if (security == null)
				{
					security = CreateSecurity();
					security.Parent = this;
				}

				return security;
			}
		}

		[XmlIgnore]
		public DataSourceBase2 Log
		{
			get
			{
				if (log == null)
				{
					log = CreateLog();
					log.Parent = this;
				}

				return log;
			}
		}

		[XmlIgnore]
		public AttachmentDataSourceBase Attachment
		{
			get
			{
				if (attachment == null)
				{
					attachment = CreateAttachment();
					attachment.Parent = this;
				}

				return attachment;
			}
		}

		[XmlIgnore]
		public RepositoryBase Todo
		{
			get
			{
				if (todo == null)
				{
					todo = CreateSessionInfo();
					todo.Parent = this;
				}

				return todo;
			}
		}

		protected virtual ConnectionDataSourceBase CreateSecurity()
		{
			return CreateLogger();
		}

		protected virtual ConnectionDataSourceBase CreateLogger()
		{
			return new ConnectionDataSourceBase();
		}

		protected virtual DataSourceBase2 CreateLog()
		{
			return CreateDialectProvider();
		}

		protected virtual DataSourceBase2 CreateDialectProvider()
		{
			return new DisabledLogDataSource();
		}

		protected virtual AttachmentDataSourceBase CreateAttachment()
		{
			return CreateSchemaBuilder();
		}

		protected virtual AttachmentDataSourceBase CreateSchemaBuilder()
		{
			return new AttachmentDataSourceBase();
		}

		protected virtual RepositoryBase CreateSessionInfo()
		{
			return CreateTypeMapper();
		}

		protected virtual RepositoryBase CreateTypeMapper()
		{
			return new RepositoryBase();
		}

		protected virtual CommandBuilder CreateRuntimeInfo()
		{
			return CreateSharedStore();
		}

		protected virtual CommandBuilder CreateSharedStore()
		{
			return CreateCommandBuilder();
		}

		protected virtual CommandBuilder CreateCommandBuilder()
		{
			return new CommandBuilder();
		}

		#endregion

		#region Connection and login

		/// <summary>
		/// Prepares the data source before its entries are loaded: upgrades the schema when it is out of date.
		/// </summary>
		public virtual bool Initialize()
		{
			if (IsUpgradeRequired)
			{
				return Upgrade(false, null);
			}

			return true;
		}

		public virtual bool Upgrade(bool silent, IUpgradeLogger logger = null)
		{
			return true;
		}

		public virtual bool ShouldPromptForSave(bool isOnline, IUpgradeLogger logger = null)
		{
			return false;
		}

		public virtual bool IsAvailable()
		{
			return PingServer();
		}

		/// <summary>
		/// Checks that the data source is configured well enough to be opened.
		/// </summary>
		public virtual bool Validate()
		{
			return IsAvailable();
		}

		public virtual bool TryConnect()
		{
			if (IsLogged)
			{
				return true;
			}

			return TryAutoLogin();
		}

		public virtual bool TryAutoLogin()
		{
			return true;
		}

		public virtual void Connect()
		{
			if (TryConnect())
			{
				State = ConnectedState;
			}
		}

		public virtual void Disconnect()
		{
			if (SupportLogOff && IsLogged)
			{
				Logoff(false);
			}

			State = DisconnectedState;
		}

		public virtual void Logoff(bool resetCredentials = true)
		{
			IsLogged = false;
			if (resetCredentials)
			{
				ClearCredentials();
			}
		}

		public virtual void ResetLogin()
		{
			ClearCredentials();
		}

		public virtual void ClearCredentials()
		{
		}

		public virtual void ClearSavedPassword()
		{
		}

		/// <summary>
		/// Asks the password of the data source when it is not saved; false when the user cancels.
		/// </summary>
		public virtual bool AskPassword()
		{
			return !UserCancelled;
		}

		public virtual bool ValidateTwoFactor()
		{
			if (!UseTwoFactor)
			{
				return true;
			}

			return IsTwoFactorVerified();
		}

		public virtual bool IsTwoFactorVerified()
		{
			return !UseTwoFactor || IsTwoFactorChecked;
		}

		public virtual void SetSecurityToken(string token)
		{
			OverrideApplier.SecurityToken = token;
		}

		public virtual bool PingServer()
		{
			return true;
		}

		public bool PingOnline()
		{
			return PingServer();
		}

		public virtual void ClearServerInfoCache()
		{
		}

		public virtual void ReloadAccountInfo()
		{
		}

		public virtual bool Register()
		{
			return true;
		}

		public virtual void SaveState()
		{
		}

		/// <summary>
		/// Suspends automatic refreshes until ReleaseLockNextRefresh. The program refreshes a data source only
		/// when asked, so there is no automatic refresh to hold back.
		/// </summary>
		public void LockNextRefresh()
		{
		}

		public void ReleaseLockNextRefresh()
		{
		}

		/// <summary>
		/// Starts a batch of changes (refreshes wait until EndUpdate).
		/// </summary>
		public void BeginUpdate()
		{
			LockNextRefresh();
		}

		public void EndUpdate()
		{
			ReleaseLockNextRefresh();
		}

		/// <summary>
		/// Security values of the current user (kept with the offline security information).
		/// </summary>
		public string[] GetSecurityValues()
		{
			return securityValues ?? new string[0];
		}

		public void SetSecurityValues(string[] values)
		{
			securityValues = values;
		}

		public void Lock()
		{
			IsLocked = true;
		}

		public virtual void LockIfAllowed()
		{
		}

		public virtual string BuildVersionSummary()
		{
			return "Version [" + DatabaseVersion.ToString(CultureInfo.InvariantCulture) + "]";
		}

		/// <summary>
		/// Path of the file the data source is stored in (empty when it is not a file).
		/// </summary>
		public virtual string GetFileName()
		{
			return string.Empty;
		}

		public virtual void Dispose()
		{
		}

		#endregion

		#region Settings of the data source (DataSourceSettings)

		public DataSourceSettings LoadSettings()
		{
			return LoadDataSourceSettings();
		}

		public virtual DataSourceSettings LoadDataSourceSettings()
		{
			return GetDataSourceSettings();
		}

		public virtual DataSourceSettings GetDataSourceSettings()
		{
			return new DataSourceSettings();
		}

		public virtual void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
		{
		}

		public void ApplySettings(DataSourceSettings settings)
		{
			SaveDataSourceSettings(settings);
		}

		public virtual DataSourceSettingHistoryEntity[] GetSettingHistory()
		{
			return new DataSourceSettingHistoryEntity[0];
		}

		public virtual bool IsConnectionStringChanged()
		{
			return false;
		}

		public virtual List<string> GetEnabledFeatures()
		{
			return enabledFeatures;
		}

		public virtual void SetEnabledFeatures(List<string> features)
		{
			enabledFeatures = features ?? new List<string>();
		}

		#endregion

		#region Entries

		public virtual Connection[] GetConnections()
		{
			return LoadConnections();
		}

		public virtual Connection[] LoadConnections()
		{
			return new Connection[0];
		}

		public virtual Connection[] GetSecureGroupConnections()
		{
			return new Connection[0];
		}

		public Connection[] GetSecureConnections()
		{
			return GetSecureGroupConnections();
		}

		public virtual string GetConnectionData(int connectionID)
		{
			return null;
		}

		/// <summary>
		/// Clear-text password of an entry when the data source keeps it (ClearTextPasswordMode.DataSource).
		/// </summary>
		public virtual string GetClearTextPassword(Connection connection)
		{
			return null;
		}

		/// <summary>
		/// Saves an entry: adds it, or replaces the one with its ID (AddConnection).
		/// </summary>
		public virtual bool? SaveConnection(Connection connection)
		{
			return AddConnection(connection);
		}

		public virtual bool? AddConnection(Connection connection)
		{
			return false;
		}

		public virtual bool? AppendConnection(Connection connection)
		{
			return AddConnection(connection);
		}

		public bool? Save(Connection connection)
		{
			return SaveConnection(connection);
		}

		public virtual bool SaveConnections(Connection[] connections)
		{
			if (connections == null)
			{
				return true;
			}

			bool saved = true;
			foreach (Connection connection in connections)
			{
				saved &= SaveConnection(connection) != false;
			}

			return saved;
		}

		/// <summary>
		/// Stores entries applied to the data source (imported or restored from a backup).
		/// </summary>
		public virtual void ApplyConnections(Connection[] connections)
		{
			SaveConnections(connections);
			IsLoaded = true;
		}

		public virtual bool DeleteConnection(Connection connection)
		{
			return false;
		}

		public virtual bool DeleteConnectionById(int id)
		{
			return false;
		}

		public virtual bool DeleteConnections(Connection[] connections)
		{
			if (connections == null)
			{
				return true;
			}

			bool deleted = true;
			foreach (Connection connection in connections)
			{
				deleted &= DeleteConnection(connection);
			}

			return deleted;
		}

		public virtual bool? RemoveConnection(Connection connection)
		{
			return DeleteConnection(connection);
		}

		/// <summary>
		/// Gives new IDs to entries copied into the data source.
		/// </summary>
		public virtual Connection[] AssignNewIds(Connection[] connections)
		{
			if (connections == null)
			{
				return null;
			}

			foreach (Connection connection in connections)
			{
				connection.ID = Guid.NewGuid();
			}

			return connections;
		}

		public virtual DataSource2 CreatePrivateVaultDataSource()
		{
			return null;
		}

		/// <summary>
		/// Saves the user's entry overrides (user specific settings).
		/// </summary>
		public virtual void SaveConnectionOverride(string data)
		{
			SaveOverrideData(data);
		}

		public virtual void SaveOverrideData(string innerXml)
		{
		}

		public void SaveUserOverrides(string overrides)
		{
			SaveConnectionOverride(overrides);
		}

		public virtual void ExecuteRemoteCommandBatch(RemoteCommandBatch input)
		{
		}

		public virtual TResult ExecuteRemoteCommand<TResult, TInput>(string commandId, ConnectionInfoEntity connection, TInput commandInput)
		{
			return default(TResult);
		}

		#endregion

		#region Cache

		/// <summary>
		/// Forgets what was loaded, so that the next load reads every entry.
		/// </summary>
		public virtual void ClearCache()
		{
			IntelligentCacheID = null;
			CacheVersion = EmptyVersion;
			IsLoaded = false;
		}

		public virtual bool IsCacheOutdated()
		{
			return IsConnectionCacheStale();
		}

		public virtual bool IsConnectionCacheStale()
		{
			return false;
		}

		public virtual bool IsIntelligentCacheOutdated()
		{
			return IsSessionVersionStale();
		}

		public virtual bool IsSessionVersionStale()
		{
			return IsSessionCacheStale();
		}

		public virtual bool IsSessionCacheStale()
		{
			return false;
		}

		public bool ArrayEquals(byte[] version)
		{
			return IsCachedVersion(version);
		}

		public bool IsCachedVersion(byte[] version)
		{
			byte[] cached = CacheVersion;
			if (version == null || cached == null)
			{
				return version == cached;
			}

			return version.SequenceEqual(cached);
		}

		protected static bool IsEmptyCacheID(byte[] cacheID)
		{
			return cacheID == null || cacheID.Length == 0;
		}

		/// <summary>
		/// Value of a cache ID for a database parameter (DBNull when empty).
		/// </summary>
		protected static object ToCacheParameter(byte[] cacheID)
		{
			if (IsEmptyCacheID(cacheID))
			{
				return DBNull.Value;
			}

			return cacheID;
		}

		protected static object ToCacheParameter(string cacheID)
		{
			return ToCacheParameter(FromHex(cacheID));
		}

		/// <summary>
		/// Cache ID read from a database value (rowversion bytes, or its text).
		/// </summary>
		protected static byte[] ToCacheID(object value)
		{
			if (value == null || value == DBNull.Value)
			{
				return EmptyCacheID;
			}

			byte[] bytes = value as byte[];
			if (bytes != null)
			{
				return bytes;
			}

			if (value is long)
			{
				byte[] result = BitConverter.GetBytes((long)value);
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(result);
				}

				return result;
			}

			return FromHex(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Cache ID of a version number (a database subclass gives the byte order of its server).
		/// </summary>
		public virtual byte[] SerializeUInt64(object value)
		{
			return ToCacheID(value);
		}

		public virtual object DeserializeUInt64(byte[] value)
		{
			return value;
		}

		private static byte[] FromHex(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return EmptyCacheID;
			}

			if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				text = text.Substring(2);
			}

			if (text.Length % 2 != 0)
			{
				return EmptyCacheID;
			}

			byte[] result = new byte[text.Length / 2];
			for (int i = 0; i < result.Length; i++)
			{
				byte value;
				if (!byte.TryParse(text.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
				{
					return EmptyCacheID;
				}

				result[i] = value;
			}

			return result;
		}

		#endregion

		#region Entry lists

		/// <summary>
		/// Removes the entry with the ID of the given one from the list: its former index, -1 when it was not there.
		/// </summary>
		public static int FindConnectionIndex(List<Connection> connections, Connection connection)
		{
			if (connections == null || connection == null)
			{
				return -1;
			}

			int index = connections.FindIndex(c => c != null && c.ID == connection.ID);
			if (index >= 0)
			{
				connections.RemoveAt(index);
			}

			return index;
		}

		public static bool ContainsConnection(List<Connection> connections, Connection connection)
		{
			return FindConnectionIndex(connections, connection) >= 0;
		}

		public static bool ExistsAlready(List<Connection> connections, Connection connection)
		{
			return FindConnectionIndex(connections, connection) >= 0;
		}

		public static void RemoveConnectionFromList(List<Connection> connections, Connection connection)
		{
			FindConnectionIndex(connections, connection);
		}

		/// <summary>
		/// Replaces the entry with the same ID, or adds the entry; true when it was added.
		/// </summary>
		public static bool AddOrUpdateConnection(List<Connection> connections, Connection connection)
		{
			int index = FindConnectionIndex(connections, connection);
			if (index >= 0)
			{
				connections.Insert(index, connection);
				return false;
			}

			connections.Add(connection);
			return true;
		}

		/// <summary>
		/// True when the file exists and the destination is another path.
		/// </summary>
		public static bool IsCopyRequired(string source, string destination)
		{
			if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(destination) || !System.IO.File.Exists(source))
			{
				return false;
			}

			return !string.Equals(System.IO.Path.GetFullPath(source), System.IO.Path.GetFullPath(destination), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Copies the file of a data source into another folder (the data source's subclass sets Source and Destination).
		/// </summary>
		public abstract class FileOperationBase
		{
			protected FileOperationBase(DataSource2 dataSource)
			{
				Datasource = dataSource;
			}

			public DataSource2 Datasource { get; private set; }

			public string Source { get; set; }

			public string Destination { get; set; }

			public bool FileExists
			{
				get { return !string.IsNullOrEmpty(Destination) && System.IO.File.Exists(Destination); }
			}

			public virtual void ExecuteCopy()
			{
			}
		}

		#endregion

		#region Copy

		/// <summary>
		/// Copies the settings of this data source to another one (not its ID).
		/// </summary>
		public virtual void CopyTo(DataSource2 dataSource)
		{
			CopyDataSource(dataSource);
		}

		public virtual void CopyDataSource(DataSource2 targetDataSource)
		{
			CopySettingsTo(targetDataSource);
		}

		/// <summary>
		/// Fills the settings left empty with their defaults.
		/// </summary>
		public virtual void EnsureDefaults()
		{
		}

		public virtual void CopySettingsTo(DataSource2 serv)
		{
			if (serv == null)
			{
				return;
			}

			serv.Name = Name;
			serv.Description = Description;
			serv.RepositoryID = RepositoryID;
			serv.AlwaysAskForPassword = AlwaysAskForPassword;
			serv.PromptForOfflineMode = PromptForOfflineMode;
			serv.AutoGoOffline = AutoGoOffline;
			serv.OfflineMode = OfflineMode;
			serv.SessionCachingType = SessionCachingType;
			serv.PingOnlineMethod = PingOnlineMethod;
			serv.ClearTextPasswordMode = ClearTextPasswordMode;
			serv.DisableRevealPassword = DisableRevealPassword;
			serv.UseTwoFactor = UseTwoFactor;
			serv.AutoRefreshInterval = AutoRefreshInterval;
			serv.OnlineBackupDataSourceName = OnlineBackupDataSourceName;
			serv.BackupConnectionType = BackupConnectionType;
		}

		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// The application settings (AppConfig.ActionQueueSettings): options, registration, the configured data
	/// sources and the user's lists. Saved as XML in the settings file that AppPaths names; passwords are
	/// kept encrypted.
	/// </summary>
	[Serializable]
	[XmlRoot("ApplicationSettings")]
	public class ApplicationSettings
	{
		private const string ProtectionKey = "Daldevel.RemoteDesktopManager.ApplicationSettings";

		public ApplicationSettings()
		{
			DataSourceList = new List<DataSource2>();
			DataSourceLocation = DataSourceLocation.Local;
			DebugLevel = 0;
			LocalLogRecord = LocalLogRecordType.FileOnly;
			LogConnection = LogConnectionType.Deactivated;
			ApplicationLogPath = string.Empty;
			DefaultImagePath = string.Empty;
			DefaultTemplatePath = string.Empty;
			DefaultPlayList = string.Empty;
			DuplicateEntrySuffix = " - Copy";
			QuickConnectPrefix = string.Empty;
			QuickConnect = new List<string>();
			QuickConnectMaxItem = 10;
			MRUMaxItem = 10;
			MultiOpenConnectionWarning = true;
			MultiOpenConnectionWarningCount = 10;
			BatchOpenWaitInterval = 0;
			ClearClipboardDelay = 30;
			CheckOpenedConnectionOnClose = true;
			PlayListConfirmationAtStartup = true;
			UseDefaultRegistration = true;
			UseDefaultSort = true;
			RegistrationName = string.Empty;
			RegistrationSerial = string.Empty;
			RegistrationEmail = string.Empty;
			StandardRegistrationEmail = string.Empty;
			ErrorName = string.Empty;
			ErrorEmail = string.Empty;
			ErrorCompany = string.Empty;
			RDMOUrl = "https://online.daldevel.com";
			RDMOUserName = string.Empty;
			SafeRDMOPassword = string.Empty;
			RDMOServiceType = RDMOServiceType.WebApi;
			OfflineEngineType = OfflineEngineType.Standard;
			UseSQLConnection = true;
			OfflineSecurity = OfflineSecurity.None;
			SafeOfflinePassword = string.Empty;
			EnableOfflineReadWriteLocks = true;
			ForceLocalhostWithDynamicPort = DefaultBoolean.False;
			RDPDisplayMode = ConnectionDisplayMode.Default;
			DefaultProxy = new ProxySettings();
			DeleteOnStartUp = new List<string>();
			ExcludedTypes = new List<string>();
			Variables = new List<OptionVariable>();
			CustomInstallationPathList = new List<CustomInstallationPath>();
			ExecutableOverrideList = new List<CustomInstallationPath>();
			Templates = new SortableList<Connection>();
		}

		#region Data sources

		/// <summary>
		/// The configured data sources.
		/// </summary>
		public List<DataSource2> DataSourceList { get; set; }

		/// <summary>
		/// Id of the user's personal data source (DataSourceProxy.CreatePersonalDataSource).
		/// </summary>
		public Guid PersonalDataSourceID { get; set; }

		[XmlIgnore]
		public DataSource2[] DataSources
		{
			get { return DataSourceList.Where(d => d != null).ToArray(); }
		}

		public DataSourceLocation DataSourceLocation { get; set; }

		#endregion

		#region Logs and debugging

		/// <summary>
		/// 0 writes no debug log; 1 writes errors and general messages; 2 adds the debug messages of every
		/// area; 3 writes everything.
		/// </summary>
		public int DebugLevel { get; set; }

		public string ApplicationLogPath { get; set; }

		public LocalLogRecordType LocalLogRecord { get; set; }

		public LogConnectionType LogConnection { get; set; }

		public bool DisableStackTrace { get; set; }

		public bool IsDebugLevelEnabled(DebugLevel level)
		{
			return DebugLevel >= RequiredLevel(level);
		}

		public bool HasDebugLevel(DebugLevel level)
		{
			return IsDebugLevelEnabled(level);
		}

		public bool IsLevelEnabled(DebugLevel level)
		{
			return IsDebugLevelEnabled(level);
		}

		public bool DebugOptionsEnabled(DebugLevel level)
		{
			return IsDebugLevelEnabled(level);
		}

		private static int RequiredLevel(DebugLevel level)
		{
			int value = (int)level;
			if (value < (int)Daldevel.RemoteDesktopManager.DebugLevel.Debug)
			{
				return 1;
			}

			if (value < (int)Daldevel.RemoteDesktopManager.DebugLevel.Verbose)
			{
				return 2;
			}

			return 3;
		}

		#endregion

		#region Registration

		public string RegistrationName { get; set; }

		public string RegistrationSerial { get; set; }

		public string RegistrationEmail { get; set; }

		public string StandardRegistrationEmail { get; set; }

		/// <summary>
		/// The registration is the one of this installation (not a shared one, whose serial is not logged).
		/// </summary>
		public bool UseDefaultRegistration { get; set; }

		public string ErrorName { get; set; }

		public string ErrorEmail { get; set; }

		public string ErrorCompany { get; set; }

		#endregion

		#region Remote Desktop Manager Online

		public string RDMOUrl { get; set; }

		public string RDMOUserName { get; set; }

		public string SafeRDMOPassword { get; set; }

		[XmlIgnore]
		public string RDMOPassword
		{
			get { return UnprotectValue(SafeRDMOPassword); }
			set { SafeRDMOPassword = ProtectValue(value); }
		}

		public bool RDMOAutomaticSignIn { get; set; }

		/// <summary>Refresh the list of the Remote Desktop Manager Online data sources shortly after the start.</summary>
		public bool RDMOSyncDataSources { get; set; }

		public RDMOServiceType RDMOServiceType { get; set; }

		public bool DisableInternetCheck { get; set; }

		#endregion

		#region Offline

		public OfflineEngineType OfflineEngineType { get; set; }

		public OfflineSecurity OfflineSecurity { get; set; }

		public string SafeOfflinePassword { get; set; }

		[XmlIgnore]
		public SecureString OfflinePassword
		{
			get { return StringUtils.ToSecureString(UnprotectValue(SafeOfflinePassword)); }
			set { SafeOfflinePassword = ProtectValue(StringUtils.FromSecureString(value)); }
		}

		public bool PromptForOfflineAccess { get; set; }

		public bool UseCurrentDirectoryForOffline { get; set; }

		public bool DisableOfflineMultiThread { get; set; }

		public bool EnableOfflineReadWriteLocks { get; set; }

		public bool AllowNonUpgradedDataSource { get; set; }

		public bool DisableMultiThreadLoading { get; set; }

		/// <summary>
		/// SQL data sources open a connection of their own client library (MySQL) rather than OLE DB.
		/// </summary>
		public bool UseSQLConnection { get; set; }

		/// <summary>
		/// Files to delete the next time the program starts.
		/// </summary>
		public List<string> DeleteOnStartUp { get; set; }

		#endregion

		#region Opening sessions

		public bool AllowMultipleConnectionPerSession { get; set; }

		public bool ReconnectOnDoubleClick { get; set; }

		public bool OpenSessionShortcutSilent { get; set; }

		public bool ClearFilterOnOpenConnection { get; set; }

		public bool CheckOpenedConnectionOnClose { get; set; }

		public bool MultiOpenConnectionWarning { get; set; }

		public int MultiOpenConnectionWarningCount { get; set; }

		/// <summary>
		/// Seconds to wait between the sessions of a batch.
		/// </summary>
		public int BatchOpenWaitInterval { get; set; }

		public bool RDPOpenPromptCredentialHandleByHost { get; set; }

		public ConnectionDisplayMode RDPDisplayMode { get; set; }

		public int RDPDisplayMonitor { get; set; }

		public DefaultBoolean ForceLocalhostWithDynamicPort { get; set; }

		public bool DefaultOpenEmbedded { get; set; }

		public FtpApplication DefaultFtpApplication { get; set; }

		public WebBrowserApplication DefaultLogMeInApplication { get; set; }

		public VNCType DefaultVNCApplication { get; set; }

		public WebBrowserApplication DefaultWebBrowserApplication { get; set; }

		public bool EnableActionQueue { get; set; }

		/// <summary>
		/// Typing macros are typed key by key even into the sessions that can take the whole text at once.
		/// </summary>
		public bool DisableTypingMacroOptimization { get; set; }

		/// <summary>
		/// Seconds before a copied password is cleared from the clipboard.
		/// </summary>
		public int ClearClipboardDelay { get; set; }

		/// <summary>
		/// Seconds to wait at start before the data source is loaded.
		/// </summary>
		public int StartupDelay { get; set; }

		public bool AutoLockOnStandby { get; set; }

		public bool AutoLockOnWindowsLock { get; set; }

		#endregion

		#region Lists

		public List<string> QuickConnect { get; set; }

		public int QuickConnectMaxItem { get; set; }

		public string QuickConnectPrefix { get; set; }

		public int MRUMaxItem { get; set; }

		public string DefaultPlayList { get; set; }

		public bool PlayListConfirmationAtStartup { get; set; }

		public bool UseCurrentDirectoryForPlayList { get; set; }

		public string DuplicateEntrySuffix { get; set; }

		public bool UseDefaultSort { get; set; }

		public SortableList<Connection> Templates { get; set; }

		/// <summary>
		/// Ids of the entry types the user hid.
		/// </summary>
		public List<string> ExcludedTypes { get; set; }

		public bool IsTypeExcluded(string typeId)
		{
			return !string.IsNullOrEmpty(typeId) && ExcludedTypes.Any(t => string.Equals(t, typeId, StringComparison.OrdinalIgnoreCase));
		}

		public List<OptionVariable> Variables { get; set; }

		[XmlIgnore]
		public OptionVariable[] VariablesArray
		{
			get { return Variables.ToArray(); }
		}

		public List<CustomInstallationPath> CustomInstallationPathList { get; set; }

		[XmlIgnore]
		public CustomInstallationPath[] CustomInstallationPathArray
		{
			get { return CustomInstallationPathList.ToArray(); }
		}

		public List<CustomInstallationPath> ExecutableOverrideList { get; set; }

		[XmlIgnore]
		public CustomInstallationPath[] ExecutableOverrideArray
		{
			get { return ExecutableOverrideList.ToArray(); }
		}

		/// <summary>
		/// The saved smart searches.
		/// </summary>
		public List<SearchItemParameters> SavedSearchItemParametersList { get; set; } = new List<SearchItemParameters>();

		[XmlIgnore]
		public SearchItemParameters[] SavedSearchItemParametersArray
		{
			get { return SavedSearchItemParametersList.ToArray(); }
		}

		/// <summary>
		/// The style sheets of the entry reports.
		/// </summary>
		public List<ReportSetting> Reports { get; set; } = new List<ReportSetting>();

		[XmlIgnore]
		public ReportSetting[] ReportsArray
		{
			get { return Reports.ToArray(); }
		}

		/// <summary>
		/// Ids of the entry notifications the user ignores.
		/// </summary>
		public List<string> IgnoredNotificationList { get; set; } = new List<string>();

		#endregion

		#region Folders and proxy

		public string DefaultImagePath { get; set; }

		public string DefaultTemplatePath { get; set; }

		public ProxySettings DefaultProxy { get; set; }

		#endregion

		#region Options of the sessions and the views

		public bool AllowTabArrangement { get; set; } = true;

		public bool AllowTabUndocking { get; set; } = true;

		public bool ShowTabsOnUndockedWindows { get; set; } = true;

		public bool DisableFooterMac { get; set; }

		public bool DisableRibbonMac { get; set; }

		public bool DisableAppleScript { get; set; }

		public bool DisableExecuteTypingMacroBalloon { get; set; }

		public bool UseOpenGL { get; set; }

		public bool ARDUseOpenGL { get; set; }

		public bool VNCUseOpenGL { get; set; }

		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode { get; set; }

		public RDPEngineMac EngineMac { get; set; }

		public FreeRDPCodecLevel FreeRDPCodecLevel { get; set; }

		public FreeRDPGatewayTransport FreeRDPGatewayTransport { get; set; }

		/// <summary>
		/// The RDP client the RDP entries open with, instead of the one found in the applications folder.
		/// </summary>
		public string RDPApplicationPathOverride { get; set; } = string.Empty;

		/// <summary>
		/// The folders of the outside applications (ApplicationInfo2.OptionPropertyName); empty for their default folder.
		/// </summary>
		public string RDPInstallationPath { get; set; } = string.Empty;

		public string SkypeInstallationPath { get; set; } = string.Empty;

		public HostValue SelectHostByOptionMac { get; set; }

		public ScreenConnectVersion ScreenConnectVersion { get; set; }

		public RemoteCommandMode RemoteToolsMode { get; set; }

		public string RemoteToolsCustomProxyServerHost { get; set; } = string.Empty;

		public int RemoteToolsCustomProxyServerPort { get; set; }

		public PingConnectionMethod PingConnectionMethod { get; set; }

		/// <summary>
		/// How long a check that a host answers waits, in milliseconds.
		/// </summary>
		public int PingTimeout { get; set; } = 2000;

		public int ServicesSearchTimeout { get; set; } = 30;

		public int CommandLineCodePage { get; set; }

		public int KeePassDelay { get; set; } = 500;

		public int LogMeInProcessTime { get; set; } = 5000;

		public int MRUPasswordPatternMaxItem { get; set; } = 10;

		public CloneOptions CopyOptionParameters { get; set; } = new CloneOptions();

		public bool CopyOptionResolveVariables { get; set; }

		public string[] ConnectionStatusReportSelectedStatusIDs { get; set; } = new string[0];

		public bool EnsurePasswordVaultManagerPresent { get; set; }

		public bool UseSecretServerLegacyInterface { get; set; }

		public string GoogleAuthenticatorAccountNameOverride { get; set; } = string.Empty;

		public int NotificationExpiringDays { get; set; } = 30;

		public int NotificationExpiringPassportDays { get; set; } = 90;

		public int NotificationExpiringSoftwareRenewalDays { get; set; } = 30;

		public int NotificationExpiringWarrantyDays { get; set; } = 30;

		public AutoUpdateType CheckForUpdateType { get; set; }

		/// <summary>
		/// The address of the update feed (a Sparkle appcast).
		/// </summary>
		public string UpdateFeedUrl { get; set; }

		public bool CheckForUpdateIncludeBeta { get; set; }

		#endregion

		#region Web browser extension

		/// <summary>
		/// The link with the web browser extension (Linker) is not started.
		/// </summary>
		public bool DisableHttpLinker { get; set; }

		/// <summary>
		/// The link offers the entries of the current data source only, not those of the private vault.
		/// </summary>
		public bool DisableHttpLinkerPrivateVault { get; set; }

		/// <summary>
		/// The port on 127.0.0.1 the link listens on.
		/// </summary>
		public int BrowserExtensionPort { get; set; } = 19443;

		#endregion

		#region Protection of stored passwords

		internal static string ProtectValue(string value)
		{
			return string.IsNullOrEmpty(value) ? string.Empty : SecurityContext.EncryptString(value, ProtectionKey);
		}

		internal static string UnprotectValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			try
			{
				return SecurityContext.DecryptString(value, ProtectionKey);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.WriteDebugLog("Unable to read a stored password: " + ex.Message, Daldevel.RemoteDesktopManager.DebugLevel.Security, false);
				return string.Empty;
			}
		}

		#endregion

		/// <summary>
		/// Fills the lists that an older or hand-written file left out.
		/// </summary>
		internal void Normalize()
		{
			DataSourceList = DataSourceList ?? new List<DataSource2>();
			if (PersonalDataSourceID == Guid.Empty)
			{
				PersonalDataSourceID = Guid.NewGuid();
			}

			QuickConnect = QuickConnect ?? new List<string>();
			DeleteOnStartUp = DeleteOnStartUp ?? new List<string>();
			ExcludedTypes = ExcludedTypes ?? new List<string>();
			Variables = Variables ?? new List<OptionVariable>();
			CustomInstallationPathList = CustomInstallationPathList ?? new List<CustomInstallationPath>();
			ExecutableOverrideList = ExecutableOverrideList ?? new List<CustomInstallationPath>();
			Templates = Templates ?? new SortableList<Connection>();
			DefaultProxy = DefaultProxy ?? new ProxySettings();
		}
	}
}

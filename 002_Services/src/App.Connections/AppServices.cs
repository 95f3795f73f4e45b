using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The program's own services, created once by the start. The user-facing ones (dialogs, session
	/// service, play list...) take their console form: messages are written out, questions are read from
	/// standard input. Several names lead to the same object where the callers use one service under two names.
	/// </summary>
	public static class AppServices
	{
		#region Fields

		private static readonly DialogService dialogs = new DialogService();
		private static readonly ApplicationConfiguration configuration = new ApplicationConfiguration();
		private static readonly ErrorLogService errorLogger = new ErrorLogService();
		private static readonly ErrorReportService errorReporter = new ErrorReportService();
		private static readonly SessionService sessionService = new SessionService();
		private static readonly AutoUpdateService autoUpdater = new AutoUpdateService();
		private static readonly ProfilerService profiler = new ProfilerService();
		private static readonly ConnectionOpenerService connectionOpener = new ConnectionOpenerService();
		private static readonly PermissionService permissions = new PermissionService();
		private static readonly ActivePlayListService activePlayList = new ActivePlayListService();
		private static readonly PathFormattingService pathFormatting = new PathFormattingService();
		private static readonly ConnectivityService connectivity = new ConnectivityService();
		private static readonly ApplicationLocatorService applicationLocator = new ApplicationLocatorService();
		private static readonly ComparisonService comparison = new ComparisonService();
		private static readonly CultureFormatService currentCulture = new CultureFormatService();
		private static readonly DisplayService displayService = new DisplayService();
		private static readonly EncryptionService encryption = new EncryptionService();
		private static readonly CryptoService crypto = new CryptoService();
		private static readonly ManagerFacade2 manager = new ManagerFacade2();
		private static readonly SecurityService security = new SecurityService();
		private static readonly LicensingService licensing = new LicensingService();
		private static readonly MailClientService mailClient = new MailClientService();
		private static readonly SecurityProviderCatalog providers = new SecurityProviderCatalog();
		private static readonly SessionAddOnCatalog sessionAddOns = new SessionAddOnCatalog();
		private static readonly VpnAddOnCatalog vpnAddOns = new VpnAddOnCatalog();
		private static readonly SessionToolCatalog sessionTools = new SessionToolCatalog();
		private static readonly StatusBarService statusBar = new StatusBarService();
		private static readonly StorageKeys storageKeys = new StorageKeys();
		private static readonly UiStateService uiState = new UiStateService();
		private static readonly VaultService vaultService = new VaultService();
		private static readonly TerminalFactoryService terminalFactory = new TerminalFactoryService();
		private static readonly ImageEncoderService imageEncoder = new ImageEncoderService();

		#endregion

		#region Properties

		public static DialogService Dialogs
		{
			get { return dialogs; }
		}

		/// <summary>
		/// The application settings (AppConfig) as an object.
		/// </summary>
		public static ApplicationConfiguration Configuration
		{
			get { return configuration; }
		}

		public static ErrorLogService ErrorLogger
		{
			get { return errorLogger; }
		}

		public static ErrorReportService ErrorReporter
		{
			get { return errorReporter; }
		}

		public static SessionService SessionService
		{
			get { return sessionService; }
		}

		public static AutoUpdateService AutoUpdater
		{
			get { return autoUpdater; }
		}

		public static ProfilerService Profiler
		{
			get { return profiler; }
		}

		/// <summary>
		/// The tracer is the profiler under another name.
		/// </summary>
		public static ProfilerService Tracer
		{
			get { return profiler; }
		}

		public static ConnectionOpenerService ConnectionOpener
		{
			get { return connectionOpener; }
		}

		/// <summary>
		/// The application information built from the program's assembly (the same object as ApplicationHost.Application).
		/// </summary>
		public static ApplicationInfo AppInfo
		{
			get { return ApplicationHost.Application; }
		}

		public static ApplicationInfo AssemblyInfo
		{
			get { return ApplicationHost.Application; }
		}

		public static ApplicationInfo VersionInfo
		{
			get { return ApplicationHost.Application; }
		}

		public static PermissionService Permissions
		{
			get { return permissions; }
		}

		public static ActivePlayListService ActivePlayList
		{
			get { return activePlayList; }
		}

		public static PathFormattingService PathFormatting
		{
			get { return pathFormatting; }
		}

		public static ConnectivityService Connectivity
		{
			get { return connectivity; }
		}

		public static ApplicationLocatorService ApplicationLocator
		{
			get { return applicationLocator; }
		}

		public static ComparisonService Comparison
		{
			get { return comparison; }
		}

		public static CultureFormatService CurrentCulture
		{
			get { return currentCulture; }
		}

		public static DisplayService DisplayService
		{
			get { return displayService; }
		}

		public static EncryptionService Encryption
		{
			get { return encryption; }
		}

		public static CryptoService Crypto
		{
			get { return crypto; }
		}

		public static IManagerService Manager
		{
			get { return manager; }
		}

		public static SecurityService Security
		{
			get { return security; }
		}

		/// <summary>
		/// Licensing, registration, subscription and evaluation are one licence check (see Edition).
		/// </summary>
		public static LicensingService Licensing
		{
			get { return licensing; }
		}

		public static LicensingService Registration
		{
			get { return licensing; }
		}

		public static LicensingService Subscription
		{
			get { return licensing; }
		}

		public static LicensingService Evaluation
		{
			get { return licensing; }
		}

		public static MailClientService MailClient
		{
			get { return mailClient; }
		}

		public static SecurityProviderCatalog Providers
		{
			get { return providers; }
		}

		public static SessionAddOnCatalog SessionAddOns
		{
			get { return sessionAddOns; }
		}

		public static VpnAddOnCatalog VpnAddOns
		{
			get { return vpnAddOns; }
		}

		public static SessionToolCatalog SessionTools
		{
			get { return sessionTools; }
		}

		public static StatusBarService StatusBar
		{
			get { return statusBar; }
		}

		public static StorageKeys StorageKeys
		{
			get { return storageKeys; }
		}

		public static UiStateService UiState
		{
			get { return uiState; }
		}

		public static VaultService VaultService
		{
			get { return vaultService; }
		}

		public static TerminalFactoryService TerminalFactory
		{
			get { return terminalFactory; }
		}

		public static ImageEncoderService ImageEncoder
		{
			get { return imageEncoder; }
		}

		#endregion
	}
}

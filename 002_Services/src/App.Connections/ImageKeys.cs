namespace App.Connections
{
	/// <summary>
	/// Keys of the program's images (ImageLoader.LoadImage).
	/// </summary>
	public static class ImageKeys
	{
		public const string AdsenseLarge = "AdsenseLarge";

		public const string AmazonLarge = "AmazonLarge";

		public const string AolLarge = "AolLarge";

		public const string AppleLarge = "AppleLarge";

		public const string BankofAmericaLarge = "BankofAmericaLarge";

		public const string BarclaysLarge = "BarclaysLarge";

		public const string BatchActionAutoDiscoverAutofillWebLarge = "BatchActionAutoDiscoverAutofillWebLarge";

		public const string BatchActionAutoDiscoverAutofillWebSmall = "BatchActionAutoDiscoverAutofillWebSmall";

		public const string BatchActionAutomaticAutofillWebLarge = "BatchActionAutomaticAutofillWebLarge";

		public const string BatchActionAutomaticAutofillWebSmall = "BatchActionAutomaticAutofillWebSmall";

		public const string BatchActionConvertDaldevelTerminalToPuttyRebexLarge = "BatchActionConvertDaldevelTerminalToPuttyRebexLarge";

		public const string BatchActionConvertDaldevelTerminalToPuttyRebexSmall = "BatchActionConvertDaldevelTerminalToPuttyRebexSmall";

		public const string BatchActionConvertPuttyRebexToDaldevelTerminalLarge = "BatchActionConvertPuttyRebexToDaldevelTerminalLarge";

		public const string BatchActionConvertPuttyRebexToDaldevelTerminalSmall = "BatchActionConvertPuttyRebexToDaldevelTerminalSmall";

		public const string BatchActionCustomAppleScriptLarge = "BatchActionCustomAppleScriptLarge";

		public const string BatchActionCustomAppleScriptSmall = "BatchActionCustomAppleScriptSmall";

		public const string BatchActionDetectMacAddressesLarge = "BatchActionDetectMacAddressesLarge";

		public const string BatchActionDetectMacAddressesSmall = "BatchActionDetectMacAddressesSmall";

		public const string BloggerLarge = "BloggerLarge";

		public const string CIBCLarge = "CIBCLarge";

		public const string ChaseLarge = "ChaseLarge";

		public const string CiscoAnyConnectVPNLarge = "CiscoAnyConnectVPNLarge";

		public const string CiscoAnyConnectVPNSmall = "CiscoAnyConnectVPNSmall";

		public const string CitigroupLarge = "CitigroupLarge";

		public const string CraigslistLarge = "CraigslistLarge";

		public const string DailyMotionLarge = "DailyMotionLarge";

		public const string DashboardDropBoxLarge = "DashboardDropBoxLarge";

		public const string DashboardFtpLarge = "DashboardFtpLarge";

		public const string DashboardMariaDBLarge = "DashboardMariaDBLarge";

		public const string DashboardMySQLLarge = "DashboardMySQLLarge";

		public const string DashboardRDMOLarge = "DashboardRDMOLarge";

		public const string DashboardRDMSLarge = "DashboardRDMSLarge";

		public const string DashboardS3Large = "DashboardS3Large";

		public const string DashboardSFtpLarge = "DashboardSFtpLarge";

		public const string DashboardXmlLarge = "DashboardXmlLarge";

		public const string DataSourceDropBoxLarge = "DataSourceDropBoxLarge";

		public const string DataSourceDropBoxSmall = "DataSourceDropBoxSmall";

		public const string DataSourceFtpLarge = "DataSourceFtpLarge";

		public const string DataSourceFtpSmall = "DataSourceFtpSmall";

		public const string DataSourceMariaDBLarge = "DataSourceMariaDBLarge";

		public const string DataSourceMariaDBSmall = "DataSourceMariaDBSmall";

		public const string DataSourceMySQLLarge = "DataSourceMySQLLarge";

		public const string DataSourceMySQLSmall = "DataSourceMySQLSmall";

		public const string DataSourceRDMOLarge = "DataSourceRDMOLarge";

		public const string DataSourceRDMOSmall = "DataSourceRDMOSmall";

		public const string DataSourceRDMSLarge = "DataSourceRDMSLarge";

		public const string DataSourceRDMSSmall = "DataSourceRDMSSmall";

		public const string DataSourceS3Large = "DataSourceS3Large";

		public const string DataSourceS3Small = "DataSourceS3Small";

		public const string DataSourceSFtpLarge = "DataSourceSFtpLarge";

		public const string DataSourceSFtpSmall = "DataSourceSFtpSmall";

		public const string DataSourceXMLLarge = "DataSourceXMLLarge";

		public const string DataSourceXMLSmall = "DataSourceXMLSmall";

		public const string DeliciousLarge = "DeliciousLarge";

		public const string DellLarge = "DellLarge";

		public const string DiggLarge = "DiggLarge";

		public const string DocumentOfficeLarge = "DocumentOfficeLarge";

		public const string DocumentOfficeSmall = "DocumentOfficeSmall";

		public const string DocumentPDFLarge = "DocumentPDFLarge";

		public const string DocumentPDFSmall = "DocumentPDFSmall";

		public const string DocumentVisioLarge = "DocumentVisioLarge";

		public const string DocumentVisioSmall = "DocumentVisioSmall";

		public const string DropBoxLarge = "DropBoxLarge";

		public const string EbayLarge = "EbayLarge";

		public const string EvernoteLarge = "EvernoteLarge";

		public const string FacebookLarge = "FacebookLarge";

		public const string FlickrLarge = "FlickrLarge";

		public const string GenericDatabaseLarge = "GenericDatabaseLarge";

		public const string GenericDatabaseSmall = "GenericDatabaseSmall";

		public const string GMailLarge = "GMailLarge";

		public const string GoDaddyLarge = "GoDaddyLarge";

		public const string GoldmanSachsLarge = "GoldmanSachsLarge";

		public const string GoogleAppsLarge = "GoogleAppsLarge";

		public const string HSBCLarge = "HSBCLarge";

		public const string ICloudLarge = "ICloudLarge";

		public const string INGLarge = "INGLarge";

		public const string ImdbLarge = "ImdbLarge";

		public const string ItuneLarge = "ItuneLarge";

		public const string LastFmLarge = "LastFmLarge";

		public const string LinkedInLarge = "LinkedInLarge";

		public const string LiveLarge = "LiveLarge";

		public const string LiveMailLarge = "LiveMailLarge";

		public const string MetlifeLarge = "MetlifeLarge";

		public const string MorganStanleyLarge = "MorganStanleyLarge";

		public const string MySpaceLarge = "MySpaceLarge";

		public const string NetflixLarge = "NetflixLarge";

		public const string Office365Large = "Office365Large";

		public const string OrkutLarge = "OrkutLarge";

		public const string PandoraLarge = "PandoraLarge";

		public const string PaypalLarge = "PaypalLarge";

		public const string PicasaLarge = "PicasaLarge";

		public const string RedditLarge = "RedditLarge";

		public const string RegnowLarge = "RegnowLarge";

		public const string RibbonEditBatchLarge = "RibbonEditBatchLarge";

		public const string RoyalBankLarge = "RoyalBankLarge";

		public const string SalesforceLarge = "SalesforceLarge";

		public const string SectionDriveLarge = "SectionDriveLarge";

		public const string SectionHardwareLarge = "SectionHardwareLarge";

		public const string SectionNetworkLarge = "SectionNetworkLarge";

		public const string SectionSerialLarge = "SectionSerialLarge";

		public const string SectionUserLarge = "SectionUserLarge";

		public const string SecureCRTLarge = "SecureCRTLarge";

		public const string SecureCRTSmall = "SecureCRTSmall";

		public const string SessionAzureStorageLarge = "SessionAzureStorageLarge";

		public const string SessionAzureStorageSmall = "SessionAzureStorageSmall";

		public const string SessionExplorerLarge = "SessionExplorerLarge";

		public const string SessionExplorerSmall = "SessionExplorerSmall";

		public const string SessionLogMeInLarge = "SessionLogMeInLarge";

		public const string SessionPowerShellLarge = "SessionPowerShellLarge";

		public const string SessionRDPLarge = "SessionRDPLarge";

		public const string SessionRDPSmall = "SessionRDPSmall";

		public const string SessionVMRCLarge = "SessionVMRCLarge";

		public const string SessionVMRCSmall = "SessionVMRCSmall";

		public const string ShareitLarge = "ShareitLarge";

		public const string SkypeLarge = "SkypeLarge";

		public const string SkypeSmall = "SkypeSmall";

		public const string StatusWarningLarge = "StatusWarningLarge";

		public const string SteamLarge = "SteamLarge";

		public const string StumbleUponLarge = "StumbleUponLarge";

		public const string TDBankLarge = "TDBankLarge";

		public const string TumblrLarge = "TumblrLarge";

		public const string TwitterLarge = "TwitterLarge";

		public const string VimeoLarge = "VimeoLarge";

		public const string VPNTheGreenBowVPNLarge = "VPNTheGreenBowVPNLarge";

		public const string VPNTheGreenBowVPNSmall = "VPNTheGreenBowVPNSmall";

		public const string WellsFargoLarge = "WellsFargoLarge";

		public const string YahooLarge = "YahooLarge";
	}
}

namespace App.Connections
{
	/// <summary>
	/// Labels of the program's fields and reports in English.
	/// </summary>
	public static class Labels
	{
		public const string butBuy = "Buy";

		public const string butNo = "No";

		public const string butYes = "Yes";

		public const string butYesToAll = "Yes to all";

		public const string chkIntegratedSecurity = "Integrated security";

		public const string chkPromptForPassword = "Prompt for password";

		public const string chkPromptForUserName = "Prompt for user name";

		public const string chkShowLocalAccounts = "Local accounts";

		public const string chkShowLogicalDrives = "Logical drives";

		public const string chkShowNetworkAdapters = "Network adapters";

		public const string chkShowProducts = "&Products";

		public const string chkShowSystemInformation = "System information";

		public const string chkShowWindowsHotFixes = "&Windows hot fixes";

		public const string lblAccountStatus = "Account status";

		public const string lblAllowAttachments = "Allow attachments";

		public const string lblAllowConnectionsLogs = "Allow entry logs";

		public const string lblAllowSharing = "Allow sharing";

		public const string lblAttachmentsSize = "Attachments size";

		public const string lblAvailablePhysicalMemory = "Available physical memory";

		public const string lblAvailableVirtualMemory = "Available virtual memory";

		public const string lblBasicSubscription = "Basic subscription";

		public const string lblBIOSVersion = "BIOS version";

		public const string lblCurrentVersion = "Current version";

		public const string lblDataSourceID = "Data source ID";

		public const string lblDataSourceName = "Data source name";

		public const string lblDatabase = "Database";

		public const string lblDatabaseID = "Database ID";

		public const string lblDefault = "Default";

		public const string lblDescription = "Description";

		public const string lblDetails = "Details";

		public const string lblDHCPEnabled = "DHCP enabled";

		public const string lblDomain = "Domain";

		public const string lblDrive = "Drive";

		public const string lblEnterpriseSubscription = "Enterprise subscription";

		public const string lblExpiration = "Expiration";

		public const string lblFeatureNotSupported = "This feature is not supported.";

		public const string lblFileSystem = "File system";

		public const string lblFixComments = "Fix comments";

		public const string lblFixStatus = "Fix status";

		public const string lblFreeSpace = "Free space";

		public const string lblFreeSubscription = "Free subscription";

		public const string lblHelp_CertificateSecurityProvider = "Encrypts the entries with a certificate. Every user needs the certificate to read them.";

		public const string lblHelp_SharedPasswordSecurityProvider = "Encrypts the entries with a shared passphrase. Every user needs the passphrase to read them.";

		public const string lblHelpLink = "Help link";

		public const string lblHelpTelephone = "Help telephone";

		public const string lblInformationAbout = "Information about";

		public const string lblInstallDate = "Install date";

		public const string lblInstallLocation = "Install location";

		public const string lblIPAddress = "IP address";

		public const string lblIsAdministrator = "Administrator";

		public const string lblIsEnabled = "Enabled";

		public const string lblIsOwner = "Owner";

		public const string lblLocalPackage = "Local package";

		public const string lblLoginType = "Login type";

		public const string lblMACAddress = "MAC address";

		public const string lblMemoryUsageValue = "Memory usage: {0} {1}";

		public const string lblName = "Name";

		public const string lblNone = "None";

		public const string lblOfflineMode = "Offline mode";

		public const string lblOSManufacturer = "OS manufacturer";

		public const string lblOSName = "OS name";

		public const string lblPageFileSpace = "Page file space";

		public const string lblProcessor = "Processor";

		public const string lblProfessionalSubscription = "Professional subscription";

		public const string lblRegistrationCompany = "Registered company";

		public const string lblRegistrationOwner = "Registered owner";

		public const string lblRunningSinceValue = "Running since: {0}";

		public const string lblSerial = "Serial";

		public const string lblServer = "Server";

		public const string lblServicePackInEffect = "Service pack in effect";

		public const string lblServiceType = "Service type";

		public const string lblSessions = "Sessions";

		public const string lblSID = "SID";

		public const string lblSize = "Size";

		public const string lblSKUNumber = "SKU number";

		public const string lblSubnet = "Subnet";

		public const string lblSubscription = "Subscription";

		public const string lblSystemManufacturer = "System manufacturer";

		public const string lblSystemModel = "System model";

		public const string lblSystemName = "System name";

		public const string lblSystemType = "System type";

		public const string lblTargetVersion = "Target version";

		public const string lblTimeZone = "Time zone";

		public const string lblTotalPhysicalMemory = "Total physical memory";

		public const string lblTotalVirtualMemory = "Total virtual memory";

		public const string lblTrial = "Trial";

		public const string lblType = "Type";

		public const string lblUpdateInformation = "Update information";

		public const string lblUserName = "User name";

		public const string lblUsers = "Users";

		public const string lblVendor = "Vendor";

		public const string lblVersion = "Version";

		public const string lblWindowsDirectory = "Windows directory";

		public const string lblWindowsHotfixs = "Windows hot fix";

		public const string lblWMIHelperGetRemoteSystemInformationHtmlDetails = "More information";

		public const string mnuAutoDiscoverAutofillWeb = "Auto discover autofill";

		public const string mnuAutomaticAutofillWeb = "Automatic autofill";

		public const string mnuConvertDaldevelTerminalToPuttyRebex = "Convert Daldevel Terminal to PuTTY/Rebex";

		public const string mnuConvertPuttyRebexToDaldevelTerminal = "Convert PuTTY/Rebex to Daldevel Terminal";

		public const string mnuCustomAppleScript = "Custom AppleScript";

		public const string mnuDetectMacAddresses = "Detect MAC addresses";

		public const string mnuMyDataSourceInfo = "My data source information";

		public const string lblHost = "Host";

		public const string lblRequiresPassword = "Requires password";

		public const string lblSchema = "Schema";
	}
}

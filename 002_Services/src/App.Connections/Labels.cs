namespace App.Connections
{
	/// <summary>
	/// Labels of the program's fields and reports in English.
	/// </summary>
	public static class Labels
	{
		public const string butBuy = "Buy";

		public const string chkIntegratedSecurity = "Integrated security";

		public const string chkPromptForPassword = "Prompt for password";

		public const string chkPromptForUserName = "Prompt for user name";

		public const string lblAllowAttachments = "Allow attachments";

		public const string lblAllowConnectionsLogs = "Allow entry logs";

		public const string lblAllowSharing = "Allow sharing";

		public const string lblAttachmentsSize = "Attachments size";

		public const string lblBasicSubscription = "Basic subscription";

		public const string lblCurrentVersion = "Current version";

		public const string lblDataSourceID = "Data source ID";

		public const string lblDataSourceName = "Data source name";

		public const string lblDatabase = "Database";

		public const string lblDatabaseID = "Database ID";

		public const string lblDefault = "Default";

		public const string lblDescription = "Description";

		public const string lblEnterpriseSubscription = "Enterprise subscription";

		public const string lblExpiration = "Expiration";

		public const string lblFeatureNotSupported = "This feature is not supported.";

		public const string lblFreeSubscription = "Free subscription";

		public const string lblHelp_CertificateSecurityProvider = "Encrypts the entries with a certificate. Every user needs the certificate to read them.";

		public const string lblHelp_SharedPasswordSecurityProvider = "Encrypts the entries with a shared passphrase. Every user needs the passphrase to read them.";

		public const string lblIsAdministrator = "Administrator";

		public const string lblIsEnabled = "Enabled";

		public const string lblIsOwner = "Owner";

		public const string lblLoginType = "Login type";

		public const string lblMemoryUsageValue = "Memory usage: {0} {1}";

		public const string lblName = "Name";

		public const string lblNone = "None";

		public const string lblOfflineMode = "Offline mode";

		public const string lblProfessionalSubscription = "Professional subscription";

		public const string lblRunningSinceValue = "Running since: {0}";

		public const string lblSerial = "Serial";

		public const string lblServer = "Server";

		public const string lblServiceType = "Service type";

		public const string lblSessions = "Sessions";

		public const string lblSubscription = "Subscription";

		public const string lblTargetVersion = "Target version";

		public const string lblTrial = "Trial";

		public const string lblUserName = "User name";

		public const string lblUsers = "Users";

		public const string mnuCustomAppleScript = "Custom AppleScript";

		public const string mnuMyDataSourceInfo = "My data source information";

		public const string lblHost = "Host";

		public const string lblRequiresPassword = "Requires password";

		public const string lblSchema = "Schema";
	}
}

namespace App.Connections
{
	/// <summary>
	/// The program's messages (errors, questions, progress) in English.
	/// </summary>
	public static class ErrorMessages
	{
		public const string ConnectionLostAttemptingReestablishConnection = "The connection was lost; attempting to reestablish the connection.";

		/// <summary>
		/// The help of the command line: the switches CommandLineHandler registers.
		/// </summary>
		public const string ConsoleManagerHelpMessage =
			"Usage: RemoteDesktopManager [file | rdm://URL] [/switch[:value] ...]\n" +
			"\n" +
			"  <file>                     Opens the entries of an .rdm, .rdmtmp or .rdmsession file, or an .rdp file.\n" +
			"  rdm://...                  Opens the entry that a Remote Desktop Manager URL names.\n" +
			"  /restart, /silent, /update Alone on the command line: restart, start silently, or run the automatic update.\n" +
			"\n" +
			"Switches (the names are case-insensitive; a value follows a colon, e.g. /DataSource:<id>):\n" +
			"  /help, /?                  Shows this help.\n" +
			"  /DataSource:<id>           Uses the data source with this id.\n" +
			"  /Department:<name>         With /DataSource: shows only the entries of this department.\n" +
			"  /Session:<id>[;<id>...]    The entries to open (or to close with /Close, or to change with /NewPassword).\n" +
			"  /Close                     Closes the sessions of the entries given by /Session.\n" +
			"  /CloseOnDisconnect         Closes the application when the session disconnects.\n" +
			"  /Filter:<text>             Filters the list of entries.\n" +
			"  /TabPage:<name>            The tab shown afterwards: Manager or RemoteConnection.\n" +
			"  /TabTitle:<title>          The title of the session tab.\n" +
			"  /Template:<id>             Opens a session from the template with this id (needs /Host).\n" +
			"  /Host:<name>               The host of the session.\n" +
			"  /Port:<number>             The port of the session.\n" +
			"  /UserName:<name>           The user name of the session.\n" +
			"  /Domain:<name>             The domain of the session.\n" +
			"  /Password:<password>       The password of the session.\n" +
			"  /NewPassword:<password>    Sets a new password on the entries given by /Session.\n" +
			"  /RegisterName:<name>       Registers the application under this name (with /RegisterSerial).\n" +
			"  /RegisterSerial:<serial>   Registers the application with this serial number (with /RegisterName).";

		public const string ADatabaseUpgradeIsRequiredConnectTo = "A database upgrade is required. Connect to the database with an account that can upgrade it.\r\n\r\n";

		public const string ADatabaseUpgradeIsRequiredIfYouDontUpgradeTheDataSourceWillNotBeAvailableUpgradeNow = "A database upgrade is required. If you don't upgrade, the data source will not be available. Upgrade now?";

		public const string AccessDenied = "Access denied.";

		public const string AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog = "An unexpected error has occurred. Please check the execution log.";

		public const string ApplicationRequiredDotNetFramework46 = "The application requires the .NET Framework 4.6 or later.";

		public const string BackupFailed = "The backup failed.";

		public const string Cannot_access_a_Password_Box_vault_without_a_valid_password_box_session = "Cannot access a PasswordBox vault without a valid PasswordBox session.";

		public const string CertificateFileDoesntExist = "The certificate file doesn't exist.";

		public const string ClearingOfflineData = "Clearing the offline data...";

		public const string ConfiguringOfflineDataSecuritySettings = "Configuring the security settings of the offline data...";

		public const string ConfirmCloseVPN = "Do you want to close the VPN {0}?";

		public const string ConfirmOpenMultiSessions = "You are about to open {0} sessions. Do you want to continue?";

		public const string ConnectingToRemoteDesktopManagerOnline = "Connecting to Remote Desktop Manager Online...";

		public const string ConnectionFailed = "The connection failed.";

		public const string ConnectionRefusedTheDataSourceRefusesConnectionsFromTheWindowsPVMClient = "Connection refused: the data source refuses connections from the Password Vault Manager client.";

		public const string ConnectionRefusedTheDataSourceRefusesConnectionsFromTheWindowsRDMClient = "Connection refused: the data source refuses connections from the Remote Desktop Manager client.";

		public const string ConnectionSuccessful = "The connection succeeded.";

		public const string ConsoleManagerCopyright = "Copyright © 2006-{0} Daldevel. All rights reserved.";

		public const string ConsoleManagerDataSourceNotFound = "The data source was not found.";

		public const string ConsoleManagerEnterpriseOnly = "This command is only available in the Enterprise edition.";

		public const string ConsoleManagerInvalidDataSourceId = "The data source id is invalid.";

		public const string ConsoleManagerInvalidParameters = "Invalid parameters.";

		public const string ConsoleManagerInvalidSerialNumberSpecified = "The serial number is invalid.";

		public const string ConsoleManagerInvalidSessionIdSpecified = "The session id is invalid.";

		public const string ConsoleManagerNoActionSpecified = "No action was specified.";

		public const string ConsoleManagerOpeningSessionX = "Opening the session {0}...";

		public const string ConsoleManagerPasswordChangedForX = "The password was changed for {0}.";

		public const string ConsoleManagerRegistrationSuccessful = "The registration succeeded.";

		public const string ConsoleManagerTheApplicationIsUnableToExecuteTheAutoUpdate = "The application is unable to execute the automatic update.";

		public const string ConsoleManagerTheHostNameMustBeSpecified = "The host name must be specified.";

		public const string ConsoleManagerTheNewRegistrationNameMustBeSpecified = "The registration name must be specified.";

		public const string ConsoleManagerTheNewRegistrationSerialNumberMustBeSpecified = "The registration serial number must be specified.";

		public const string ConsoleManagerThePpasswordCantBeChangedForX = "The password can't be changed for {0}.";

		public const string ConsoleManagerThisCommandCanOnlyBeUsedWithAnXEdition = "This command can only be used with the {0} edition.";

		public const string ConsoleManagerUnableToFindTheTemplate = "Unable to find the template.";

		public const string CouldNotFindTheControls = "Could not find the controls of the login form.";

		public const string CouldNotLoadTheHTMLDocument = "Could not load the HTML document.";

		public const string CredentialNotFound = "The credential was not found.";

		public const string DoYouWantToUpdateTheInformationInXY = "Do you want to update the information of {0} ({1})?";

		public const string DbCreateNoAccess = "CREATE command denied";

		public const string DropBoxServiceUnavailable = "The Dropbox service is unavailable; please try again later.";

		public const string DVLSNotResponding = "The Remote Desktop Manager Server is not responding.";

		public const string DaldevelServerWebApiRequirement = "This feature needs the web API of Daldevel Server. Please upgrade the server.";

		public const string DataSourceMaximalVersionCheckFailed = "This version of the application is newer than the maximal version {0} allowed by the data source {1}.";

		public const string DataSourceVersionCheckFailled = "This version of the application is older than the minimal version {0} required by the data source {1}.";

		public const string DoYouWantToConnectInOfflineMode = "Do you want to connect in offline mode?";

		public const string DoYouWantToImportTheNewRemoteDesktopManagerOnlineDataSourceConfiguration = "Do you want to import the new Remote Desktop Manager Online data source configuration?";

		public const string DoYouWantToOpenTheVPN = "Do you want to open the VPN?";

		public const string DownloadingDocument = "Downloading the document...";

		public const string EmptyWebBrowserURL = "The URL of the web browser entry is empty.";

		public const string EnterpriseAndProRDMODatabasesAreOnlySupportedInTheXEdition = "Enterprise and Professional Remote Desktop Manager Online databases are only supported in the {0} edition.";

		public const string ErrorAnUnknownErrorHasOccuredWithTheDaldevelTerminal = "Error: an unknown error has occured with the Daldevel Terminal.";

		public const string ErrorKeyFileNotFoundOrDenied = "Error: key file not found or denied.";

		public const string ErrorPasswordAuthenticationDenied = "Error: password authentication denied.";

		public const string ErrorUnableToEstablishTheConnectionPleaseMakeSureYourConnectionSettingsAreValid = "Error: unable to establish the connection. Please make sure your connection settings are valid.";

		public const string ErrorUnableToEstablishTheTunnelConnectionPleaseMakeSureYourConnectionSettingsAreValid = "Error: unable to establish the tunnel connection. Please make sure your connection settings are valid.";

		public const string ErrorXxEncounteredWhileValidatingServerSCertificate = "Error {0:X} encountered while validating the server's certificate.";

		public const string FatalErrorPleaseMakeSureYourConnectionSettingsAreValid = "Fatal error. Please make sure your connection settings are valid.";

		public const string FailedToCreateSchema = "Failed to create the schema: ";

		public const string FIPSMustBeEnabled = "FIPS compliant algorithms must be enabled.";

		public const string FatalError = "A fatal error occurred: {0}\r\n{1}";

		public const string HostNameRequiredWithTemplate = "A host name is required to open a template.";

		public const string IISMustBeInstalledToAccessThisFeature = "IIS must be installed to access this feature.";

		public const string ImportedXNewDataSources = "{0} new data source(s) imported.";

		public const string InitialStartupDelay = "Waiting for the initial startup delay...";

		public const string InitializingDataSource = "Initializing the data source...";

		public const string IntelAMTConnectingTo = "Intel AMT: connecting to {0}...";

		public const string InvalidCertificate = "The certificate is invalid.";

		public const string InvalidOrDeletedDataSource = "The data source is invalid or was deleted.";

		public const string InvalidPasswordEntered = "Invalid password entered.";

		public const string InvalidUserNameOrPasswordPleaseVerifyYourCredentials = "Invalid user name or password. Please verify your credentials.";

		public const string LoadingSessionsFromDataSource = "Loading the sessions from the data source";

		public const string LogErrorSilent = "An error occurred: ";

		public const string MacAddressCouldNotBeDetected = "The MAC address could not be detected.";

		public const string MaximumNumberOfRetriesExceededConnectionAborted = "Maximum number of retries exceeded; connection aborted.";

		public const string MySQLConnectionDataSourceDescriptionFormat = "{0} (database: {1}, user: {2})";

		public const string NoDataSourceConfigurationFoundToImport = "No data source configuration was found to import.";

		public const string NullParameter = "The parameter is missing.";
		public const string OverwriteTheFile = "Overwrite the file";

		public const string PasswordBoxExceptionMessage_FailedForAnUnknownReason = "The PasswordBox sign-in failed for an unknown reason.";

		public const string PasswordBoxExceptionMessage_InvalidCredentials = "The PasswordBox account name or passphrase is invalid.";

		public const string PasswordBoxExceptionMessage_InvalidResponse = "The PasswordBox service gave an invalid response.";

		public const string PasswordFilledIn = "password filled in";

		public const string PleaseCheckTheProvidedAWSCredentials = "Please check the provided AWS credentials.";

		public const string PleaseInstallPowerShell = "Please install PowerShell.";

		public const string PleaseInstallVMwareVSpherePowerCLI = "Please install VMware vSphere PowerCLI.";

		public const string RDMSTwoFactorActivatedNotAllowedClientSide = "Two-factor authentication is activated on the server and can't be configured by the client.";

		public const string RDMSTwoFactorYouCantConfigureEmail = "You can't configure the e-mail two-factor authentication.";

		public const string RDMSTwoFactorYouCantConfigureSMS = "You can't configure the SMS two-factor authentication.";

		public const string RDMSUserIsNotApproved = "The user is not approved on the Remote Desktop Manager Server.";

		public const string RepositoryDoesNotExist = "The repository does not exist.";

		public const string RequestHandlerFailed = "The request of the web browser extension failed: ";

		public const string S3BucketNotFound = "The S3 bucket was not found.";

		public const string S3FileNotFoundDoYouWantUsToCreateIt = "The S3 file was not found. Do you want us to create it?";

		public const string SavingOfflineFile = "Saving the offline file...";

		public const string SchemaDumpFailedWithErrorXXY = "The schema dump failed with the error:{0}{1}";

		public const string SecurityManagementSqlServerOnly = "Security management is only available with a SQL Server data source.";

		public const string SeeNameReturnTypeMessageFormat = "{0}.{1}: {2}";

		public const string ServerCertificateDoesNotChainUpToATrustedRootAuthority = "The server certificate does not chain up to a trusted root authority.";

		public const string ServerCertificateHasBeenRevoked = "The server certificate has been revoked.";

		public const string ServerCertificateHasExpiredOrIsNotValidYet = "The server certificate has expired or is not valid yet.";

		public const string ServerCertificateIsMalformed = "The server certificate is malformed.";

		public const string ServerCertificateWasIssuedByAnUnknownAuthority = "The server certificate was issued by an unknown authority.";

		public const string ServerCertificateWasIssuedByAnUntrustedAuthority = "The server certificate was issued by an untrusted authority.";

		public const string ServerHostnameDoesNotMatchTheCertificate = "The server hostname does not match the certificate.";

		public const string SkipTheFile = "Skip the file";

		public const string TeamConnectionDataSourceDescriptionFormat = "{0} (user name: {1}, password: {2})";

		public const string TheCurrentDataSourceSubscriptionIsInvalid = "The subscription of the current data source is invalid or expired.";

		public const string TheDatabaseUserOrPasswordIsInvalid = "The database user or password is invalid.";

		public const string TheDataSourceIsOffline = "The data source is offline.";

		public const string TheDataSourceIsOfflineDoYouWantToConnectInOfflineMode = "The data source is offline. Do you want to connect in offline mode?";

		public const string TheDataSourceXCantBeLoadedWithAnExpiredTrial = "The data source {0} can't be loaded with an expired trial.";

		public const string TheFileXAlreadyExistsInTheDestinationFolderWhatWillYouDoWithIt = "The file {0} already exists in the destination folder. What will you do with it?";

		public const string TheIntelAMTIsOnlyAvailableInTheXEdition = "Intel AMT is only available in the {0} edition.";

		public const string TheNETHttpListenerIsDisabledInYourRDMOptions = "The link with the web browser extension (.NET HttpListener) is disabled in the options.";

		public const string TheNETHttpListenerIsNotSupportedOnYourOS = "The link with the web browser extension (.NET HttpListener) is not supported on this system.";

		public const string TheNameXAlreadyExistsDoYouWantToOverrideIt = "The name {0} already exists. Do you want to override it?";

		public const string TheRepositoryAlreadyExists = "The repository already exists.";

		public const string TheUserIsDisabled = "The user is disabled.";

		public const string TheUserIsLocked = "The user is locked.";

		public const string TheUserIsNotApproved = "The user is not approved.";

		public const string TheUserIsNotFound = "The user was not found.";

		public const string TheUserNameIsInvalidUseTheWindowsAuthentication = "The user name is invalid. Use the Windows authentication.";

		public const string TheUserNameMustBeAValidEmail = "The user name must be a valid e-mail address.";

		public const string ThisPlayListNameAlreadyExistsOverwriteIt = "This play list name already exists. Overwrite it?";

		public const string TooManyUsersConfiguredForTheCurrentRemoteDesktopManagerOnlineSubscription = "Too many users are configured for the current Remote Desktop Manager Online subscription.";

		public const string TrialExpireInXDaysTrayNotifier = "Your trial expires in {0} days.";

		public const string UnableToFindTheEmbeddedX = "Unable to find the embedded resource {0}.";

		public const string TwoFactorConfigurationSuccessed = "The two-factor authentication was configured successfully.";

		public const string UnableConnectDropboxYourAccountMayNeedsBeValidateAgain = "Unable to connect to Dropbox; your account may need to be validated again.";

		public const string UnableToAccessDatabaseCheckVPN = "Unable to access the database. Check your network or VPN connection.";

		public const string UnableToAddTheSessionYouHaveReachedTheMaximumAllowedForYourSubscription = "Unable to add the session: you have reached the maximum allowed for your subscription.";

		public const string UnableToAuthenticateToTheService = "Unable to authenticate to the service.";

		public const string UnableToConnectGoOffline = "Unable to connect. Do you want to go offline?";

		public const string UnableToConnectToDropboxPleaseVerifyYourEmailAndPassword = "Unable to connect to Dropbox; please verify your email and password.";

		public const string UnableToConnectToTheDatabaseCrLfCrLf = "Unable to connect to the database.\r\n\r\n";

		public const string UnableToConnectToTheSpecifiedURL = "Unable to connect to the specified URL.";

		public const string UnableToDecryptTheData = "Unable to decrypt the data.";

		public const string UnableToDeserializeTheDropboxContentCrLfX = "Unable to deserialize the Dropbox content:\r\n";

		public const string UnableToDetectTheHostAvailability = "Unable to detect the host availability.";

		public const string UnableToExecuteTheMacroCrLfCrLf = "Unable to execute the macro.\r\n\r\n";

		public const string UnableToFindAValidSerialInTheOnlineSerialVault = "Unable to find a valid serial in the online serial vault.";

		public const string UnableToFindAWindowContainingTheTitleX = "Unable to find a window containing the title \"{0}\". Try again?";

		public const string UnableToFindCertificateThumbprint = "Unable to find the certificate with the thumbprint {0}.";

		public const string UnableToFindIntegratedUserWithDefault = "Unable to find the integrated user {0}; the default user is used.";

		public const string UnableToFindTheExecutable = "Unable to find the executable.";

		public const string UnableToFindTheSelectedTemplate = "Unable to find the selected template.";

		public const string UnableToFindTheXApplicationMakeSureItSInstalled = "Unable to find the {0} application. Make sure it's installed.";

		public const string UnableToInitializeTheSecurityProvider = "Unable to initialize the security provider.";

		public const string UnableToLoadPasswordBoxEntryHasItBeenDeleted = "Unable to load the PasswordBox entry. Has it been deleted?";

		public const string UnableToLoadOnePasswordEntryHasItBeenDeleted = "Unable to load the 1Password entry. Has it been deleted?";

		public const string UnableToLoadTheData = "Unable to load the data.";

		public const string UnableToOpenEncryptedFile = "Unable to open an encrypted file.";

		public const string UnableToOpenOnePasswordDataFolder = "Unable to open the 1Password data folder.";

		public const string UnableToOpenTheUrl = "Unable to open the URL: ";

		public const string UnableToPprocessRequest = "Unable to process the request of the web browser extension: ";

		public const string UnableToReadTheOldOfflineData = "Unable to read the old offline data.";

		public const string UnableToRegisterStandardEdition = "Unable to register the Standard edition.";

		public const string UnableToRenameXList = "Unable to rename the list {0}.";

		public const string UnableToRetrieveDatasourceInformationsFromDropBoxXY = "Unable to retrieve the data source information from Dropbox: {0}{1}\nTry again?";

		public const string UnableToRetrieveX = "Unable to retrieve {0}.";

		public const string UnableToSaveAccessDenied = "Unable to save: access denied.";

		public const string UnableToSaveAlreadyExists = "Unable to save: the item already exists.";

		public const string UnableToSaveConnectionOverridesCrLfCrLf = "Unable to save the entry overrides.\r\n\r\n";

		public const string UnableToSaveEntry = "Unable to save the entry.";

		public const string UnableToSaveInvalidData = "Unable to save: the data is invalid.";

		public const string UnableToSaveLicenseExpired = "Unable to save: the licence is expired.";

		public const string UnableToSaveLockedByAnotherProcess = "Unable to save: the file is locked by another process. Try again?";

		public const string UnableToSaveNotFound = "Unable to save: the item was not found.";

		public const string UnableToSavePersonalConnectionsCrLfCrLf = "Unable to save the personal entries.\r\n\r\n";

		public const string UnableToSaveTheDocumentErrorCode = "Unable to save the document. Error code: ";

		public const string UnableToSaveTheDocumentMaximumAttachmentSizeReached = "Unable to save the document: the maximum attachment size is reached.";

		public const string UnableToSaveTheFileDirectoryDoesNotExistCrLfCrLf = "Unable to save the file: the folder does not exist.\r\n\r\n";

		public const string UnableToSaveTheUser = "Unable to save the user. ";

		public const string UnableToSaveTheUserInTheDatabaseCrLfCrLf = "Unable to save the user in the database.\r\n\r\n";

		public const string UnableToSaveUser = "Unable to save the user.";

		public const string UnableToSaveUserDuplicateLoginEmail = "Unable to save the user: another user has the same login e-mail.";

		public const string UnableToSaveXList = "Unable to save the list {0}.";

		public const string UnableToValidateYourAuthAnvilCode = "Unable to validate your AuthAnvil code.";

		public const string UnableToValidateYourEmailCode = "Unable to validate your e-mail code.";

		public const string UnableToValidateYourGoogleAuthenticator = "Unable to validate your Google Authenticator code.";

		public const string UnableToValidateYourRadiusPassCode = "Unable to validate your RADIUS passcode.";

		public const string UnableToValidateYourSafeNetCode = "Unable to validate your SafeNet code.";

		public const string UnableToValidateYourSmsCode = "Unable to validate your SMS code.";

		public const string UnableToValidateYourYubikey = "Unable to validate your YubiKey.";

		public const string UnknownBrackets = "[Unknown]";

		public const string UpgradingDatabase = "Upgrading the database...";

		public const string UploadingDocument = "Uploading the document...";

		public const string UserXHasNotBeenGrantedAccessRightsToRepositoryYPleaseContactYourSystemAdministrator = "The user {0} has not been granted access rights to the repository {1}. Please contact your system administrator.";

		public const string UsingConnectionStringX = "Using the connection string: {0}";

		public const string XOfflineEditsFailedToSyncViewTheApplicationLogForMoreInformation = "{0} offline edit(s) failed to synchronize. View the application log for more information.";

		public const string YouCantUpdateThisTypeOfCredentials = "You can't update this type of credentials.";

		public const string YouHavePrivateVaultChangesInBothOfflineAndOnlineWouldYouLikeToOverrideYourOnlineChangesWithTheOfflineChanges = "You have private vault changes both offline and online. Would you like to override your online changes with the offline changes?";

		public const string YouHaveUserOverridesChangesInBothOfflineAndOnlineWouldYouLikeToOverrideYourOnlineChangesWithTheOfflineChanges = "You have user override changes both offline and online. Would you like to override your online changes with the offline changes?";

		public const string YourDatabaseIsAlreadyUpToDate = "Your database is already up to date.";

		public const string YourDatabaseSchemaWasSentToUsForAnalysisThankYou = "Your database schema was sent to us for analysis. Thank you.";

		public const string YourLicenseWillExpireInDays = "Your licence will expire in {0} day(s).";

		public const string YourRemoteDesktopManagerOnlineDataSourceIsDisabled = "Your Remote Desktop Manager Online data source is disabled.";

		public const string YourRemoteDesktopManagerOnlineDataSourceSubscriptionIsExpiredOnlyTheOwnerCanConnect = "The subscription of your Remote Desktop Manager Online data source is expired: only the owner can connect.";

		public const string YourRemoteDesktopManagerOnlineSubscriptionIsExpiredYouAreInGracePeriod = "Your Remote Desktop Manager Online subscription is expired; you are in the grace period.";

		public const string YourRemoteDesktopManagerServerSubscriptionIsExpired = "Your Remote Desktop Manager Server subscription is expired.";

		public const string YourRemoteDesktopManagerServerSubscriptionIsExpiredYouAreInGracePeriod = "Your Remote Desktop Manager Server subscription is expired; you are in the grace period.";

		public const string YourXSerialNumberIsNowApplied = "Your {0} serial number is now applied.";

		public const string ASqlServerLoginExistsForThisUserDoWantTodeleteSqlLoginX = "A SQL Server login exists for this user. Do you want to delete the SQL login {0}?";

		public const string TheGroupAlreadyExists = "The group already exists.";

		public const string ThePasswordCantBeSetBecauseLoginAlreadyExistsButCreated = "The password can't be set because the login already exists, but the user was created.";

		public const string ThePasswordCantBeSetLoginAlreadyExistsButCreated = "The password can't be set: the login already exists, but the user was created.";

		public const string UnableToAddTheUserNoPasswordSpecified = "Unable to add the user: no password specified.";

		public const string UnableToDeleteTheRoleCrLfCrLf = "Unable to delete the role.\r\n\r\n";

		public const string UnableToDeleteTheUserCrLfCrLf = "Unable to delete the user.\r\n\r\n";

		public const string UnableToDeleteTheUserX = "Unable to delete the user: {0}";

		public const string UnableToSaveTheGroupCrLfCrLf = "Unable to save the group.\r\n\r\n";
	}
}

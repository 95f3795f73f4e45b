using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Daldevel.Crypto;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;
using Xunit;

namespace App.Connections.Tests
{
	/// <summary>
	/// Security: the current user's rights from users and roles built in memory, security providers, hashing and
	/// encrypted settings, certificates, two-factor, the lock, the licence facades and the SQL Server security.
	/// </summary>
	[Collection(InProcessCollection.Name)]
	public class SecurityTests
	{
		#region Users and roles in memory

		/// <summary>
		/// The security of a data source whose users and roles are given.
		/// </summary>
		private class RoleSecurity : ConnectionDataSourceBase
		{
			public UserEntity User;

			public RoleEntity[] Roles;

			public override bool IsSecurityEnabled
			{
				get { return true; }
			}

			public override bool CanManageGroups
			{
				get { return true; }
			}

			public override string UserName
			{
				get { return User.UserSecurity.Name; }
			}

			public override UserEntity FindIntegratedUser()
			{
				return User;
			}

			public override RoleEntity[] GetRoles()
			{
				return Roles;
			}
		}

		private class SecuredDataSource : SQLiteConnectionDataSource
		{
			public readonly RoleSecurity Users = new RoleSecurity();

			protected override ConnectionDataSourceBase CreateLogger()
			{
				return Users;
			}
		}

		/// <summary>
		/// The same users as seen at login on a server data source (login runs behind the licence check: driven directly).
		/// </summary>
		private class LoginDataSource : SecuredDataSource
		{
			public override bool IsAdvancedDataSource
			{
				get { return true; }
			}
		}

		private static readonly RoleEntity[] Roles = { Role("Editors"), Role("Readers") };

		private static RoleEntity Role(string name)
		{
			RoleEntity role = new RoleEntity();
			role.UserSecurity.ID = Guid.NewGuid();
			role.UserSecurity.Name = name;
			role.UserSecurity.IsEnabled = true;
			role.UserSecurity.CanAdd = true;
			role.UserSecurity.CanEdit = true;
			role.UserSecurity.CanDelete = true;
			return role;
		}

		private static UserEntity User(string name, bool administrator, params string[] roles)
		{
			UserEntity user = UserEntity.Create();
			user.UserSecurity.ID = Guid.NewGuid();
			user.UserSecurity.Name = name;
			user.UserSecurity.IsAdministrator = administrator;
			user.UserSecurity.IsEnabled = true;
			user.Roles = roles;
			return user;
		}

		private static ConnectionRoleSetting Right(SecurityRoleRight right, SecurityRoleOverride value, params string[] roles)
		{
			return new ConnectionRoleSetting(right) { Override = value, Roles = roles };
		}

		private static Connection Save(DataSource2 dataSource, ConnectionType type, string name, string group)
		{
			Connection connection = ConnectionHelper.CreateConnection(type);
			connection.Name = name;
			connection.Group = group;
			dataSource.SaveConnection(connection);
			return connection;
		}

		/// <summary>
		/// Logs each user in on a data source whose folder "Team" lets Editors and Readers add, Editors edit, Editors
		/// open and nobody delete, and whose folder "Hidden" nobody may see; reports what the user may do.
		/// </summary>
		private static string[] RightsOf(params UserEntity[] users)
		{
			string unused = InProcess.Home;
			DataSource2 current = ConnectionHelper.CurrentDataSource;
			SecuredDataSource secured = new SecuredDataSource { ID = Guid.NewGuid(), Name = "Secured", Database = Path.Combine(InProcess.Home, "secured-" + Guid.NewGuid().ToString("N") + ".db") };
			secured.Users.Roles = Roles;
			Assert.True(secured.CreateDataSource());
			try
			{
				InProcess.CaptureOutput(() => ConnectionHelper.CurrentDataSource = secured);
				Connection team = ConnectionHelper.CreateConnection(ConnectionType.Group);
				team.Name = "Team";
				team.Group = "Team";
				team.Security.RoleOverride = SecurityRoleOverride.Custom;
				team.Security.Permissions = new[]
				{
					Right(SecurityRoleRight.AddConnection, SecurityRoleOverride.Custom, "Editors", "Readers"),
					Right(SecurityRoleRight.EditConnection, SecurityRoleOverride.Custom, "Editors"),
					Right(SecurityRoleRight.DeleteConnection, SecurityRoleOverride.DenyAll),
					Right(SecurityRoleRight.Execute, SecurityRoleOverride.Custom, "Editors")
				};
				secured.SaveConnection(team);
				Connection server = Save(secured, ConnectionType.SSHShell, "Server", "Team");
				Connection hidden = ConnectionHelper.CreateConnection(ConnectionType.Group);
				hidden.Name = "Hidden";
				hidden.Group = "Hidden";
				hidden.Security.ViewOverride = SecurityRoleOverride.DenyAll;
				secured.SaveConnection(hidden);
				Save(secured, ConnectionType.SSHShell, "Vault", "Hidden");
				InProcess.CaptureOutput(() => ConnectionHelper.RefreshDataSource());

				return users.Select(user =>
				{
					secured.Users.User = user;
					LoginDataSource login = new LoginDataSource { ID = Guid.NewGuid(), Name = "Login" };
					login.Users.User = user;
					login.Users.Roles = Roles;
					Assert.True(SecurityContext.LoadIntegratedUser(login));
					Connection entry = ConnectionHelper.FindConnectionById(server.ID, null);
					Connection added = ConnectionHelper.CreateConnection(ConnectionType.SSHShell);
					added.Group = "Team";
					string visible = string.Join(",", ConnectionPermissions.FilterVisibleConnections(ConnectionHelper.AllConnections).Select(c => c.Name).Where(n => n != "Temporary Connection").OrderBy(n => n));
					return string.Format("{0}: add={1} edit={2} delete={3} open={4} visible={5}", user.UserSecurity.Name, SecurityContext.ValidateCanSave(added).Result, SecurityContext.ValidateCanEdit(entry).Result,
						SecurityContext.ValidateCanSaveStrict(entry).Result, AccessPolicy.IsAllowed(entry), visible);
				}).ToArray();
			}
			finally
			{
				InProcess.CaptureOutput(() => ConnectionHelper.CurrentDataSource = current);
				SecurityContext.LoadIntegratedUser(current);
			}
		}

		[Fact]
		public void RightsOfAUserComeFromHisRolesOnTheFolderAboveTheEntry()
		{
			UserEntity dave = User("dave", false);
			dave.Roles = null;
			dave.UserSecurity.CustomSecurity = new CustomSecurity { CustomRoles = new[] { "Editors" } }.ToXmlString();
			Assert.Equal(new[]
			{
				"bob: add=True edit=True delete=False open=True visible=Server,Team",
				"carol: add=True edit=False delete=False open=False visible=Server,Team",
				"dave: add=True edit=True delete=False open=True visible=Server,Team"
			}, RightsOf(User("bob", false, "Editors"), User("carol", false, "Readers"), dave));
		}

		[Fact]
		public void TheAdministratorHasEveryRightAndSeesWhatIsHiddenFromOthers()
		{
			Assert.Equal("alice: add=True edit=True delete=True open=True visible=Hidden,Server,Team,Vault", RightsOf(User("alice", true)).Single());
		}

		#endregion

		#region Security providers, hashing, certificates

		[Fact]
		public void SharedPassphraseEncryptsAnEntryThatAWrongPassphraseCannotRead()
		{
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			SharedPasswordSecurityProvider provider = (SharedPasswordSecurityProvider)SecurityProviders.FindProvider(SharedPasswordSecurityProvider.ProviderTitle);
			Assert.True(SharedPasswordSecurityProvider.SavePassphrase(dataSource, "s3cret"));
			Connection entry = new Connection { ID = Guid.NewGuid(), Name = "web", Host = "127.0.0.1" };

			string encrypted = provider.EncryptValue(dataSource, entry);

			Assert.DoesNotContain("<Name>web</Name>", encrypted);
			Assert.Contains("<Name>web</Name>", provider.DecryptValue(dataSource, entry.ID, encrypted));
			SharedPasswordSecurityProvider other = new SharedPasswordSecurityProvider { Passphrase = SharedPasswordSecurityProvider.ToEncryptedSecureString("wrong") };
			Assert.DoesNotContain("<Name>web</Name>", other.DecryptValue(dataSource, entry.ID, encrypted));
			string stamp = SharedPasswordSecurityProvider.EncryptPassphrase("s3cret");
			Assert.True(new SharedPasswordSecurityProvider().ValidatePassphrase(dataSource, Serializer.Serialize(new SharedPasswordSecurityProviderConfiguration(stamp))));
			Assert.False(SharedPasswordSecurityProvider.VerifyPassphrase(stamp, SharedPasswordSecurityProvider.ToEncryptedSecureString("wrong")));
		}

		[Fact]
		public void CertificateProviderEncryptsWithTheKeyOfACertificateInTheUsersStore()
		{
			string unused = InProcess.Home;
			X509Certificate2 created = CertificateUtils.CreateSelfSignedCertificate(new SelfSignedCertProperties { Name = new X500DistinguishedName("CN=RDM Provider"), KeyBitLength = 1024 });
			string pfx = Path.Combine(InProcess.Home, "provider.pfx");
			CertificateUtils.ExportCertificateToFile(created, pfx, "pfx password");
			X509Certificate2 certificate = new X509Certificate2(pfx, "pfx password", X509KeyStorageFlags.Exportable);
			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			store.Add(certificate);
			RSACryptoServiceProvider key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = certificate.Thumbprint });
			key.ImportParameters(certificate.GetRSAPrivateKey().ExportParameters(true));
			key.PersistKeyInCsp = true;
			try
			{
				byte[] entryKey = Guid.NewGuid().ToByteArray();
				CertificateSecurityProviderConfiguration configuration = new CertificateSecurityProviderConfiguration { Thumbprint = certificate.Thumbprint, Hash = CertificateSecurityProvider.EncryptWithCertificate(entryKey, certificate) };
				CertificateSecurityProvider provider = new CertificateSecurityProvider();
				DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
				Assert.True(provider.LoadCertificate(dataSource, Serializer.Serialize(configuration)));
				Connection entry = new Connection { ID = Guid.NewGuid(), Name = "db", Host = "127.0.0.1" };

				string encrypted = provider.EncryptForConnection(dataSource, entry);

				Assert.DoesNotContain("<Name>db", encrypted);
				Assert.Contains("<Name>db</Name>", provider.DecryptValue(dataSource, entry.ID, encrypted));
			}
			finally
			{
				key.PersistKeyInCsp = false;
				key.Clear();
				store.Remove(certificate);
				store.Close();
			}
		}

		[Fact]
		public void SelfSignedCertificateGoesToAPfxFileAndBack()
		{
			X509Certificate2 certificate = CertificateUtils.CreateSelfSignedCertificate(new SelfSignedCertProperties { Name = new X500DistinguishedName("CN=RDM Test"), KeyBitLength = CertificateUtils.GetKeySizeBits(CertificateKeySize.Size1024) });
			string pfx = Path.Combine(InProcess.Home, "self-signed.pfx");

			CertificateUtils.ExportCertificateToFile(certificate, pfx, "pfx password");

			X509Certificate2 loaded = new X509Certificate2(pfx, "pfx password");
			Assert.Equal(certificate.Thumbprint, loaded.Thumbprint);
			Assert.Equal(loaded.Subject, loaded.Issuer);
			Assert.True(loaded.HasPrivateKey);
			Assert.Equal(1024, loaded.GetRSAPublicKey().KeySize);
			Assert.False(CertificateUtils.CertificateExists(loaded.Thumbprint, StoreName.My, StoreLocation.CurrentUser));
		}

		[Fact]
		public void AnInvalidDistinguishedNameIsReportedAndRefused()
		{
			Assert.True(CertificateUtils.IsValidDistinguishedName("CN=host, O=Company"));
			bool valid = true;
			string output = InProcess.CaptureOutput(() => valid = CertificateUtils.IsValidDistinguishedName("CN=host, =x"));
			Assert.False(valid);
			Assert.Contains("Error", output);
		}

		[Fact]
		public void SaltedHashChangesWithThePasswordAndTheSalt()
		{
			string salt = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 });
			string hash = SecurityContext.ComputeSaltedHash("password", salt, "SHA256");

			Assert.Equal(hash, SecurityContext.ComputeSaltedHash("password", salt, "SHA256"));
			Assert.NotEqual(hash, SecurityContext.ComputeSaltedHash("passwore", salt, "SHA256"));
			Assert.NotEqual(hash, SecurityContext.ComputeSaltedHash("password", EncryptionUtils.GenerateSalt(), "SHA256"));
		}

		[Fact]
		public void SettingsWrittenEncryptedAreReadBack()
		{
			string file = Path.Combine(InProcess.Home, "settings.enc");

			SecurityContext.SaveEncryptedFile(file, new DataSourceSettings { Serial = "serial text" }, "salt", false);

			Assert.DoesNotContain("serial text", File.ReadAllText(file));
			Assert.Equal("serial text", SecurityContext.LoadEncrypted<DataSourceSettings>(file, false).Serial);
		}

		#endregion

		#region Services, two-factor, lock, licence

		[Fact]
		public void HostResolverGivesTheAddressOrNothing()
		{
			HostResolver resolver = new HostResolver();
			Assert.Equal("127.0.0.1", resolver.ResolveAddress("127.0.0.1"));
			Assert.Equal(string.Empty, resolver.ResolveAddress("no-such-host.invalid"));
		}

		[Fact]
		public void TwoFactorDescriptorsCheckTheSettingsAndCodesOfAUser()
		{
			TwoFactorProvider provider = new TwoFactorProvider();
			Assert.Equal(TwoFactorAuthenticationType.Yubikey, provider.GetDescriptorByType(TwoFactorAuthenticationType.Yubikey).AuthenticationType);
			Assert.Equal(TwoFactorAuthenticationType.GoogleAuthenticator, provider.GetDescriptorByName("Google Authenticator").AuthenticationType);
			string secret = OtpTools.ToBase32(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
			TwoFactorInfo info = new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.GoogleAuthenticator, IsConfigured = true, Key = secret };

			Assert.True(provider.IsValid(info, null));
			Assert.False(provider.IsValid(new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.GoogleAuthenticator, IsConfigured = true, Key = "AB" }, null));
			Assert.False(provider.IsValid(new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.Email, IsConfigured = true, AccountName = " " }, null));
			Assert.False(TwoFactorRegistry.IsTwoFactorConfigured(new TwoFactorInfo { AuthenticationType = TwoFactorAuthenticationType.GoogleAuthenticator }));
			TwoFactorProviderAdapter adapter = new TwoFactorProviderAdapter();
			Assert.NotNull(adapter.Authenticate("bob", secret, OtpTools.ComputeTotp(secret, DateTime.UtcNow, 30, 6), info));
			Assert.Null(adapter.Authenticate("bob", secret, "000000", info));
		}

		[Fact]
		public void LockIsUndoneOnlyByThePasswordOfItsStamp()
		{
			string unused = InProcess.Home;
			TextReader input = Console.In;
			LockManager.SetStamp("unlock me");
			try
			{
				Assert.Equal(LockManager.StoredStamp, AppConfig.ActionQueueSettings.DataSources[0].VersionStamp);
				LockManager.Lock(false);
				Assert.True(LockManager.IsLocked);

				bool unlocked = true;
				Console.SetIn(new StringReader("wrong\n"));
				InProcess.CaptureOutput(() => unlocked = LockManager.TryUnlock());
				Assert.False(unlocked);
				Assert.True(LockManager.IsLocked);

				Console.SetIn(new StringReader("unlock me\n"));
				InProcess.CaptureOutput(() => unlocked = LockManager.TryUnlock());
				Assert.True(unlocked);
				Assert.False(LockManager.IsLocked);
			}
			finally
			{
				Console.SetIn(input);
				LockManager.ClearStamps();
				LockManager.IsLocked = false;
			}
		}

		[Fact]
		public void AnEnabledLockWithoutAStampRefreshesToNoStamp()
		{
			string unused = InProcess.Home;
			LockManager.ClearStamps();
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ApplicationHost.Application.RegistryRoot).SetValue("EnableLock", 1);
			try
			{
				Assert.True(LockManager.IsLockEnabled);
				LockManager.RefreshStamp();
				Assert.False(LockManager.HasStamp);
			}
			finally
			{
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ApplicationHost.Application.RegistryRoot).DeleteValue("EnableLock", false);
			}
		}

		[Fact]
		public void LicenceFacadesGiveTheUnlicensedAnswers()
		{
			LicenseFacade licence = new LicenseFacade();
			licence.IsFreeEdition = false;
			InProcess.CaptureOutput(licence.Activate);

			Assert.True(licence.IsFreeEdition);
			Assert.False(licence.IsActivated);
			Assert.False(licence.ValidateKey("AAAA-BBBB-CCCC-DDDD"));
			Assert.Equal(string.Empty, licence.ProductKey);
			Assert.True(new EditionPolicyAdapter().IsFeatureLocked);
			Assert.False(new EditionPolicyAdapter().IsSubConnectionAllowed);
		}

		[Fact]
		public void SqlServerSecurityReachesSqlClientAndFailsWithoutAServer()
		{
			SQLServerConnectionDataSource dataSource = new SQLServerConnectionDataSource { ID = Guid.NewGuid(), Server = "127.0.0.1,1", Database = "rdm", UserName = "sa", Timeout = 1 };
			SqlServerSecurityProvider security = Assert.IsType<SqlServerSecurityProvider>(dataSource.Security);

			Assert.Equal("sa", security.LoginName);
			Assert.Throws<SqlException>(() => security.CountUserAccounts());
			SecurityClient client = new SecurityClient(new ServerConfiguration { ConnectionString = dataSource.ConnectionString, Version = "2020.1" });
			Assert.False(client.ValidateLicense("sa", false, false));
		}

		#endregion

		#region Users, roles and repositories on MariaDB

		/// <summary>
		/// The users of a SQL data source with the save steps that the SQL Server security calls.
		/// </summary>
		private class SavingUserDataAccess : UserDataAccess
		{
			public bool Save(UserEntity user)
			{
				using (IDbConnection connection = Database.OpenConnection())
				{
					connection.Open();
					IDbTransaction transaction = connection.BeginTransaction();
					bool isNew = SaveUserAccount(user, transaction);
					SaveUserLogin(user, transaction);
					SaveUserProfile(user, transaction);
					transaction.Commit();
					return isNew;
				}
			}
		}

		private class SavingDataSource : MariaDBConnectionDataSource
		{
			protected override ConnectionDataSourceBase CreateLogger()
			{
				return new SavingUserDataAccess();
			}
		}

		[Fact]
		public void NewMariaDbDatabaseGetsItsAdministratorWhosePersonalEntriesAndCustomSecurityAreKept()
		{
			Assert.True(MariaDbTests.EmptyDatabase().Upgrade(true, null));
			MariaDBConnectionDataSource dataSource = MariaDbTests.DataSource();
			ConnectionDataSourceBase security = dataSource.Security;
			Guid repository = Guid.NewGuid();
			MariaDbTests.Query("INSERT INTO Repository (ID, Name) VALUES ('" + repository + "', 'Lab')");
			try
			{
				Assert.False(security.IsSecurityEnabled);
				Assert.True(security.InitializeAdministrator());

				Assert.True(SecurityContext.LoadIntegratedUser(dataSource));
				Assert.True(SecurityContext.IsAdministrator);
				Assert.Equal(Assert.Single(security.GetUsers()).UserSecurity.ID, SecurityContext.UserInfoID);
				Assert.Equal("Lab", security.GetRepository(repository.ToString()).Name);
				Assert.True(security.EnsurePersonalConnections("<ArrayOfConnection />"));
				Assert.Equal("<ArrayOfConnection />", MariaDbTests.Query("SELECT PersonalConnections FROM UserAccount"));
				SecurityContext.CustomSecurity.DenyAdd = true;
				security.EnsureCustomSecurity();
				Assert.True(SecurityContext.LoadIntegratedUser(MariaDbTests.DataSource()));
				Assert.True(SecurityContext.CustomSecurity.DenyAdd);
			}
			finally
			{
				SecurityContext.LoadIntegratedUser(ConnectionHelper.CurrentDataSource);
			}
		}

		[Fact]
		public void CustomSecurityEnsuredBeforeAnyUserIsLoadedIsKeptForTheNewAdministrator()
		{
			Assert.True(MariaDbTests.EmptyDatabase().Upgrade(true, null));
			MariaDBConnectionDataSource dataSource = MariaDbTests.DataSource();
			try
			{
				Assert.True(SecurityContext.LoadIntegratedUser(dataSource));
				Assert.Null(SecurityContext.UserInfoID);
				SecurityContext.CustomSecurity.DenyAdd = true;
				dataSource.Security.EnsureCustomSecurity();

				Assert.True(SecurityContext.LoadIntegratedUser(MariaDbTests.DataSource()));
				Assert.True(SecurityContext.IsAdministrator);
				Assert.True(SecurityContext.CustomSecurity.DenyAdd);
			}
			finally
			{
				SecurityContext.LoadIntegratedUser(ConnectionHelper.CurrentDataSource);
			}
		}

		[Fact]
		public void SavingAUserAgainUpdatesHisAccountAndAPlainUserKeepsHisPersonalEntries()
		{
			Assert.True(MariaDbTests.EmptyDatabase().Upgrade(true, null));
			SavingDataSource dataSource = new SavingDataSource { ID = Guid.NewGuid(), Host = "127.0.0.1", Database = "rdm_test", User = "rdm_test", Password = "rdm_test" };
			SavingUserDataAccess security = (SavingUserDataAccess)dataSource.Security;
			UserEntity user = UserEntity.Create();
			user.UserSecurity.Name = SecurityContext.WindowsUserName;
			user.UserProfile.LastName = "Smith";
			RoleEntity role = new RoleEntity();
			role.UserAccount.ID = role.UserSecurity.ID = role.UserProfile.ID = role.UserProfile.UserID = Guid.NewGuid();
			role.UserSecurity.Name = "Editors";

			Assert.True(security.Save(user));
			Assert.True(security.Save(role));
			user.UserProfile.LastName = "Jones";
			Assert.False(security.Save(user));

			MariaDBConnectionDataSource reopened = MariaDbTests.DataSource();
			Assert.Equal(2L, Convert.ToInt64(MariaDbTests.Query("SELECT COUNT(*) FROM UserAccount")));
			Assert.Equal("Jones", Assert.Single(reopened.Security.GetUsers()).UserProfile.LastName);
			Assert.Equal("Editors", Assert.Single(reopened.Security.GetRoles()).UserSecurity.Name);
			try
			{
				Assert.True(SecurityContext.LoadIntegratedUser(reopened));
				Assert.False(SecurityContext.IsAdministrator);
				reopened.Security.EnsurePersonalConnections("<ArrayOfConnection />");
				Assert.Equal("<ArrayOfConnection />", MariaDbTests.Query("SELECT PersonalConnections FROM UserAccount WHERE ID = '" + user.UserAccount.ID + "'"));
			}
			finally
			{
				SecurityContext.LoadIntegratedUser(ConnectionHelper.CurrentDataSource);
			}
		}

		[Fact]
		public void NoAdministratorIsCreatedInADatabaseWithoutItsTables()
		{
			MariaDBConnectionDataSource dataSource = MariaDbTests.EmptyDatabase();
			bool created = true;

			string output = InProcess.CaptureOutput(() => created = dataSource.Security.InitializeAdministrator());

			Assert.False(created);
			Assert.Contains("Unable to save the user.", output);
			Assert.False(dataSource.Security.IsSecurityEnabled);
		}

		#endregion
	}
}

using System;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// The security of a data source: its users, roles, groups, repositories and the rights of the current user.
	/// This base is the security of a data source that has none (file data sources): security is off, the user
	/// has every right on the entries, there is nothing to manage and nothing is stored. Database and server
	/// data sources override it (UserDataAccess, RdmsConnectionSecurity, RdmoDataSourceProxy).
	/// </summary>
	public class ConnectionDataSourceBase
	{
		#region Nested types

		/// <summary>
		/// Options given when a user is saved.
		/// </summary>
		public class SharingMode
		{
		}

		/// <summary>
		/// Options of a database user: create its database login, with integrated (Windows) security or not.
		/// </summary>
		public class UserSaveOptions : SharingMode
		{
			public UserSaveOptions()
			{
			}

			public UserSaveOptions(bool createLogin, bool integratedSecurity)
			{
				CreateLogin = createLogin;
				IntegratedSecurity = integratedSecurity;
			}

			public bool CreateLogin { get; set; }

			public bool IntegratedSecurity { get; set; }
		}

		/// <summary>
		/// Same as UserSaveOptions (the name SecurityContext uses).
		/// </summary>
		public class UserSharingMode : UserSaveOptions
		{
			public UserSharingMode(bool createLogin, bool integratedSecurity)
				: base(createLogin, integratedSecurity)
			{
			}
		}

		#endregion

		/// <summary>
		/// The data source this security belongs to.
		/// </summary>
		public DataSource2 Parent { get; set; }

		#region State of the security

		/// <summary>
		/// Users and rights are enforced by the data source.
		/// </summary>
		public virtual bool IsSecurityEnabled
		{
			get { return false; }
		}

		public virtual bool IsConnected
		{
			get { return Parent != null && Parent.IsLogged; }
		}

		public virtual bool IsSubscriptionEnabled
		{
			get { return false; }
		}

		public virtual bool IsUserManagementEnabled
		{
			get { return IsSecurityEnabled && SupportsUsers; }
		}

		/// <summary>
		/// The data source asks the offline password before its offline copy is opened.
		/// </summary>
		public virtual bool RequiresOfflineLogin
		{
			get
			{
				DataSourceSettings settings = ConnectionHelper.Settings;
				return IsSecurityEnabled && settings != null && settings.PromptForOfflinePassword == PromptForOfflinePassword.Always;
			}
		}

		public virtual bool IsEditable
		{
			get { return true; }
		}

		public virtual bool IsOfflineCapable
		{
			get { return Parent != null && Parent.SupportOfflineMode; }
		}

		public virtual bool IsPrivateVaultFileBased
		{
			get { return false; }
		}

		public virtual bool IsUserLimitReached
		{
			get { return false; }
		}

		#endregion

		#region Current user

		/// <summary>
		/// Name of the current user as the security knows it (the operating system user by default).
		/// </summary>
		public virtual string UserName
		{
			get { return SecurityContext.WindowsUserName; }
		}

		public virtual string LoginUserName
		{
			get { return UserName; }
		}

		/// <summary>
		/// Name of the current user in the data source (its login).
		/// </summary>
		public virtual string CurrentDataSourceName
		{
			get { return UserName; }
		}

		public virtual bool IsDatabaseOwner
		{
			get { return false; }
		}

		public virtual bool IsServerAdministrator
		{
			get { return false; }
		}

		public virtual bool IsServerAdmin
		{
			get { return IsServerAdministrator; }
		}

		public virtual bool HasServerAdminRights
		{
			get { return IsServerAdmin; }
		}

		public virtual bool IsOwner
		{
			get { return !IsSecurityEnabled; }
		}

		public virtual bool IsCurrentUserOwner
		{
			get { return IsOwner; }
		}

		public virtual bool IsOwnerAccount
		{
			get { return IsOwner; }
		}

		public virtual bool IsOwnerUser
		{
			get { return IsOwner; }
		}

		/// <summary>
		/// Create the integrated user as an administrator when it does not exist yet.
		/// </summary>
		public virtual bool AutoCreateAdministrator
		{
			get { return false; }
		}

		public virtual bool AutoCreateDomainAdministrator
		{
			get { return false; }
		}

		/// <summary>
		/// The current user is found among the users of the data source by its name (integrated security).
		/// </summary>
		public virtual UserEntity FindIntegratedUser()
		{
			string name = UserName;
			UserEntity[] users = GetUsers();
			if (users == null || string.IsNullOrEmpty(name))
			{
				return null;
			}

			return users.FirstOrDefault(u => u.UserSecurity != null && string.Equals(u.UserSecurity.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		public virtual UserEntity GetUser()
		{
			return GetCurrentUser();
		}

		public UserEntity GetUserEntity()
		{
			return GetUser();
		}

		public virtual UserEntity GetCurrentUser()
		{
			return SecurityContext.UserInfoID.HasValue ? GetUser(SecurityContext.UserInfoID.Value) : null;
		}

		public virtual string GetUserLogin()
		{
			return CurrentDataSourceName;
		}

		public virtual string GetUserLogin(int userID)
		{
			return null;
		}

		public virtual string GetConnectionCurrentLoggedUserIDAsString()
		{
			return SecurityContext.UserInfoID.HasValue ? SecurityContext.UserInfoID.Value.ToString() : string.Empty;
		}

		public virtual string GetModifiedLoggedUserName()
		{
			return SecurityContext.WindowsUserName;
		}

		public virtual string GetModifiedUserName()
		{
			return CurrentDataSourceName;
		}

		public virtual bool Login(string userName, string password)
		{
			return true;
		}

		public virtual bool IsUserLogged(UserEntity user, string password)
		{
			return false;
		}

		public virtual bool InitializeAdministrator()
		{
			return true;
		}

		public virtual void EnsureCustomSecurity()
		{
		}

		/// <summary>
		/// Re-reads the rights of the current user after they changed.
		/// </summary>
		public virtual void RefreshCustomSecurity()
		{
			SecurityContext.Reset();
		}

		public virtual bool EnsurePersonalConnections(string connectionsData)
		{
			return false;
		}

		#endregion

		#region Rights of the current user

		/// <summary>
		/// The current user may manage the data source: always without security, else when administrator.
		/// </summary>
		protected virtual bool HasManagementRights
		{
			get { return !IsSecurityEnabled || SecurityContext.IsAdministrator; }
		}

		public bool AdministratorAccess
		{
			get { return HasManagementRights; }
		}

		/// <summary>
		/// The key of the current user's security record: his user id.
		/// </summary>
		public virtual string CurrentSecurityKey
		{
			get { return GetConnectionCurrentLoggedUserIDAsString(); }
		}

		public Guid? ActiveUserID
		{
			get { return SecurityContext.UserInfoID; }
		}

		public virtual bool CanAccessAll
		{
			get { return HasManagementRights; }
		}

		public virtual bool CanCreateRepositories
		{
			get { return false; }
		}

		public virtual bool CanManageRepositoryAccess
		{
			get { return false; }
		}

		public virtual bool CanManageGroups
		{
			get { return HasManagementRights; }
		}

		/// <summary>
		/// The user may change the security groups of the entries it sees.
		/// </summary>
		public virtual bool CanManageCurrentGroups
		{
			get { return CanManageGroups; }
		}

		public virtual bool CanManageUsers
		{
			get { return IsUserManagementEnabled && HasManagementRights; }
		}

		public virtual bool CanManageRoles
		{
			get { return IsUserManagementEnabled && HasManagementRights; }
		}

		public virtual bool CanManageSubscriptions
		{
			get { return IsSubscriptionEnabled && HasManagementRights; }
		}

		public virtual bool CanManageTwoFactor
		{
			get { return IsSecurityEnabled && HasManagementRights; }
		}

		public virtual bool CanManageFolders
		{
			get { return HasManagementRights; }
		}

		public virtual bool CanManageCredentials
		{
			get { return HasManagementRights; }
		}

		public virtual bool CanManageScripts
		{
			get { return HasManagementRights; }
		}

		public virtual bool CanManageMacros
		{
			get { return HasManagementRights; }
		}

		public virtual bool CanManageVaults
		{
			get { return HasManagementRights; }
		}

		public virtual bool CanManageReports
		{
			get { return IsSecurityEnabled && HasManagementRights; }
		}

		public virtual bool CanManageLogs
		{
			get { return IsSecurityEnabled && HasManagementRights; }
		}

		public virtual bool CanManageSettings
		{
			get { return Parent != null && Parent.IsDataSourceSettingsSupported && HasManagementRights; }
		}

		public virtual bool CanManageIntegration
		{
			get { return IsSecurityEnabled && HasManagementRights; }
		}

		public virtual bool CanManageTemplates
		{
			get { return HasManagementRights; }
		}

		public virtual bool CanChangePassword
		{
			get { return false; }
		}

		public virtual bool CanSubscribeEvents
		{
			get { return false; }
		}

		public virtual bool CanUseTwoFactor
		{
			get { return false; }
		}

		public virtual bool AllowSharing
		{
			get { return false; }
		}

		#endregion

		#region What the security supports

		public virtual bool SupportsUsers
		{
			get { return false; }
		}

		public virtual bool SupportsGroups
		{
			get { return false; }
		}

		public virtual bool SupportsUserAccounts
		{
			get { return SupportsUsers; }
		}

		public virtual bool SupportsUserStorage
		{
			get { return false; }
		}

		public virtual bool SupportsSecurityProviders
		{
			get { return false; }
		}

		public virtual bool SupportsConnectionOverrides
		{
			get { return false; }
		}

		public virtual bool SupportsRestrictedUserTypes
		{
			get { return false; }
		}

		public virtual bool SupportsDatabaseVersion
		{
			get { return false; }
		}

		public virtual bool SupportsServerVersion
		{
			get { return false; }
		}

		public virtual bool AllowsUserCreation
		{
			get { return SupportsUsers; }
		}

		public virtual bool AllowsUserDeletion
		{
			get { return SupportsUsers; }
		}

		public virtual bool AllowsUserSecurityEdit
		{
			get { return SupportsUsers; }
		}

		public virtual bool AllowsUserGroups
		{
			get { return SupportsGroups; }
		}

		public virtual bool AllowsGroupCreation
		{
			get { return SupportsGroups; }
		}

		public virtual bool AllowsGroupEdit
		{
			get { return SupportsGroups; }
		}

		public virtual bool AllowsRoleCreation
		{
			get { return SupportsUsers; }
		}

		public virtual bool AllowsRoleEdit
		{
			get { return SupportsUsers; }
		}

		public virtual bool AllowsLocalAccounts
		{
			get { return SupportsUsers; }
		}

		public virtual bool AllowsPasswordReset
		{
			get { return false; }
		}

		public virtual bool AllowsSubscriptions
		{
			get { return IsSubscriptionEnabled; }
		}

		public virtual bool HasAdminUserType
		{
			get { return false; }
		}

		public virtual bool HasDomainName
		{
			get { return false; }
		}

		public virtual bool HasRemoteServerUsers
		{
			get { return false; }
		}

		public virtual bool LoginEmailEnabled
		{
			get { return false; }
		}

		public virtual ServerUserType[] GetServerUserTypes()
		{
			return new ServerUserType[0];
		}

		public virtual ServerUserType[] GetWebUserType()
		{
			return GetServerUserTypes();
		}

		public virtual WebServerInfo GetWebServerInfo()
		{
			return null;
		}

		#endregion

		#region Users

		public UserEntity[] LoadUsers()
		{
			return GetUsers();
		}

		public virtual UserEntity[] GetUsers()
		{
			return new UserEntity[0];
		}

		public virtual UserEntity GetUser(Guid userId)
		{
			UserEntity[] users = GetUsers();
			return users == null ? null : users.FirstOrDefault(u => u.UserSecurity != null && u.UserSecurity.ID == userId);
		}

		public virtual string[] GetUserNames()
		{
			UserEntity[] users = GetUsers();
			return users == null ? new string[0] : users.Where(u => u.UserSecurity != null).Select(u => u.UserSecurity.Name).ToArray();
		}

		public bool HasUserId(Guid userId)
		{
			return GetUser(userId) != null;
		}

		public virtual bool IsUserValid(UserEntity user)
		{
			return user != null && user.UserSecurity != null && user.UserSecurity.IsEnabled;
		}

		public virtual bool ValidateUserName(string userName, bool isNew, bool showMessage)
		{
			return !string.IsNullOrEmpty(userName);
		}

		public virtual SaveDataRowResult SaveUser(UserEntity user, bool isNew, string password, SharingMode sharingMode, Guid[] groupIds = null)
		{
			return SaveDataRowResult.Failed;
		}

		public virtual bool UpdateUser(UserEntity user)
		{
			return false;
		}

		public virtual bool DeleteUser(UserEntity user)
		{
			return false;
		}

		public virtual SaveDataRowResult SaveUserNames(string[] userNames)
		{
			return SaveDataRowResult.Failed;
		}

		public virtual bool UpdatePassword(string oldPassword, string newPassword)
		{
			return false;
		}

		public virtual bool UpdateUserInfo(string value)
		{
			return false;
		}

		public virtual bool UpdateUserTheme(Guid userId, Guid? themeId)
		{
			return false;
		}

		public virtual void UpdateUserNotificationBarAsViewed(string notificationBarId, bool dismiss)
		{
		}

		public virtual bool ResendEmailRegistration(UserEntity user)
		{
			return false;
		}

		public virtual bool DeleteEmailLogin(Guid id)
		{
			return false;
		}

		public virtual bool CheckUserSecurity(UserEntity user, string value)
		{
			return !IsSecurityEnabled;
		}

		public virtual void SetUserOverride(string userId, bool value)
		{
		}

		public virtual UserInfoHistoryEntity[] GetUserHistory(Guid id)
		{
			return new UserInfoHistoryEntity[0];
		}

		/// <summary>
		/// Table of the users of the data source.
		/// </summary>
		public DataTable GetUserInfoTable()
		{
			return GetUserTable();
		}

		public virtual DataTable GetUserTable()
		{
			return null;
		}

		/// <summary>
		/// Table of the security rows of one user.
		/// </summary>
		public DataTable GetUserTableFor(Guid userId)
		{
			return GetUserSecurityTable(userId);
		}

		public virtual DataTable GetUserSecurityTable()
		{
			return null;
		}

		public virtual DataTable GetUserSecurityTable(Guid userId)
		{
			return null;
		}

		public virtual string GetUserQuery()
		{
			return null;
		}

		public virtual string GetUserListQuery()
		{
			return null;
		}

		public virtual Guid[] GetUserRepositoryIds(Guid userId)
		{
			return new Guid[0];
		}

		public virtual Guid[] GetUserGroupIds(Guid userId)
		{
			return new Guid[0];
		}

		#endregion

		#region Roles

		public RoleEntity[] LoadRoles()
		{
			return GetRoles();
		}

		public virtual RoleEntity[] GetRoles()
		{
			return new RoleEntity[0];
		}

		public string GetRoleName(int index)
		{
			RoleEntity role = GetRoleAt(index);
			return role == null || role.UserSecurity == null ? null : role.UserSecurity.Name;
		}

		public string GetRoleDisplayName(int index)
		{
			RoleEntity role = GetRoleAt(index);
			if (role == null)
			{
				return null;
			}

			if (role.UserAccount != null && !string.IsNullOrEmpty(role.UserAccount.FullName))
			{
				return role.UserAccount.FullName;
			}

			return role.UserSecurity == null ? null : role.UserSecurity.Name;
		}

		public virtual SaveDataRowResult SaveRole(RoleEntity role, Guid[] groups)
		{
			return SaveDataRowResult.Failed;
		}

		public virtual bool DeleteRole(RoleEntity role)
		{
			return false;
		}

		private RoleEntity GetRoleAt(int index)
		{
			RoleEntity[] roles = GetRoles();
			if (roles == null || index < 0 || index >= roles.Length)
			{
				return null;
			}

			return roles[index];
		}

		#endregion

		#region Groups

		/// <summary>
		/// Table of the security groups.
		/// </summary>
		public DataTable GetGroupTable()
		{
			return GetGroups();
		}

		public virtual DataTable GetGroups()
		{
			return GetGroupList();
		}

		public virtual DataTable GetGroupList()
		{
			return null;
		}

		public virtual DataTable GetGroupList(Guid noGroupValue)
		{
			return GetGroupList();
		}

		public virtual DataTable GetGroupsForUser(Guid userId)
		{
			return null;
		}

		public virtual Guid[] GetGroupsAndChildrenForUser(Guid id)
		{
			return new Guid[0];
		}

		public virtual GroupInfoHistoryEntity[] GetGroupHistory(Guid id)
		{
			return new GroupInfoHistoryEntity[0];
		}

		public SaveDataRowResult SaveRecord(ConnectionInfo2 groupInfo)
		{
			return SaveGroup(groupInfo);
		}

		public virtual SaveDataRowResult SaveGroup(ConnectionInfo2 group)
		{
			return SaveConnections(group);
		}

		public virtual SaveDataRowResult SaveConnections(ConnectionInfo2 connectionInfo)
		{
			return SaveDataRowResult.Failed;
		}

		public virtual bool DeleteGroup(Guid groupId)
		{
			return false;
		}

		public virtual bool IsOnlineConnectionGroup(Guid dataSourceId)
		{
			return false;
		}

		#endregion

		#region Repositories

		public RepositoryEntity[] LoadRepositories(bool includeDefault)
		{
			return GetRepositories(includeDefault);
		}

		public virtual RepositoryEntity[] GetRepositories(bool includeDefault = false)
		{
			return new RepositoryEntity[0];
		}

		public virtual RepositoryEntity GetRepository(string repositoryID)
		{
			if (string.IsNullOrEmpty(repositoryID))
			{
				return null;
			}

			RepositoryEntity[] repositories = GetRepositories(false);
			return repositories == null ? null : repositories.FirstOrDefault(r => string.Equals(r.ID.ToString(), repositoryID, StringComparison.OrdinalIgnoreCase));
		}

		public string[] GetRepositoryNames()
		{
			RepositoryEntity[] repositories = GetRepositories(false);
			return repositories == null ? new string[0] : repositories.Select(r => r.Name).ToArray();
		}

		public virtual SaveDataRowResult SaveRepository(RepositoryEntity repository)
		{
			return SaveConnectionsRepository(repository);
		}

		public virtual SaveDataRowResult SaveConnectionsRepository(RepositoryEntity repository)
		{
			return SaveDataRowResult.Failed;
		}

		/// <summary>
		/// The user may open the repository (every repository without security).
		/// </summary>
		public virtual bool HasAccessToRepository(string repositoryId, string userName)
		{
			return !IsSecurityEnabled || SecurityContext.IsAdministrator;
		}

		public virtual bool IsRepositoryAllowed(Guid repositoryId)
		{
			return !IsSecurityEnabled || SecurityContext.IsAdministrator;
		}

		public virtual bool IsUserInRepository(Guid repositoryId, Guid? userId)
		{
			if (!IsSecurityEnabled)
			{
				return true;
			}

			if (!userId.HasValue)
			{
				return false;
			}

			Guid[] repositoryIds = GetUserRepositoryIds(userId.Value);
			return repositoryIds != null && repositoryIds.Contains(repositoryId);
		}

		public virtual bool ValidateRepository(SecurityInfo securityInfo)
		{
			return true;
		}

		#endregion

		#region Subscriptions

		public virtual SubscriptionEntity[] GetSubscriptions(Guid groupID)
		{
			return new SubscriptionEntity[0];
		}

		public SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
		{
			return SaveSettings(subscriptions);
		}

		public virtual SaveInfoItem[] SaveSettings(SubscriptionEntity[] selectedSubscriptions)
		{
			return new SaveInfoItem[0];
		}

		#endregion

		#region Date display

		/// <summary>
		/// How the dates of this data source's users are shown (HumanizeOptions gives its own).
		/// </summary>
		public virtual bool UseRelativeDates
		{
			get { return false; }
		}

		public virtual bool ShowSeconds
		{
			get { return false; }
		}

		public virtual bool UseLocalTime
		{
			get { return true; }
		}

		public virtual bool AllowNegativeSpans
		{
			get { return false; }
		}

		public virtual bool IncludeWeeks
		{
			get { return false; }
		}

		#endregion

		#region Two-factor authentication

		public virtual TwoFactorInfo GetTwoFactorInfo(Guid id)
		{
			return null;
		}

		public TwoFactorInfo GetTwoFactorInfoByAccount(string userName)
		{
			return GetTwoFactorAuthenticationEmailInfo(userName);
		}

		public virtual TwoFactorInfo GetTwoFactorAuthenticationEmailInfo(string login)
		{
			return null;
		}

		public virtual TwoFactorInfo GetTwoFactorAuthenticationEmailInfo(Guid tfaSessionId)
		{
			return null;
		}

		public virtual bool SaveTwoFactorInfo(string userName, TwoFactorInfo twoFactorInfo)
		{
			return false;
		}

		public virtual bool SaveTwoFactorAuthenticationEmail(string assistantPassword, TwoFactorInfo tfaInfo)
		{
			return false;
		}

		/// <summary>
		/// Checks the second factor of a user; true when the data source has no two-factor authentication.
		/// </summary>
		public virtual bool CheckTwoFactor(string userName, bool firstOption, bool secondOption)
		{
			return !CanUseTwoFactor;
		}

		#endregion

		#region Offline

		public bool ValidateOffline(SecurityInfo securityInfo)
		{
			return ValidateOfflinePassword(securityInfo);
		}

		public virtual bool ValidateOfflinePassword(SecurityInfo securityInfo)
		{
			return ValidateRepository(securityInfo);
		}

		#endregion

		#region Settings, overrides, history

		public virtual void SaveSettings()
		{
		}

		public virtual bool DeleteSetting(int id)
		{
			return false;
		}

		public virtual string GetOverridesHash()
		{
			return null;
		}

		/// <summary>
		/// Entry overrides of the current user (serialized), applied to the entries when they are loaded.
		/// </summary>
		public virtual string GetOverrides()
		{
			UserEntity user = GetUser();
			return user == null || user.UserAccount == null ? null : user.UserAccount.ConnectionOverrides;
		}

		public virtual void SetConnectionOverrides(string connectionOverrides)
		{
		}

		public virtual void UpdateUserConnectionOverrides(string value)
		{
			SetConnectionOverrides(value);
		}

		public virtual string GetHistory(int id)
		{
			return null;
		}

		public virtual bool DeleteHistory(int id)
		{
			return false;
		}

		public virtual SaveDataRowResult DeleteMessages(string[] messagesId)
		{
			return SaveDataRowResult.Failed;
		}

		public virtual string[] GetIndexedData()
		{
			return new string[0];
		}

		public virtual void CleanVaultCache()
		{
		}

		public virtual bool ValidateServerAddress(string serverAddress, bool isCloudConnection, bool showMessage)
		{
			return !string.IsNullOrEmpty(serverAddress);
		}

		#endregion

		#region Security providers

		/// <summary>
		/// Registers the data source with a security provider (encrypting its entries with it).
		/// </summary>
		public virtual bool Register(IConnectionSerializer serializer, ConnectionSecurity securityProvider, Connection[] selectedConnections)
		{
			return ChangeSecurityProvider(serializer, securityProvider, selectedConnections);
		}

		public virtual bool ChangeSecurityProvider(IConnectionSerializer serializer, ConnectionSecurity security, Connection[] connections)
		{
			return false;
		}

		#endregion
	}
}

using System;
using System.Data;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper
{
	/// <summary>
	/// Client of the Remote Desktop Manager Server web API (the server's address followed by its API path).
	/// One method per server operation; <see cref="Login"/> keeps the session key that the other calls send.
	/// </summary>
	public class RDMSWebClient : WebApiClientBase
	{
		public RDMSWebClient(string url)
			: base(url)
		{
		}

		public SaveInfoEntity AddUser(UserEntity user, string password)
		{
			return Post<SaveInfoEntity>("AddUser", new { user, password });
		}

		public SaveInfoEntity AddUserInfo(UserInfoEntity userInfo, string password)
		{
			return Post<SaveInfoEntity>("AddUserInfo", new { userInfo, password });
		}

		public InfoDataEntity<bool> AzureMFAValidate(string userName, string password, string code, AzureMFAMode mode)
		{
			return Post<InfoDataEntity<bool>>("AzureMFAValidate", new { userName, password, code, mode });
		}

		public SaveInfoEntity BackupNow()
		{
			return Get<SaveInfoEntity>("BackupNow");
		}

		public DeleteInfoEntity DeleteDataSourceSettingHistory(int historyID)
		{
			return Post<DeleteInfoEntity>("DeleteDataSourceSettingHistory", new { historyID });
		}

		public DeleteInfoEntity DeleteEmailLogin(Guid id)
		{
			return Post<DeleteInfoEntity>("DeleteEmailLogin", new { id });
		}

		public DeleteInfoEntity DeleteGroupInfoHistory(int historyID)
		{
			return Post<DeleteInfoEntity>("DeleteGroupInfoHistory", new { historyID });
		}

		public SaveInfoEntity DeleteHistory(Guid? connectionID, int? historyID, DateTime? beforeDate)
		{
			return Post<SaveInfoEntity>("DeleteHistory", new { connectionID, historyID, beforeDate });
		}

		public DeleteInfoEntity DeleteMessages(string[] messageIDs)
		{
			return Post<DeleteInfoEntity>("DeleteMessages", new { messageIDs });
		}

		public DeleteInfoEntity DeleteRepository(Guid repositoryID, Guid? newRepositoryID)
		{
			return Post<DeleteInfoEntity>("DeleteRepository", new { repositoryID, newRepositoryID });
		}

		public DeleteInfoEntity DeleteRoleInfo(Guid roleInfoID)
		{
			return Post<DeleteInfoEntity>("DeleteRoleInfo", new { roleInfoID });
		}

		public DeleteInfoEntity DeleteUserInfoHistory(int historyID)
		{
			return Post<DeleteInfoEntity>("DeleteUserInfoHistory", new { historyID });
		}

		public InfoMultipleDataEntity<AttachmentItem> GetAttachments(string connectionID)
		{
			return Post<InfoMultipleDataEntity<AttachmentItem>>("GetAttachments", new { connectionID });
		}

		public InfoDataEntity<AuthAnvilSettingsEntity> GetAuthAnvilSettings()
		{
			return Get<InfoDataEntity<AuthAnvilSettingsEntity>>("GetAuthAnvilSettings");
		}

		public InfoMultipleDataEntity<TwoFactorAuthenticationType> GetAvailableTwoFactorMethods()
		{
			return Get<InfoMultipleDataEntity<TwoFactorAuthenticationType>>("GetAvailableTwoFactorMethods");
		}

		public InfoDataEntity<BackupJobEntity> GetBackupJob()
		{
			return Get<InfoDataEntity<BackupJobEntity>>("GetBackupJob");
		}

		public InfoMultipleDataEntity<BackupLogEntity> GetBackupLogs(string databaseName)
		{
			return Post<InfoMultipleDataEntity<BackupLogEntity>>("GetBackupLogs", new { databaseName });
		}

		public InfoDataEntity<CacheValues> GetCacheValues(Guid dataSourceID)
		{
			return Post<InfoDataEntity<CacheValues>>("GetCacheValues", new { dataSourceID });
		}

		public InfoDataEntity<string> GetConnectionCacheID()
		{
			return Get<InfoDataEntity<string>>("GetConnectionCacheID");
		}

		public InfoDataEntity<string> GetConnectionCurrentLoggedUserID()
		{
			return Get<InfoDataEntity<string>>("GetConnectionCurrentLoggedUserID");
		}

		public InfoMultipleDataEntity<ConnectionHistoryEntity> GetConnectionHistory(Guid connectionID)
		{
			return Post<InfoMultipleDataEntity<ConnectionHistoryEntity>>("GetConnectionHistory", new { connectionID });
		}

		public InfoDataEntity<string> GetConnectionHistoryData(Guid connectionID, int historyID)
		{
			return Post<InfoDataEntity<string>>("GetConnectionHistoryData", new { connectionID, historyID });
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetConnections(Guid connectionID)
		{
			return Post<InfoMultipleDataEntity<ConnectionLogEntity>>("GetConnections", new { connectionID });
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetConnectionsLite()
		{
			return Get<InfoMultipleDataEntity<ConnectionLogEntity>>("GetConnectionsLite");
		}

		public InfoDataEntity<UserEntity> GetCurrentUser(RDMOLoginParameters loginParameters)
		{
			return Post<InfoDataEntity<UserEntity>>("GetCurrentUser", new { loginParameters });
		}

		public InfoDataEntity<DataSourceSettingsEntity> GetDataSourceSettings(DataOptionsEntity options)
		{
			return Post<InfoDataEntity<DataSourceSettingsEntity>>("GetDataSourceSettings", new { options });
		}

		public InfoDataEntity<string> GetDataSourceSettingHistory(int historyID)
		{
			return Post<InfoDataEntity<string>>("GetDataSourceSettingHistory", new { historyID });
		}

		public InfoMultipleDataEntity<DataSourceSettingHistoryEntity> GetDataSourceSettingHistories()
		{
			return Get<InfoMultipleDataEntity<DataSourceSettingHistoryEntity>>("GetDataSourceSettingHistories");
		}

		public InfoMultipleDataEntity<DuoDevice> GetDuoDevices(string userName)
		{
			return Post<InfoMultipleDataEntity<DuoDevice>>("GetDuoDevices", new { userName });
		}

		public InfoMultipleDataEntity<DuoDevice> GetDuoDevicesFromBody(string body)
		{
			return Post<InfoMultipleDataEntity<DuoDevice>>("GetDuoDevicesFromBody", new { body });
		}

		public InfoDataEntity<DuoSettingsEntity> GetDuoSettings()
		{
			return Get<InfoDataEntity<DuoSettingsEntity>>("GetDuoSettings");
		}

		public InfoDataEntity<bool> GetForcePublicIPValidation()
		{
			return Get<InfoDataEntity<bool>>("GetForcePublicIPValidation");
		}

		public InfoDataEntity<string> GetGatewaysConfiguration()
		{
			return Get<InfoDataEntity<string>>("GetGatewaysConfiguration");
		}

		public InfoDataEntity<string> GetGroupInfoHistory(int historyID)
		{
			return Post<InfoDataEntity<string>>("GetGroupInfoHistory", new { historyID });
		}

		public InfoMultipleDataEntity<GroupInfoHistoryEntity> GetGroupInfoHistories(Guid groupInfoID)
		{
			return Post<InfoMultipleDataEntity<GroupInfoHistoryEntity>>("GetGroupInfoHistories", new { groupInfoID });
		}

		public InfoDataEntity<DataTable> GetLogStatistics()
		{
			return Get<InfoDataEntity<DataTable>>("GetLogStatistics");
		}

		public InfoMultipleDataEntity<string> GetLoggedUserNames()
		{
			return Get<InfoMultipleDataEntity<string>>("GetLoggedUserNames");
		}

		public InfoMultipleDataEntity<LoginAttemptEntity> GetLoginAttempts(LoginAttemptFilterEntity filter)
		{
			return Post<InfoMultipleDataEntity<LoginAttemptEntity>>("GetLoginAttempts", new { filter });
		}

		public InfoMultipleDataEntity<LogMessageEntity> GetLogMessages(FilterMessageEntity filter)
		{
			return Post<InfoMultipleDataEntity<LogMessageEntity>>("GetLogMessages", new { filter });
		}

		public InfoDataEntity<byte[]> GetMaxSessionVersion(Guid dataSourceID)
		{
			return Post<InfoDataEntity<byte[]>>("GetMaxSessionVersion", new { dataSourceID });
		}

		public InfoDataEntity<string> GetModifiedLoggedUserName()
		{
			return Get<InfoDataEntity<string>>("GetModifiedLoggedUserName");
		}

		public InfoDataEntity<string> GetModifiedUserName()
		{
			return Get<InfoDataEntity<string>>("GetModifiedUserName");
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedCOnnections()
		{
			return Get<InfoMultipleDataEntity<ConnectionLogEntity>>("GetOpenedCOnnections");
		}

		public InfoDataEntity<string> GetPersonnalConnections()
		{
			return Get<InfoDataEntity<string>>("GetPersonnalConnections");
		}

		public InfoDataEntity<RemoteCommandDefinition> GetRemoteCommandDefinition(string commandName)
		{
			return Post<InfoDataEntity<RemoteCommandDefinition>>("GetRemoteCommandDefinition", new { commandName });
		}

		public InfoMultipleDataEntity<RemoteCommandDefinition> GetRemoteCommandDefinitions()
		{
			return Get<InfoMultipleDataEntity<RemoteCommandDefinition>>("GetRemoteCommandDefinitions");
		}

		public InfoMultipleDataEntity<RepositoryEntity> GetRepositories()
		{
			return Get<InfoMultipleDataEntity<RepositoryEntity>>("GetRepositories");
		}

		public InfoDataEntity<RepositoryEntity> GetRepository(Guid repositoryID)
		{
			return Post<InfoDataEntity<RepositoryEntity>>("GetRepository", new { repositoryID });
		}

		public InfoMultipleDataEntity<RoleInfoEntity> GetRoleInfos()
		{
			return Get<InfoMultipleDataEntity<RoleInfoEntity>>("GetRoleInfos");
		}

		public InfoMultipleDataEntity<RoleEntity> GetRoles()
		{
			return Get<InfoMultipleDataEntity<RoleEntity>>("GetRoles");
		}

		public InfoDataEntity<string> GetStringHistory(int historyID)
		{
			return Post<InfoDataEntity<string>>("GetStringHistory", new { historyID });
		}

		public InfoMultipleDataEntity<SubscriptionEntity> GetSubscriptions(Guid userInfoID)
		{
			return Post<InfoMultipleDataEntity<SubscriptionEntity>>("GetSubscriptions", new { userInfoID });
		}

		public InfoDataEntity<DataTable> GetTodos(RDMSTodoFilter filter)
		{
			return Post<InfoDataEntity<DataTable>>("GetTodos", new { filter });
		}

		public InfoMultipleDataEntity<TwoFactorAuthenticationType> GetTwoFactorAvailable()
		{
			return Get<InfoMultipleDataEntity<TwoFactorAuthenticationType>>("GetTwoFactorAvailable");
		}

		public InfoDataEntity<int> GetTwoFactorEmailInterval()
		{
			return Get<InfoDataEntity<int>>("GetTwoFactorEmailInterval");
		}

		public InfoDataEntity<TwoFactorInfo> GetTwoFactorInfo(string userName)
		{
			return Post<InfoDataEntity<TwoFactorInfo>>("GetTwoFactorInfo", new { userName });
		}

		public InfoDataEntity<TwoFactorInfo> GetTwoFactorInfoByUserName(string userName)
		{
			return Post<InfoDataEntity<TwoFactorInfo>>("GetTwoFactorInfoByUserName", new { userName });
		}

		public InfoDataEntity<WebServerInfo> GetTwoFactorServerType()
		{
			return Get<InfoDataEntity<WebServerInfo>>("GetTwoFactorServerType");
		}

		public InfoMultipleDataEntity<TwoFactorAuthenticationType> GetTwoFactorSupportedType()
		{
			return Get<InfoMultipleDataEntity<TwoFactorAuthenticationType>>("GetTwoFactorSupportedType");
		}

		public InfoDataEntity<string> GetUserConfiguration()
		{
			return Get<InfoDataEntity<string>>("GetUserConfiguration");
		}

		public InfoMultipleDataEntity<Guid> GetUserGroupIdentifier(Guid userInfoID)
		{
			return Post<InfoMultipleDataEntity<Guid>>("GetUserGroupIdentifier", new { userInfoID });
		}

		public InfoMultipleDataEntity<UserInfoHistoryEntity> GetUserHistory(Guid userInfoID)
		{
			return Post<InfoMultipleDataEntity<UserInfoHistoryEntity>>("GetUserHistory", new { userInfoID });
		}

		public InfoDataEntity<UserEntity> GetUserInfo(Guid userInfoID)
		{
			return Post<InfoDataEntity<UserEntity>>("GetUserInfo", new { userInfoID });
		}

		public InfoMultipleDataEntity<UserInfoEntity> GetUserInfos()
		{
			return Get<InfoMultipleDataEntity<UserInfoEntity>>("GetUserInfos");
		}

		public InfoMultipleDataEntity<TwoFactorAuthenticationType> GetUserTwoFactorMethods()
		{
			return Get<InfoMultipleDataEntity<TwoFactorAuthenticationType>>("GetUserTwoFactorMethods");
		}

		public InfoMultipleDataEntity<string> GetUserTypes()
		{
			return Get<InfoMultipleDataEntity<string>>("GetUserTypes");
		}

		public InfoMultipleDataEntity<UserInfoEntity> GetUsersInfo()
		{
			return Get<InfoMultipleDataEntity<UserInfoEntity>>("GetUsersInfo");
		}

		public InfoMultipleDataEntity<string> GetUsersLocked()
		{
			return Get<InfoMultipleDataEntity<string>>("GetUsersLocked");
		}

		public InfoMultipleDataEntity<string> GetVersion()
		{
			return Get<InfoMultipleDataEntity<string>>("GetVersion");
		}

		public InfoDataEntity<bool> IsOnlineConnectionGroup(Guid dataSourceID)
		{
			return Post<InfoDataEntity<bool>>("IsOnlineConnectionGroup", new { dataSourceID });
		}

		public BaseResultEntity LogOut()
		{
			try
			{
				return Get<BaseResultEntity>("LogOut");
			}
			finally
			{
				SessionKey = null;
			}
		}

		public InfoDataEntity<bool> NoSessionNoAuth()
		{
			return Get<InfoDataEntity<bool>>("NoSessionNoAuth");
		}

		public SaveInfoEntity ResendEmailRegistration(UserEntity user)
		{
			return Post<SaveInfoEntity>("ResendEmailRegistration", new { user });
		}

		public SaveInfoEntity ResetPassword(UserEntity user, string newPassword)
		{
			return Post<SaveInfoEntity>("ResetPassword", new { user, newPassword });
		}

		public InfoDataEntity<RemoteCommandBatchResult> RunRemoteCommandBatch(RemoteCommandBatchInput input)
		{
			return Post<InfoDataEntity<RemoteCommandBatchResult>>("RunRemoteCommandBatch", new { input });
		}

		public InfoDataEntity<RemoteCommandResult> RunRemoteCommand(string commandName, RemoteCommandInput input)
		{
			return Post<InfoDataEntity<RemoteCommandResult>>("RunRemoteCommand", new { commandName, input });
		}

		public SaveInfoEntity SaveAccountInfo(SaveAccountInfoEntity account)
		{
			return Post<SaveInfoEntity>("SaveAccountInfo", new { account });
		}

		public SaveInfoEntity SaveBackupJob(BackupJobEntity backupJob)
		{
			return Post<SaveInfoEntity>("SaveBackupJob", new { backupJob });
		}

		public InfoDataEntity<bool> SavePassword(string userName, string otp)
		{
			return Post<InfoDataEntity<bool>>("SavePassword", new { userName, otp });
		}

		public SaveInfoEntity SavePersonnalConnections(string xml)
		{
			return Post<SaveInfoEntity>("SavePersonnalConnections", new { xml });
		}

		public BaseResultEntity SaveRepository(RepositoryEntity repository)
		{
			return Post<BaseResultEntity>("SaveRepository", new { repository });
		}

		public BaseResultEntity SaveRole(RoleEntity role)
		{
			return Post<BaseResultEntity>("SaveRole", new { role });
		}

		public SaveInfoEntity SaveRoleInfo(RoleInfoEntity roleInfo)
		{
			return Post<SaveInfoEntity>("SaveRoleInfo", new { roleInfo });
		}

		public InfoMultipleDataEntity<SaveInfoItem> SaveSubscriptions(SubscriptionEntity[] subscriptions)
		{
			return Post<InfoMultipleDataEntity<SaveInfoItem>>("SaveSubscriptions", new { subscriptions });
		}

		public SaveInfoEntity SaveTodo(TodoEntity todo)
		{
			return Post<SaveInfoEntity>("SaveTodo", new { todo });
		}

		public SaveInfoEntity SaveTodoUsers(TodoUsersEntity todoUsers)
		{
			return Post<SaveInfoEntity>("SaveTodoUsers", new { todoUsers });
		}

		public SaveInfoEntity SaveTwoFactorInfo(string userName, TwoFactorInfo twoFactorInfo)
		{
			return Post<SaveInfoEntity>("SaveTwoFactorInfo", new { userName, twoFactorInfo });
		}

		public SaveInfoEntity SaveUserInfo(UserInfoEntity userInfo)
		{
			return Post<SaveInfoEntity>("SaveUserInfo", new { userInfo });
		}

		public InfoDataEntity<bool> SendTwoFactorEmail(TwoFactorInfo twoFactorInfo)
		{
			return Post<InfoDataEntity<bool>>("SendTwoFactorEmail", new { twoFactorInfo });
		}

		public InfoDataEntity<TwoFactorResult> SendTwoFactorSMS(TwoFactorInfo twoFactorInfo)
		{
			return Post<InfoDataEntity<TwoFactorResult>>("SendTwoFactorSMS", new { twoFactorInfo });
		}

		public InfoDataEntity<bool> SetLastOpenTime(Guid repositoryID)
		{
			return Post<InfoDataEntity<bool>>("SetLastOpenTime", new { repositoryID });
		}

		public SaveInfoEntity SetResetTwoFactor(string userName, bool reset)
		{
			return Post<SaveInfoEntity>("SetResetTwoFactor", new { userName, reset });
		}

		public InfoMultipleDataEntity<ServerUserType> SupportedServerUserTypes()
		{
			return Get<InfoMultipleDataEntity<ServerUserType>>("SupportedServerUserTypes");
		}

		public SaveInfoEntity TruncateHistory(DateTime beforeDate)
		{
			return Post<SaveInfoEntity>("TruncateHistory", new { beforeDate });
		}

		public SaveInfoEntity UnlockUsers(string[] userNames)
		{
			return Post<SaveInfoEntity>("UnlockUsers", new { userNames });
		}

		public SaveInfoEntity UpdateLogEntry(LogEntryEntity logEntry)
		{
			return Post<SaveInfoEntity>("UpdateLogEntry", new { logEntry });
		}

		public SaveInfoEntity UpdateLogEntryEnd(RDMOLogEntry logEntry)
		{
			return Post<SaveInfoEntity>("UpdateLogEntryEnd", new { logEntry });
		}

		public SaveInfoEntity UpdateUserInfo(string data)
		{
			return Post<SaveInfoEntity>("UpdateUserInfo", new { data });
		}

		public SaveInfoEntity UpdateUserName(UserEntity user)
		{
			return Post<SaveInfoEntity>("UpdateUserName", new { user });
		}

		public SaveInfoEntity UpdateUserNotificationBarAsViewed(string notificationBarID, bool dismiss)
		{
			return Post<SaveInfoEntity>("UpdateUserNotificationBarAsViewed", new { notificationBarID, dismiss });
		}

		public SaveInfoEntity UpdateUserTheme(Guid userID, Guid? themeID)
		{
			return Post<SaveInfoEntity>("UpdateUserTheme", new { userID, themeID });
		}
	}
}

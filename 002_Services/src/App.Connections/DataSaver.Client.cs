using System;
using System.Data;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// The calls of the Remote Desktop Manager Server data source (<see cref="BusinessBase"/>) served by the web API
	/// client: each one runs the matching DataSaver request.
	/// </summary>
	public sealed partial class DataSaver
	{
		protected override bool IsUserCanceledCore
		{
			get { return IsCachingDisabled; }
			set { IsCachingDisabled = value; }
		}

		#region Users, roles and groups

		protected override SaveResult AddUserCore(UserEntity user)
		{
			return SaveUser(user, user.UserAccount.Password);
		}

		protected override SaveResult AddUserUsingGroupsCore(RDMOUserInfo userInfo)
		{
			return SaveUserInfo(userInfo, null);
		}

		protected override SaveResult SaveUserForGroupCore(RDMOUserInfo userInfo, string newPassword)
		{
			SaveResult result = SaveUserInfo(userInfo);
			if (result == SaveResult.Success && !string.IsNullOrEmpty(newPassword))
			{
				result = ResetUserPassword(RdmoMapper.ToUserEntity(userInfo), newPassword) ? SaveResult.Success : SaveResult.Error;
			}

			return result;
		}

		/// <summary>
		/// Saves an existing user and, when one is given, its new password.
		/// </summary>
		protected override SaveResult ChangePasswordCore(UserEntity user, string newPassword)
		{
			SaveResult result = SaveUser2(user);
			if (result == SaveResult.Success && !string.IsNullOrEmpty(newPassword))
			{
				result = ResetUserPassword(user, newPassword) ? SaveResult.Success : SaveResult.Error;
			}

			return result;
		}

		protected override SaveResult DeleteRoleCore(Guid roleID)
		{
			return DeleteCredentialByGuid(roleID);
		}

		protected override SaveResult DeleteUserCore(Guid userID)
		{
			return DeleteVaultByGuid(userID);
		}

		protected override UserEntity GetUserCore(Guid userID)
		{
			return GetUser(userID);
		}

		protected override UserEntity[] GetUsersCore()
		{
			return GetUsers();
		}

		protected override RDMOUserInfo[] GetMyUsersCore()
		{
			return GetUserInfos();
		}

		protected override RoleEntity[] GetRolesCore()
		{
			return GetRoles2();
		}

		protected override RDMORoleInfo[] GetMyRolesCore()
		{
			return GetRoleInfos();
		}

		protected override SaveResult SaveRoleCore(RoleEntity role)
		{
			return SaveRole(role);
		}

		protected override SaveResult SaveRoleCore(RDMORoleInfo roleInfo)
		{
			return SaveRoleInfo(roleInfo);
		}

		protected override string[] GetUserNamesCore()
		{
			return DataOf(InvokeWithRetry<InfoMultipleDataEntity<string>>(new ApiRequest<InfoMultipleDataEntity<string>>(GetUserNames)));
		}

		protected override RDMOGroupInfo[] GetGroupsCore()
		{
			return GetGroupInfos2();
		}

		protected override RDMOGroupInfo[] GetGroupsCore(Guid userID)
		{
			return GetGroupInfosById(userID);
		}

		protected override Guid[] GetGroupsAndChildrenForUserCore(Guid userID)
		{
			return GetRelatedIds(userID);
		}

		protected override string[] GetGroupNamesCore()
		{
			return GetAllConnectionNames();
		}

		protected override SaveResult SaveConnectionsCore(string originalName, RDMOGroupInfo groupInfo)
		{
			return SaveGroup(originalName, groupInfo);
		}

		protected override GroupInfoHistoryEntity[] GetGroupHistoryCore(Guid groupID)
		{
			return GetGroupInfoHistory(groupID);
		}

		protected override string GetHistoryCore(int id)
		{
			return GetGroupHistoryEntry(id);
		}

		protected override SaveResult DeleteHistoryCore(int id)
		{
			return DeleteFolderById(id);
		}

		protected override UserInfoHistoryEntity[] GetUserHistoryCore(Guid userID)
		{
			return GetUserInfoHistory(userID);
		}

		protected override string GetUserLoginCore(int id)
		{
			return GetMessageById(id);
		}

		protected override ServerUserType[] GetWebUserTypeCore()
		{
			return GetServerUserTypes();
		}

		protected override void CleanVaultCacheCore(string userSettings)
		{
			SaveByKey(userSettings);
		}

		protected override void UpdateUserInfoCore(string data)
		{
			Call(client => client.UpdateUserInfo(data));
		}

		protected override SaveResult UpdateUserThemeCore(Guid userID, Guid? themeID)
		{
			return ResultOf(Call(client => client.UpdateUserTheme(userID, themeID)));
		}

		protected override void UpdateUserNotificationBarAsViewedCore(string notificationBarID, bool dismiss)
		{
			Call(client => client.UpdateUserNotificationBarAsViewed(notificationBarID, dismiss));
		}

		protected override SaveResult DeleteEmailLoginCore(Guid id)
		{
			return ResultOf(Call(client => client.DeleteEmailLogin(id)));
		}

		protected override SaveResult DeleteMessagesCore(string[] messageIDs)
		{
			return ResultOf(Call(client => client.DeleteMessages(messageIDs)));
		}

		protected override SaveResult ResendEmailRegistrationCore(UserEntity user)
		{
			return ResultOf(Call(client => client.ResendEmailRegistration(user)));
		}

		protected override string GetModifiedLoggedUserNameCore()
		{
			return DataOf(Call(client => client.GetModifiedLoggedUserName()));
		}

		protected override string GetModifiedUserNameCore()
		{
			return DataOf(Call(client => client.GetModifiedUserName()));
		}

		protected override string GetConnectionCurrentLoggedUserIDAsStringCore()
		{
			return DataOf(Call(client => client.GetConnectionCurrentLoggedUserID()));
		}

		protected override bool IsOnlineConnectionGroupCore(Guid dataSourceID)
		{
			return DataOf(Call(client => client.IsOnlineConnectionGroup(dataSourceID)));
		}

		protected override bool IsUserLoggedCore(UserEntity user, string password)
		{
			return ValidateCredentials(user.UserSecurity.Name, password);
		}

		protected override string[] GetIndexedDataCore()
		{
			return GetLoadedStringList();
		}

		#endregion

		#region Repositories and subscriptions

		protected override RepositoryEntity[] GetRepositoriesCore()
		{
			return GetRepositories();
		}

		protected override RepositoryEntity GetRepositoryCore(Guid repositoryID)
		{
			return GetRepository(repositoryID);
		}

		protected override SaveResult SaveConnectionsRepositoryCore(RepositoryEntity repository)
		{
			return SaveRepository(repository);
		}

		protected override SubscriptionEntity[] GetSubscriptionsCore(Guid userID)
		{
			return GetSubscriptions(userID);
		}

		protected override SaveInfoItem[] SaveSettingsCore(SubscriptionEntity[] subscriptions)
		{
			return SaveSubscriptions(subscriptions);
		}

		#endregion

		#region Login and two-factor

		protected override void EnsureWebClientCore()
		{
			EnsureWebClient();
		}

		protected override void ResetWebClientCore()
		{
			ResetWebClient();
		}

		protected override bool IsWebClientReadyCore()
		{
			return IsWebClientReady();
		}

		protected override bool GetIsWebCommunicationProxyValidCore()
		{
			return CheckConnectionStatus();
		}

		protected override SaveResult LoginCore(string userName, string password)
		{
			RDMSLoginInfo loginInfo = LoginWithDefaults(userName, password);
			return loginInfo != null && loginInfo.Result == ServerLoginResult.Ok ? SaveResult.Success : SaveResult.Error;
		}

		protected override RDMSLoginInfo LoginWithDefaultsCore(string userName, string password)
		{
			return LoginWithDefaults(userName, password);
		}

		protected override RDMSLoginInfo LoginWithParametersCore(string userName, string password, RDMOLoginParameters loginParameters)
		{
			return LoginWithParameters(userName, password, loginParameters);
		}

		protected override void OnLoginCompletedCore(RDMSLoginInfo loginInfo)
		{
			OnLoginCompleted(loginInfo);
		}

		protected override UserEntity LoginUserCore(string safePassword)
		{
			return LoginUser(safePassword);
		}

		protected override void LogOutCore()
		{
			LogOut();
		}

		protected override void PingServerCore()
		{
			PingServer();
		}

		protected override bool EmailTwoFactorCodeCore(TwoFactorInfo twoFactorInfo)
		{
			return EmailTwoFactorCode(twoFactorInfo);
		}

		protected override int GetEmailTwoFactorIntervalCore()
		{
			return GetEmailTwoFactorInterval();
		}

		protected override TwoFactorInfo GetTwoFactorEmailInfoCore(string sessionID)
		{
			return GetTwoFactorInfo(sessionID);
		}

		protected override TwoFactorInfo GetTwoFactorEmailInfoByLoginCore(string login)
		{
			return FindTwoFactorInfoByUserName(login);
		}

		protected override SaveResult SaveTwoFactorCore(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactor(userName, twoFactorInfo);
		}

		protected override SaveResult SaveTwoFactorAuthenticationEmailCore(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactor(userName, twoFactorInfo);
		}

		protected override WebServerInfo GetTwoFactorServerInfoCore()
		{
			return GetTwoFactorServerInfo();
		}

		protected override WebServerInfo GetWebServerInfoCore()
		{
			return GetTwoFactorServerInfo();
		}

		protected override DuoDevice[] GetDuoDevicesCore(string userName)
		{
			return GetDuoDevices(userName);
		}

		protected override DuoSettingsEntity GetDuoSettingsCore()
		{
			return GetDuoSettings2();
		}

		protected override bool GetForcePublicIPValidationCore()
		{
			return IsDuoEnabled();
		}

		#endregion

		#region Data source, entries and cache

		protected override RDMODataSourceSettings LoadDataSourceSettingsCore(string connectionCacheID, byte[] version)
		{
			return LoadDataSourceSettings(connectionCacheID, version);
		}

		protected override SaveResult SaveDataSourceSettingsCore(RDMODataSourceSettings settings)
		{
			return SaveDataSourceSettings(settings);
		}

		protected override RDMODataSourceInfo GetDataSourceInfoCore()
		{
			return GetDataSourceInfo();
		}

		protected override DataSourceSettingHistoryEntity[] GetDataSourceHistoryCore()
		{
			return GetDataSourceHistory();
		}

		protected override string GetHistoryEntryCore(int id)
		{
			return GetHistoryEntry(id);
		}

		protected override SaveResult DeleteSettingCore(int id)
		{
			return DeleteConnectionById(id) ? SaveResult.Success : SaveResult.Error;
		}

		protected override CacheValues GetCacheValuesCore(Guid dataSourceID)
		{
			return GetCacheValues(dataSourceID);
		}

		protected override byte[] GetMaxSessionVersionCore(Guid dataSourceID)
		{
			return GetBinaryData(dataSourceID);
		}

		protected override SaveInfoEntity SaveConnectionCore(RDMOConnectionInfo connectionInfo)
		{
			return SaveConnection(connectionInfo);
		}

		protected override SaveInfoEntity SaveConnectionsCore(RDMOConnectionInfo[] connectionInfos)
		{
			return SaveConnections(connectionInfos);
		}

		protected override SaveResult SaveConnectionOverrideCore(RDMOConnectionOverrideInfo overrideInfo)
		{
			return SaveConnectionOverride(overrideInfo);
		}

		protected override SaveInfoEntity RegisterCore(RDMOConnectionInfo[] connections, RDMODataSourceSettings settings)
		{
			return SaveConnections(connections, settings);
		}

		protected override bool DeleteConnectionCore(Connection connection)
		{
			return DeleteConnection(connection);
		}

		protected override bool DeleteConnectionByIdCore(int id)
		{
			return DeleteConnectionById(id);
		}

		protected override RemoteCommandResult RunRemoteCommandCore(string commandID, RemoteCommandInput input)
		{
			return RunRemoteCommand(commandID, input);
		}

		protected override RemoteCommandBatchResult RunRemoteCommandBatchCore(RemoteCommandBatchInput input)
		{
			return RunRemoteCommandBatch(input);
		}

		protected override DataTable GetTodoCore(RDMSTodoFilter filter)
		{
			return GetTodoTable(filter);
		}

		protected override SaveResult SaveTodoCore(RDMSTodo todo)
		{
			return SaveTodo(todo);
		}

		protected override SaveResult SaveTodoUsersCore(RDMSTodoUsers todoUsers)
		{
			return SaveTodoUsers(todoUsers);
		}

		#endregion

		#region Attachments

		protected override RDMOAttachmentItem[] GetAllAttachmentItemsCore(string connectionID)
		{
			return GetAttachments(connectionID);
		}

		protected override byte[] GetAttachmentFileCore(string connectionID, string attachmentID)
		{
			return DownloadAttachment(connectionID, attachmentID);
		}

		protected override SaveResult SaveAttachmentCore(RDMOAttachmentItem attachment)
		{
			return SaveAttachment(attachment);
		}

		protected override SaveResult SaveAttachmentFileCore(string connectionID, string attachmentID, byte[] content)
		{
			return SaveFileBytes(connectionID, attachmentID, content);
		}

		#endregion

		#region Logs

		protected override DataTable GetConnectionLogsCore(Guid connectionID)
		{
			return GetConnectionLogTable(connectionID);
		}

		protected override DataTable GetAllLogsCore()
		{
			return GetAllConnectionLogTable();
		}

		protected override DataTable GetConnectionHistoryCore(Guid connectionID)
		{
			return GetConnectionHistoryTable(connectionID);
		}

		protected override string GetLogDetailsCore(Guid connectionID, int connectionRecordID)
		{
			return GetConnectionHistoryValue(connectionID, connectionRecordID);
		}

		protected override string GetLogsCore(RDMOLogFilter filter)
		{
			return GetLogEntriesText(filter);
		}

		protected override DataTable GetLogsCore(int? category, int? messageType, DateTime? startDate, DateTime? endDate, string userName, string machineName)
		{
			return GetLogMessagesTable(category, messageType, startDate, endDate, userName, machineName);
		}

		protected override DataTable GetLogStatisticsCore()
		{
			return DataOf(Call(client => client.GetLogStatistics()));
		}

		protected override string[] GetMachineNamesCore()
		{
			return GetServerNames();
		}

		protected override void DeleteLogsCore(Guid? connectionID, int? connectionRecordID, DateTime? beforeDate)
		{
			UpdateSchedule(connectionID, connectionRecordID, beforeDate);
		}

		protected override SaveResult RecordConnectionErrorCore(RDMOLogEntry logEntry)
		{
			return SaveLog(logEntry);
		}

		protected override SaveResult RecordConnectionStatusCore(RDMOLogEntry logEntry)
		{
			return SaveLogEntry(logEntry);
		}

		protected override SaveResult RecordConnectionEndCore(ILogEndEvent logEndEvent, DateTime endDateTime, string closePrompt)
		{
			return SaveEvent(logEndEvent, endDateTime, closePrompt);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Runs a server call through the login and retry of <see cref="InvokeWithRetry{K}"/>.
		/// </summary>
		private K Call<K>(Func<Daldevel.Server.ApiWrapper.RDMSWebClient, K> call) where K : BaseResultEntity
		{
			return InvokeWithRetry<K>(() => WithClient(call));
		}

		/// <summary>
		/// Makes a call with the web API client; null when there is no client.
		/// </summary>
		private K WithClient<K>(Func<Daldevel.Server.ApiWrapper.RDMSWebClient, K> call) where K : class
		{
			var client = ApiClient;
			return client == null ? null : call(client);
		}

		private static SaveResult ResultOf(BaseResultEntity result)
		{
			return result == null ? SaveResult.Error : result.Result;
		}

		private static T DataOf<T>(InfoDataEntity<T> result)
		{
			return result == null ? default(T) : result.Data;
		}

		private static T[] DataOf<T>(InfoMultipleDataEntity<T> result)
		{
			return result == null ? null : result.Data;
		}

		#endregion
	}
}

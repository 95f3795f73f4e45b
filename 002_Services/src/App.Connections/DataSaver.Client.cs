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

		public override SaveResult AddUser(UserEntity user)
		{
			return SaveUser(user, user.UserAccount.Password);
		}

		public override SaveResult AddUserUsingGroups(RDMOUserInfo userInfo)
		{
			return SaveUserInfo(userInfo, null);
		}

		public override SaveResult SaveUserForGroup(RDMOUserInfo userInfo, string newPassword)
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
		public override SaveResult ChangePassword(UserEntity user, string newPassword)
		{
			SaveResult result = SaveUser2(user);
			if (result == SaveResult.Success && !string.IsNullOrEmpty(newPassword))
			{
				result = ResetUserPassword(user, newPassword) ? SaveResult.Success : SaveResult.Error;
			}

			return result;
		}

		public override SaveResult DeleteRole(Guid roleID)
		{
			return DeleteCredentialByGuid(roleID);
		}

		public override SaveResult DeleteUser(Guid userID)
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

		public override RDMOUserInfo[] GetMyUsers()
		{
			return GetUserInfos();
		}

		protected override RoleEntity[] GetRolesCore()
		{
			return GetRoles2();
		}

		public override RDMORoleInfo[] GetMyRoles()
		{
			return GetRoleInfos();
		}

		protected override SaveResult SaveRoleCore(RoleEntity role)
		{
			return SaveRole(role);
		}

		public override SaveResult SaveRole(RDMORoleInfo roleInfo)
		{
			return SaveRoleInfo(roleInfo);
		}

		protected override string[] GetUserNamesCore()
		{
			return DataOf(InvokeWithRetry<InfoMultipleDataEntity<string>>(new ApiRequest<InfoMultipleDataEntity<string>>(GetUserNames)));
		}

		public override RDMOGroupInfo[] GetGroups()
		{
			return GetGroupInfos2();
		}

		public override RDMOGroupInfo[] GetGroups(Guid userID)
		{
			return GetGroupInfosById(userID);
		}

		public override Guid[] GetGroupsAndChildrenForUser(Guid userID)
		{
			return GetRelatedIds(userID);
		}

		protected override string[] GetGroupNamesCore()
		{
			return GetAllConnectionNames();
		}

		public override SaveResult SaveConnections(string originalName, RDMOGroupInfo groupInfo)
		{
			return SaveGroup(originalName, groupInfo);
		}

		public override GroupInfoHistoryEntity[] GetGroupHistory(Guid groupID)
		{
			return GetGroupInfoHistory(groupID);
		}

		public override string GetHistory(int id)
		{
			return GetGroupHistoryEntry(id);
		}

		public override SaveResult DeleteHistory(int id)
		{
			return DeleteFolderById(id);
		}

		public override UserInfoHistoryEntity[] GetUserHistory(Guid userID)
		{
			return GetUserInfoHistory(userID);
		}

		public override string GetUserLogin(int id)
		{
			return GetMessageById(id);
		}

		public override ServerUserType[] GetWebUserType()
		{
			return GetServerUserTypes();
		}

		public override void CleanVaultCache(string userSettings)
		{
			SaveByKey(userSettings);
		}

		public override void UpdateUserInfo(string data)
		{
			Call(client => client.UpdateUserInfo(data));
		}

		public override SaveResult UpdateUserTheme(Guid userID, Guid? themeID)
		{
			return ResultOf(Call(client => client.UpdateUserTheme(userID, themeID)));
		}

		public override void UpdateUserNotificationBarAsViewed(string notificationBarID, bool dismiss)
		{
			Call(client => client.UpdateUserNotificationBarAsViewed(notificationBarID, dismiss));
		}

		public override SaveResult DeleteEmailLogin(Guid id)
		{
			return ResultOf(Call(client => client.DeleteEmailLogin(id)));
		}

		public override SaveResult DeleteMessages(string[] messageIDs)
		{
			return ResultOf(Call(client => client.DeleteMessages(messageIDs)));
		}

		public override SaveResult ResendEmailRegistration(UserEntity user)
		{
			return ResultOf(Call(client => client.ResendEmailRegistration(user)));
		}

		public override string GetModifiedLoggedUserName()
		{
			return DataOf(Call(client => client.GetModifiedLoggedUserName()));
		}

		public override string GetModifiedUserName()
		{
			return DataOf(Call(client => client.GetModifiedUserName()));
		}

		public override string GetConnectionCurrentLoggedUserIDAsString()
		{
			return DataOf(Call(client => client.GetConnectionCurrentLoggedUserID()));
		}

		public override bool IsOnlineConnectionGroup(Guid dataSourceID)
		{
			return DataOf(Call(client => client.IsOnlineConnectionGroup(dataSourceID)));
		}

		public override bool IsUserLogged(UserEntity user, string password)
		{
			return ValidateCredentials(user.UserSecurity.Name, password);
		}

		public override string[] GetIndexedData()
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

		public override SaveResult SaveConnectionsRepository(RepositoryEntity repository)
		{
			return SaveRepository(repository);
		}

		protected override SubscriptionEntity[] GetSubscriptionsCore(Guid userID)
		{
			return GetSubscriptions(userID);
		}

		public override SaveInfoItem[] SaveSettings(SubscriptionEntity[] subscriptions)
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

		public override bool GetIsWebCommunicationProxyValid()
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

		public override TwoFactorInfo GetTwoFactorEmailInfo(string sessionID)
		{
			return GetTwoFactorInfo(sessionID);
		}

		public override TwoFactorInfo GetTwoFactorEmailInfoByLogin(string login)
		{
			return FindTwoFactorInfoByUserName(login);
		}

		protected override SaveResult SaveTwoFactorCore(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactor(userName, twoFactorInfo);
		}

		public override SaveResult SaveTwoFactorAuthenticationEmail(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactor(userName, twoFactorInfo);
		}

		protected override WebServerInfo GetTwoFactorServerInfoCore()
		{
			return GetTwoFactorServerInfo();
		}

		public override WebServerInfo GetWebServerInfo()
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

		public override SaveResult DeleteSetting(int id)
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

		public override SaveInfoEntity Register(RDMOConnectionInfo[] connections, RDMODataSourceSettings settings)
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

		public override DataTable GetTodo(RDMSTodoFilter filter)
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

		public override RDMOAttachmentItem[] GetAllAttachmentItems(string connectionID)
		{
			return GetAttachments(connectionID);
		}

		public override byte[] GetAttachmentFile(string connectionID, string attachmentID)
		{
			return DownloadAttachment(connectionID, attachmentID);
		}

		protected override SaveResult SaveAttachmentCore(RDMOAttachmentItem attachment)
		{
			return SaveAttachment(attachment);
		}

		public override SaveResult SaveAttachmentFile(string connectionID, string attachmentID, byte[] content)
		{
			return SaveFileBytes(connectionID, attachmentID, content);
		}

		#endregion

		#region Logs

		public override DataTable GetConnectionLogs(Guid connectionID)
		{
			return GetConnectionLogTable(connectionID);
		}

		public override DataTable GetAllLogs()
		{
			return GetAllConnectionLogTable();
		}

		public override DataTable GetConnectionHistory(Guid connectionID)
		{
			return GetConnectionHistoryTable(connectionID);
		}

		public override string GetLogDetails(Guid connectionID, int connectionRecordID)
		{
			return GetConnectionHistoryValue(connectionID, connectionRecordID);
		}

		public override string GetLogs(RDMOLogFilter filter)
		{
			return GetLogEntriesText(filter);
		}

		public override DataTable GetLogs(int? category, int? messageType, DateTime? startDate, DateTime? endDate, string userName, string machineName)
		{
			return GetLogMessagesTable(category, messageType, startDate, endDate, userName, machineName);
		}

		public override DataTable GetLogStatistics()
		{
			return DataOf(Call(client => client.GetLogStatistics()));
		}

		protected override string[] GetMachineNamesCore()
		{
			return GetServerNames();
		}

		public override void DeleteLogs(Guid? connectionID, int? connectionRecordID, DateTime? beforeDate)
		{
			UpdateSchedule(connectionID, connectionRecordID, beforeDate);
		}

		public override SaveResult RecordConnectionError(RDMOLogEntry logEntry)
		{
			return SaveLog(logEntry);
		}

		public override SaveResult RecordConnectionStatus(RDMOLogEntry logEntry)
		{
			return SaveLogEntry(logEntry);
		}

		public override SaveResult RecordConnectionEnd(ILogEndEvent logEndEvent, DateTime endDateTime, string closePrompt)
		{
			return SaveEvent(logEndEvent, endDateTime, closePrompt);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Runs a server call through the login and retry of <see cref="InvokeWithRetry{K}"/>.
		/// </summary>
		private K Call<K>(Func<Daldevel.Server.ApiWrapper.RDMSWebClient, K> call) where K : BaseResultEntity, new()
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

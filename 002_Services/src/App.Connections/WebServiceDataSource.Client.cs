using System;
using System.Data;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// The calls of the Remote Desktop Manager Server data source (<see cref="BusinessBase"/>) served by the legacy SOAP
	/// client: each one runs the client's own web method. The calls it does not offer keep the base's
	/// <see cref="NotSupportedException"/>.
	/// </summary>
	public sealed partial class WebServiceDataSource
	{
		protected override bool IsUserCanceledCore
		{
			get { return IsUserCanceled; }
			set { IsUserCanceled = value; }
		}

		#region Calls under the base's name

		public override void CleanVaultCache(string userSettings)
		{
			SaveUserSettings(userSettings);
		}

		public override void DeleteLogs(Guid? connectionID, int? connectionRecordID, DateTime? beforeDate)
		{
			DeleteHistory(connectionID, connectionRecordID, beforeDate);
		}

		public override SaveResult DeleteRole(Guid roleID)
		{
			return DeleteRoleInfo(roleID);
		}

		public override SaveResult DeleteUser(Guid userID)
		{
			return DeleteUserInfo(userID);
		}

		public override RDMOAttachmentItem[] GetAllAttachmentItems(string connectionID)
		{
			return GetAttachments(connectionID);
		}

		public override byte[] GetAttachmentFile(string connectionID, string attachmentID)
		{
			return GetAttachmentDocument(connectionID, attachmentID);
		}

		public override DataTable GetConnectionHistory(Guid connectionID)
		{
			return GetHistory(connectionID);
		}

		public override GroupInfoHistoryEntity[] GetGroupHistory(Guid groupID)
		{
			return GetGroupInfoHistory(groupID);
		}

		public override RDMOGroupInfo[] GetGroups()
		{
			return GetGroupInfos();
		}

		public override Guid[] GetGroupsAndChildrenForUser(Guid userID)
		{
			return GetUserGroupInfos(userID);
		}

		public override string GetHistory(int id)
		{
			return GetHistoryText(id);
		}

		public override bool GetIsWebCommunicationProxyValid()
		{
			return IsConnectionAvailable();
		}

		public override string GetLogDetails(Guid connectionID, int connectionRecordID)
		{
			return GetHistoryData(connectionID, connectionRecordID);
		}

		public override string GetLogs(RDMOLogFilter filter)
		{
			return GetLogEntries(filter);
		}

		public override DataTable GetLogs(int? category, int? messageType, DateTime? startDate, DateTime? endDate, string userName, string machineName)
		{
			return GetLogMessages(category, messageType, startDate, endDate, userName, machineName);
		}

		public override RDMORoleInfo[] GetMyRoles()
		{
			return GetRoleInfos();
		}

		public override RDMOUserInfo[] GetMyUsers()
		{
			return GetUserInfos();
		}

		public override DataTable GetTodo(RDMSTodoFilter filter)
		{
			return GetTodoData(filter);
		}

		public override TwoFactorInfo GetTwoFactorEmailInfo(string sessionID)
		{
			return GetTwoFactorInfo(sessionID);
		}

		public override TwoFactorInfo GetTwoFactorEmailInfoByLogin(string login)
		{
			return GetTwoFactorInfoByUserName(login);
		}

		public override UserInfoHistoryEntity[] GetUserHistory(Guid userID)
		{
			return GetUserInfoHistory(userID);
		}

		public override string GetUserLogin(int id)
		{
			return GetUserInfoText(id);
		}

		public override WebServerInfo GetWebServerInfo()
		{
			return GetTwoFactorServerType();
		}

		public override ServerUserType[] GetWebUserType()
		{
			return GetSupportedServerUserTypes();
		}

		public override SaveResult RecordConnectionEnd(ILogEndEvent logEndEvent, DateTime endDateTime, string closePrompt)
		{
			return UpdateLogEntryEnd(logEndEvent, endDateTime, closePrompt);
		}

		public override SaveResult RecordConnectionError(RDMOLogEntry logEntry)
		{
			return AddLogEntry(logEntry);
		}

		public override SaveResult RecordConnectionStatus(RDMOLogEntry logEntry)
		{
			return UpdateLogEntry(logEntry);
		}

		public override SaveInfoEntity Register(RDMOConnectionInfo[] connections, RDMODataSourceSettings settings)
		{
			return ChangeSecurityProvider(connections, settings);
		}

		public override SaveResult SaveAttachmentFile(string connectionID, string attachmentID, byte[] content)
		{
			return SaveAttachmentDocument(connectionID, attachmentID, content);
		}

		public override SaveResult SaveConnectionsRepository(RepositoryEntity repository)
		{
			return SaveRepository(repository);
		}

		public override SaveResult SaveRole(RDMORoleInfo roleInfo)
		{
			return SaveRoleInfo(roleInfo);
		}

		public override SaveInfoItem[] SaveSettings(SubscriptionEntity[] subscriptions)
		{
			return SaveSubscriptions(subscriptions);
		}

		public override SaveResult SaveTwoFactorAuthenticationEmail(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactorInfo(userName, twoFactorInfo);
		}

		#endregion

		#region Calls the client also declares under the same name and parameters

		protected override bool DeleteConnectionCore(Connection connection)
		{
			return DeleteConnection(connection);
		}

		protected override bool EmailTwoFactorCodeCore(TwoFactorInfo twoFactorInfo)
		{
			return SendTwoFactorEmail(twoFactorInfo);
		}

		protected override void EnsureWebClientCore()
		{
			EnsureConnected();
		}

		protected override CacheValues GetCacheValuesCore(Guid dataSourceID)
		{
			return GetConnectionCacheIDAndVersion(dataSourceID);
		}

		protected override DataSourceSettingHistoryEntity[] GetDataSourceHistoryCore()
		{
			return GetDataSourceSettingHistory();
		}

		protected override RDMODataSourceInfo GetDataSourceInfoCore()
		{
			return GetDataSourceInfo();
		}

		protected override DuoDevice[] GetDuoDevicesCore(string userName)
		{
			return GetDuoDevices(userName);
		}

		protected override DuoSettingsEntity GetDuoSettingsCore()
		{
			return GetDuoSettings();
		}

		protected override int GetEmailTwoFactorIntervalCore()
		{
			return GetTwoFactorEmailInterval();
		}

		protected override bool GetForcePublicIPValidationCore()
		{
			return GetForcePublicIPValidation();
		}

		protected override string[] GetGroupNamesCore()
		{
			return GetGroupNames();
		}

		protected override string[] GetMachineNamesCore()
		{
			return GetMachineNames();
		}

		protected override byte[] GetMaxSessionVersionCore(Guid dataSourceID)
		{
			return GetMaxSessionVersion(dataSourceID);
		}

		protected override RepositoryEntity[] GetRepositoriesCore()
		{
			return GetRepositories();
		}

		protected override RepositoryEntity GetRepositoryCore(Guid repositoryID)
		{
			return GetRepository(repositoryID);
		}

		protected override RoleEntity[] GetRolesCore()
		{
			return GetRoles();
		}

		protected override SubscriptionEntity[] GetSubscriptionsCore(Guid userID)
		{
			return GetSubscriptions(userID);
		}

		protected override WebServerInfo GetTwoFactorServerInfoCore()
		{
			return GetTwoFactorServerType();
		}

		protected override UserEntity GetUserCore(Guid userID)
		{
			return GetUser(userID);
		}

		protected override string[] GetUserNamesCore()
		{
			return GetUserNames();
		}

		protected override UserEntity[] GetUsersCore()
		{
			return GetUsers();
		}

		protected override bool IsWebClientReadyCore()
		{
			return IsConnectionAvailable();
		}

		protected override RDMODataSourceSettings LoadDataSourceSettingsCore(string connectionCacheID, byte[] version)
		{
			return GetData(connectionCacheID, version);
		}

		protected override void LogOutCore()
		{
			LogOut();
		}

		protected override UserEntity LoginUserCore(string safePassword)
		{
			return GetCurrentUser(safePassword);
		}

		protected override RDMSLoginInfo LoginWithDefaultsCore(string userName, string password)
		{
			return Login(userName, password);
		}

		protected override RDMSLoginInfo LoginWithParametersCore(string userName, string password, RDMOLoginParameters loginParameters)
		{
			return Login2(userName, password, loginParameters);
		}

		protected override void OnLoginCompletedCore(RDMSLoginInfo loginInfo)
		{
			SetSessionHeader(loginInfo);
		}

		protected override void PingServerCore()
		{
			KeepAlive();
		}

		protected override RemoteCommandResult RunRemoteCommandCore(string commandID, RemoteCommandInput input)
		{
			return ExecuteRemoteCommand(commandID, input);
		}

		protected override RemoteCommandBatchResult RunRemoteCommandBatchCore(RemoteCommandBatchInput input)
		{
			return ExecuteBatchRemoteCommands(input);
		}

		protected override SaveResult SaveAttachmentCore(RDMOAttachmentItem attachment)
		{
			return SaveAttachment(attachment);
		}

		protected override SaveInfoEntity SaveConnectionCore(RDMOConnectionInfo connectionInfo)
		{
			return SaveConnection(connectionInfo);
		}

		protected override SaveResult SaveConnectionOverrideCore(RDMOConnectionOverrideInfo overrideInfo)
		{
			return SaveConnectionOverride(overrideInfo);
		}

		protected override SaveInfoEntity SaveConnectionsCore(RDMOConnectionInfo[] connectionInfos)
		{
			return SaveConnections(connectionInfos);
		}

		protected override SaveResult SaveDataSourceSettingsCore(RDMODataSourceSettings settings)
		{
			return SaveDataSourceSettings(settings);
		}

		protected override SaveResult SaveRoleCore(RoleEntity role)
		{
			return SaveRole(role);
		}

		protected override SaveResult SaveTodoCore(RDMSTodo todo)
		{
			return SaveTodo(todo);
		}

		protected override SaveResult SaveTodoUsersCore(RDMSTodoUsers todoUsers)
		{
			return SaveTodoUsers(todoUsers);
		}

		protected override SaveResult SaveTwoFactorCore(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactorInfo(userName, twoFactorInfo);
		}

		#endregion
	}
}

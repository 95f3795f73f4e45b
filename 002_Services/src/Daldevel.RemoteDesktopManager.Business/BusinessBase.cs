using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the two clients of a Remote Desktop Manager Server data source: the web API client
	/// (<see cref="App.Connections.DataSaver"/>) and the legacy SOAP client (<see cref="App.Connections.WebServiceDataSource"/>).
	/// It offers the calls the data source and its security, log, attachment and to-do parts make through
	/// <c>RDMSConnectionDataSource.Client</c>. Each call runs its protected <c>...Core</c> member: a client overrides it,
	/// or else the client's own public method of the same name and parameters serves the call; a call the client
	/// does not offer raises <see cref="NotSupportedException"/>. The legacy client names some calls differently
	/// (its names are listed in <see cref="LegacyNames"/>).
	/// </summary>
	public abstract class BusinessBase
	{
		/// <summary>
		/// Set when the user cancelled the login: the client stops calling the server.
		/// </summary>
		public bool IsUserCanceled
		{
			get { return IsUserCanceledCore; }
			set { IsUserCanceledCore = value; }
		}

		protected virtual bool IsUserCanceledCore
		{
			get { return ForwardProperty<bool>("IsUserCanceled"); }
			set { ForwardProperty("IsUserCanceled", value); }
		}

		public SaveResult AddUser(UserEntity user)
		{
			return AddUserCore(user);
		}

		public SaveResult AddUserUsingGroups(RDMOUserInfo userInfo)
		{
			return AddUserUsingGroupsCore(userInfo);
		}

		public SaveResult ChangePassword(UserEntity user, string newPassword)
		{
			return ChangePasswordCore(user, newPassword);
		}

		public void CleanVaultCache(string userSettings)
		{
			CleanVaultCacheCore(userSettings);
		}

		public bool DeleteConnection(Connection connection)
		{
			return DeleteConnectionCore(connection);
		}

		public bool DeleteConnectionById(int id)
		{
			return DeleteConnectionByIdCore(id);
		}

		public SaveResult DeleteEmailLogin(Guid id)
		{
			return DeleteEmailLoginCore(id);
		}

		public SaveResult DeleteHistory(int id)
		{
			return DeleteHistoryCore(id);
		}

		public void DeleteLogs(Guid? connectionID, int? connectionRecordID, DateTime? beforeDate)
		{
			DeleteLogsCore(connectionID, connectionRecordID, beforeDate);
		}

		public SaveResult DeleteMessages(string[] messageIDs)
		{
			return DeleteMessagesCore(messageIDs);
		}

		public SaveResult DeleteRole(Guid roleID)
		{
			return DeleteRoleCore(roleID);
		}

		public SaveResult DeleteSetting(int id)
		{
			return DeleteSettingCore(id);
		}

		public SaveResult DeleteUser(Guid userID)
		{
			return DeleteUserCore(userID);
		}

		public bool EmailTwoFactorCode(TwoFactorInfo twoFactorInfo)
		{
			return EmailTwoFactorCodeCore(twoFactorInfo);
		}

		public void EnsureWebClient()
		{
			EnsureWebClientCore();
		}

		public RDMOAttachmentItem[] GetAllAttachmentItems(string connectionID)
		{
			return GetAllAttachmentItemsCore(connectionID);
		}

		public DataTable GetAllLogs()
		{
			return GetAllLogsCore();
		}

		public byte[] GetAttachmentFile(string connectionID, string attachmentID)
		{
			return GetAttachmentFileCore(connectionID, attachmentID);
		}

		public CacheValues GetCacheValues(Guid dataSourceID)
		{
			return GetCacheValuesCore(dataSourceID);
		}

		public string GetConnectionCurrentLoggedUserIDAsString()
		{
			return GetConnectionCurrentLoggedUserIDAsStringCore();
		}

		public DataTable GetConnectionHistory(Guid connectionID)
		{
			return GetConnectionHistoryCore(connectionID);
		}

		public DataTable GetConnectionLogs(Guid connectionID)
		{
			return GetConnectionLogsCore(connectionID);
		}

		public DataSourceSettingHistoryEntity[] GetDataSourceHistory()
		{
			return GetDataSourceHistoryCore();
		}

		public RDMODataSourceInfo GetDataSourceInfo()
		{
			return GetDataSourceInfoCore();
		}

		public DuoDevice[] GetDuoDevices(string userName)
		{
			return GetDuoDevicesCore(userName);
		}

		public DuoSettingsEntity GetDuoSettings()
		{
			return GetDuoSettingsCore();
		}

		public int GetEmailTwoFactorInterval()
		{
			return GetEmailTwoFactorIntervalCore();
		}

		public bool GetForcePublicIPValidation()
		{
			return GetForcePublicIPValidationCore();
		}

		public GroupInfoHistoryEntity[] GetGroupHistory(Guid groupID)
		{
			return GetGroupHistoryCore(groupID);
		}

		public string[] GetGroupNames()
		{
			return GetGroupNamesCore();
		}

		public RDMOGroupInfo[] GetGroups()
		{
			return GetGroupsCore();
		}

		public RDMOGroupInfo[] GetGroups(Guid userID)
		{
			return GetGroupsCore(userID);
		}

		public Guid[] GetGroupsAndChildrenForUser(Guid userID)
		{
			return GetGroupsAndChildrenForUserCore(userID);
		}

		public string GetHistory(int id)
		{
			return GetHistoryCore(id);
		}

		public string GetHistoryEntry(int id)
		{
			return GetHistoryEntryCore(id);
		}

		public string[] GetIndexedData()
		{
			return GetIndexedDataCore();
		}

		public bool GetIsWebCommunicationProxyValid()
		{
			return GetIsWebCommunicationProxyValidCore();
		}

		public string GetLogDetails(Guid connectionID, int connectionRecordID)
		{
			return GetLogDetailsCore(connectionID, connectionRecordID);
		}

		public DataTable GetLogStatistics()
		{
			return GetLogStatisticsCore();
		}

		public string GetLogs(RDMOLogFilter filter)
		{
			return GetLogsCore(filter);
		}

		public DataTable GetLogs(int? category, int? messageType, DateTime? startDate, DateTime? endDate, string userName, string machineName)
		{
			return GetLogsCore(category, messageType, startDate, endDate, userName, machineName);
		}

		public string[] GetMachineNames()
		{
			return GetMachineNamesCore();
		}

		public byte[] GetMaxSessionVersion(Guid dataSourceID)
		{
			return GetMaxSessionVersionCore(dataSourceID);
		}

		public string GetModifiedLoggedUserName()
		{
			return GetModifiedLoggedUserNameCore();
		}

		public string GetModifiedUserName()
		{
			return GetModifiedUserNameCore();
		}

		public RDMORoleInfo[] GetMyRoles()
		{
			return GetMyRolesCore();
		}

		public RDMOUserInfo[] GetMyUsers()
		{
			return GetMyUsersCore();
		}

		public RepositoryEntity[] GetRepositories()
		{
			return GetRepositoriesCore();
		}

		public RepositoryEntity GetRepository(Guid repositoryID)
		{
			return GetRepositoryCore(repositoryID);
		}

		public RoleEntity[] GetRoles()
		{
			return GetRolesCore();
		}

		public SubscriptionEntity[] GetSubscriptions(Guid userID)
		{
			return GetSubscriptionsCore(userID);
		}

		public DataTable GetTodo(RDMSTodoFilter filter)
		{
			return GetTodoCore(filter);
		}

		public TwoFactorInfo GetTwoFactorEmailInfo(string sessionID)
		{
			return GetTwoFactorEmailInfoCore(sessionID);
		}

		public TwoFactorInfo GetTwoFactorEmailInfoByLogin(string login)
		{
			return GetTwoFactorEmailInfoByLoginCore(login);
		}

		public WebServerInfo GetTwoFactorServerInfo()
		{
			return GetTwoFactorServerInfoCore();
		}

		public UserEntity GetUser(Guid userID)
		{
			return GetUserCore(userID);
		}

		public UserInfoHistoryEntity[] GetUserHistory(Guid userID)
		{
			return GetUserHistoryCore(userID);
		}

		public string GetUserLogin(int id)
		{
			return GetUserLoginCore(id);
		}

		public string[] GetUserNames()
		{
			return GetUserNamesCore();
		}

		public UserEntity[] GetUsers()
		{
			return GetUsersCore();
		}

		public WebServerInfo GetWebServerInfo()
		{
			return GetWebServerInfoCore();
		}

		public ServerUserType[] GetWebUserType()
		{
			return GetWebUserTypeCore();
		}

		public bool IsOnlineConnectionGroup(Guid dataSourceID)
		{
			return IsOnlineConnectionGroupCore(dataSourceID);
		}

		public bool IsUserLogged(UserEntity user, string password)
		{
			return IsUserLoggedCore(user, password);
		}

		public bool IsWebClientReady()
		{
			return IsWebClientReadyCore();
		}

		public RDMODataSourceSettings LoadDataSourceSettings(string connectionCacheID, byte[] version)
		{
			return LoadDataSourceSettingsCore(connectionCacheID, version);
		}

		public void LogOut()
		{
			LogOutCore();
		}

		public SaveResult Login(string userName, string password)
		{
			return LoginCore(userName, password);
		}

		public UserEntity LoginUser(string safePassword)
		{
			return LoginUserCore(safePassword);
		}

		public RDMSLoginInfo LoginWithDefaults(string userName, string password)
		{
			return LoginWithDefaultsCore(userName, password);
		}

		public RDMSLoginInfo LoginWithParameters(string userName, string password, RDMOLoginParameters loginParameters)
		{
			return LoginWithParametersCore(userName, password, loginParameters);
		}

		public void OnLoginCompleted(RDMSLoginInfo loginInfo)
		{
			OnLoginCompletedCore(loginInfo);
		}

		public void PingServer()
		{
			PingServerCore();
		}

		public SaveResult RecordConnectionEnd(ILogEndEvent logEndEvent, DateTime endDateTime, string closePrompt)
		{
			return RecordConnectionEndCore(logEndEvent, endDateTime, closePrompt);
		}

		public SaveResult RecordConnectionError(RDMOLogEntry logEntry)
		{
			return RecordConnectionErrorCore(logEntry);
		}

		public SaveResult RecordConnectionStatus(RDMOLogEntry logEntry)
		{
			return RecordConnectionStatusCore(logEntry);
		}

		public SaveInfoEntity Register(RDMOConnectionInfo[] connections, RDMODataSourceSettings settings)
		{
			return RegisterCore(connections, settings);
		}

		public SaveResult ResendEmailRegistration(UserEntity user)
		{
			return ResendEmailRegistrationCore(user);
		}

		public void ResetWebClient()
		{
			ResetWebClientCore();
		}

		public RemoteCommandResult RunRemoteCommand(string commandID, RemoteCommandInput input)
		{
			return RunRemoteCommandCore(commandID, input);
		}

		public RemoteCommandBatchResult RunRemoteCommandBatch(RemoteCommandBatchInput input)
		{
			return RunRemoteCommandBatchCore(input);
		}

		public SaveResult SaveAttachment(RDMOAttachmentItem attachment)
		{
			return SaveAttachmentCore(attachment);
		}

		public SaveResult SaveAttachmentFile(string connectionID, string attachmentID, byte[] content)
		{
			return SaveAttachmentFileCore(connectionID, attachmentID, content);
		}

		public SaveInfoEntity SaveConnection(RDMOConnectionInfo connectionInfo)
		{
			return SaveConnectionCore(connectionInfo);
		}

		public SaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo overrideInfo)
		{
			return SaveConnectionOverrideCore(overrideInfo);
		}

		public SaveInfoEntity SaveConnections(RDMOConnectionInfo[] connectionInfos)
		{
			return SaveConnectionsCore(connectionInfos);
		}

		/// <summary>
		/// Saves a security group; the original name is the group's name before a rename (its entries move with it).
		/// </summary>
		public SaveResult SaveConnections(string originalName, RDMOGroupInfo groupInfo)
		{
			return SaveConnectionsCore(originalName, groupInfo);
		}

		public SaveResult SaveConnectionsRepository(RepositoryEntity repository)
		{
			return SaveConnectionsRepositoryCore(repository);
		}

		public SaveResult SaveDataSourceSettings(RDMODataSourceSettings settings)
		{
			return SaveDataSourceSettingsCore(settings);
		}

		public SaveResult SaveRole(RoleEntity role)
		{
			return SaveRoleCore(role);
		}

		public SaveResult SaveRole(RDMORoleInfo roleInfo)
		{
			return SaveRoleCore(roleInfo);
		}

		public SaveInfoItem[] SaveSettings(SubscriptionEntity[] subscriptions)
		{
			return SaveSettingsCore(subscriptions);
		}

		public SaveResult SaveTodo(RDMSTodo todo)
		{
			return SaveTodoCore(todo);
		}

		public SaveResult SaveTodoUsers(RDMSTodoUsers todoUsers)
		{
			return SaveTodoUsersCore(todoUsers);
		}

		public SaveResult SaveTwoFactor(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactorCore(userName, twoFactorInfo);
		}

		public SaveResult SaveTwoFactorAuthenticationEmail(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactorAuthenticationEmailCore(userName, twoFactorInfo);
		}

		public SaveResult SaveUserForGroup(RDMOUserInfo userInfo, string newPassword)
		{
			return SaveUserForGroupCore(userInfo, newPassword);
		}

		public void UpdateUserInfo(string data)
		{
			UpdateUserInfoCore(data);
		}

		public void UpdateUserNotificationBarAsViewed(string notificationBarID, bool dismiss)
		{
			UpdateUserNotificationBarAsViewedCore(notificationBarID, dismiss);
		}

		public SaveResult UpdateUserTheme(Guid userID, Guid? themeID)
		{
			return UpdateUserThemeCore(userID, themeID);
		}

		/// <summary>
		/// An attachment that links a local file, as XML (the document is not uploaded).
		/// </summary>
		public string OpenAttachmentFromLocalFile(string fileName, string title)
		{
			var file = new FileInfo(fileName);
			var attachment = new AttachmentItem
			{
				ID = Guid.NewGuid(),
				Filename = file.FullName,
				Title = string.IsNullOrEmpty(title) ? file.Name : title,
				Size = file.Exists ? file.Length : 0,
				CreatedBy = SecurityContext.WindowsUserName,
				CreationDateTime = DateTime.Now
			};

			return Serializer.Serialize(attachment);
		}

		#region Calls

		protected virtual SaveResult AddUserCore(UserEntity user)
		{
			return Forward<SaveResult>("AddUser", new Type[] { typeof(UserEntity) }, new object[] { user });
		}

		protected virtual SaveResult AddUserUsingGroupsCore(RDMOUserInfo userInfo)
		{
			return Forward<SaveResult>("AddUserUsingGroups", new Type[] { typeof(RDMOUserInfo) }, new object[] { userInfo });
		}

		protected virtual SaveResult ChangePasswordCore(UserEntity user, string newPassword)
		{
			return Forward<SaveResult>("ChangePassword", new Type[] { typeof(UserEntity), typeof(string) }, new object[] { user, newPassword });
		}

		protected virtual void CleanVaultCacheCore(string userSettings)
		{
			Forward<object>("CleanVaultCache", new Type[] { typeof(string) }, new object[] { userSettings });
		}

		protected virtual bool DeleteConnectionCore(Connection connection)
		{
			return Forward<bool>("DeleteConnection", new Type[] { typeof(Connection) }, new object[] { connection });
		}

		protected virtual bool DeleteConnectionByIdCore(int id)
		{
			return Forward<bool>("DeleteConnectionById", new Type[] { typeof(int) }, new object[] { id });
		}

		protected virtual SaveResult DeleteEmailLoginCore(Guid id)
		{
			return Forward<SaveResult>("DeleteEmailLogin", new Type[] { typeof(Guid) }, new object[] { id });
		}

		protected virtual SaveResult DeleteHistoryCore(int id)
		{
			return Forward<SaveResult>("DeleteHistory", new Type[] { typeof(int) }, new object[] { id });
		}

		protected virtual void DeleteLogsCore(Guid? connectionID, int? connectionRecordID, DateTime? beforeDate)
		{
			Forward<object>("DeleteLogs", new Type[] { typeof(Guid?), typeof(int?), typeof(DateTime?) }, new object[] { connectionID, connectionRecordID, beforeDate });
		}

		protected virtual SaveResult DeleteMessagesCore(string[] messageIDs)
		{
			return Forward<SaveResult>("DeleteMessages", new Type[] { typeof(string[]) }, new object[] { messageIDs });
		}

		protected virtual SaveResult DeleteRoleCore(Guid roleID)
		{
			return Forward<SaveResult>("DeleteRole", new Type[] { typeof(Guid) }, new object[] { roleID });
		}

		protected virtual SaveResult DeleteSettingCore(int id)
		{
			return Forward<SaveResult>("DeleteSetting", new Type[] { typeof(int) }, new object[] { id });
		}

		protected virtual SaveResult DeleteUserCore(Guid userID)
		{
			return Forward<SaveResult>("DeleteUser", new Type[] { typeof(Guid) }, new object[] { userID });
		}

		protected virtual bool EmailTwoFactorCodeCore(TwoFactorInfo twoFactorInfo)
		{
			return Forward<bool>("EmailTwoFactorCode", new Type[] { typeof(TwoFactorInfo) }, new object[] { twoFactorInfo });
		}

		protected virtual void EnsureWebClientCore()
		{
			Forward<object>("EnsureWebClient", Type.EmptyTypes, new object[0]);
		}

		protected virtual RDMOAttachmentItem[] GetAllAttachmentItemsCore(string connectionID)
		{
			return Forward<RDMOAttachmentItem[]>("GetAllAttachmentItems", new Type[] { typeof(string) }, new object[] { connectionID });
		}

		protected virtual DataTable GetAllLogsCore()
		{
			return Forward<DataTable>("GetAllLogs", Type.EmptyTypes, new object[0]);
		}

		protected virtual byte[] GetAttachmentFileCore(string connectionID, string attachmentID)
		{
			return Forward<byte[]>("GetAttachmentFile", new Type[] { typeof(string), typeof(string) }, new object[] { connectionID, attachmentID });
		}

		protected virtual CacheValues GetCacheValuesCore(Guid dataSourceID)
		{
			return Forward<CacheValues>("GetCacheValues", new Type[] { typeof(Guid) }, new object[] { dataSourceID });
		}

		protected virtual string GetConnectionCurrentLoggedUserIDAsStringCore()
		{
			return Forward<string>("GetConnectionCurrentLoggedUserIDAsString", Type.EmptyTypes, new object[0]);
		}

		protected virtual DataTable GetConnectionHistoryCore(Guid connectionID)
		{
			return Forward<DataTable>("GetConnectionHistory", new Type[] { typeof(Guid) }, new object[] { connectionID });
		}

		protected virtual DataTable GetConnectionLogsCore(Guid connectionID)
		{
			return Forward<DataTable>("GetConnectionLogs", new Type[] { typeof(Guid) }, new object[] { connectionID });
		}

		protected virtual DataSourceSettingHistoryEntity[] GetDataSourceHistoryCore()
		{
			return Forward<DataSourceSettingHistoryEntity[]>("GetDataSourceHistory", Type.EmptyTypes, new object[0]);
		}

		protected virtual RDMODataSourceInfo GetDataSourceInfoCore()
		{
			return Forward<RDMODataSourceInfo>("GetDataSourceInfo", Type.EmptyTypes, new object[0]);
		}

		protected virtual DuoDevice[] GetDuoDevicesCore(string userName)
		{
			return Forward<DuoDevice[]>("GetDuoDevices", new Type[] { typeof(string) }, new object[] { userName });
		}

		protected virtual DuoSettingsEntity GetDuoSettingsCore()
		{
			return Forward<DuoSettingsEntity>("GetDuoSettings", Type.EmptyTypes, new object[0]);
		}

		protected virtual int GetEmailTwoFactorIntervalCore()
		{
			return Forward<int>("GetEmailTwoFactorInterval", Type.EmptyTypes, new object[0]);
		}

		protected virtual bool GetForcePublicIPValidationCore()
		{
			return Forward<bool>("GetForcePublicIPValidation", Type.EmptyTypes, new object[0]);
		}

		protected virtual GroupInfoHistoryEntity[] GetGroupHistoryCore(Guid groupID)
		{
			return Forward<GroupInfoHistoryEntity[]>("GetGroupHistory", new Type[] { typeof(Guid) }, new object[] { groupID });
		}

		protected virtual string[] GetGroupNamesCore()
		{
			return Forward<string[]>("GetGroupNames", Type.EmptyTypes, new object[0]);
		}

		protected virtual RDMOGroupInfo[] GetGroupsCore()
		{
			return Forward<RDMOGroupInfo[]>("GetGroups", Type.EmptyTypes, new object[0]);
		}

		protected virtual RDMOGroupInfo[] GetGroupsCore(Guid userID)
		{
			return Forward<RDMOGroupInfo[]>("GetGroups", new Type[] { typeof(Guid) }, new object[] { userID });
		}

		protected virtual Guid[] GetGroupsAndChildrenForUserCore(Guid userID)
		{
			return Forward<Guid[]>("GetGroupsAndChildrenForUser", new Type[] { typeof(Guid) }, new object[] { userID });
		}

		protected virtual string GetHistoryCore(int id)
		{
			return Forward<string>("GetHistory", new Type[] { typeof(int) }, new object[] { id });
		}

		protected virtual string GetHistoryEntryCore(int id)
		{
			return Forward<string>("GetHistoryEntry", new Type[] { typeof(int) }, new object[] { id });
		}

		protected virtual string[] GetIndexedDataCore()
		{
			return Forward<string[]>("GetIndexedData", Type.EmptyTypes, new object[0]);
		}

		protected virtual bool GetIsWebCommunicationProxyValidCore()
		{
			return Forward<bool>("GetIsWebCommunicationProxyValid", Type.EmptyTypes, new object[0]);
		}

		protected virtual string GetLogDetailsCore(Guid connectionID, int connectionRecordID)
		{
			return Forward<string>("GetLogDetails", new Type[] { typeof(Guid), typeof(int) }, new object[] { connectionID, connectionRecordID });
		}

		protected virtual DataTable GetLogStatisticsCore()
		{
			return Forward<DataTable>("GetLogStatistics", Type.EmptyTypes, new object[0]);
		}

		protected virtual string GetLogsCore(RDMOLogFilter filter)
		{
			return Forward<string>("GetLogs", new Type[] { typeof(RDMOLogFilter) }, new object[] { filter });
		}

		protected virtual DataTable GetLogsCore(int? category, int? messageType, DateTime? startDate, DateTime? endDate, string userName, string machineName)
		{
			return Forward<DataTable>("GetLogs", new Type[] { typeof(int?), typeof(int?), typeof(DateTime?), typeof(DateTime?), typeof(string), typeof(string) }, new object[] { category, messageType, startDate, endDate, userName, machineName });
		}

		protected virtual string[] GetMachineNamesCore()
		{
			return Forward<string[]>("GetMachineNames", Type.EmptyTypes, new object[0]);
		}

		protected virtual byte[] GetMaxSessionVersionCore(Guid dataSourceID)
		{
			return Forward<byte[]>("GetMaxSessionVersion", new Type[] { typeof(Guid) }, new object[] { dataSourceID });
		}

		protected virtual string GetModifiedLoggedUserNameCore()
		{
			return Forward<string>("GetModifiedLoggedUserName", Type.EmptyTypes, new object[0]);
		}

		protected virtual string GetModifiedUserNameCore()
		{
			return Forward<string>("GetModifiedUserName", Type.EmptyTypes, new object[0]);
		}

		protected virtual RDMORoleInfo[] GetMyRolesCore()
		{
			return Forward<RDMORoleInfo[]>("GetMyRoles", Type.EmptyTypes, new object[0]);
		}

		protected virtual RDMOUserInfo[] GetMyUsersCore()
		{
			return Forward<RDMOUserInfo[]>("GetMyUsers", Type.EmptyTypes, new object[0]);
		}

		protected virtual RepositoryEntity[] GetRepositoriesCore()
		{
			return Forward<RepositoryEntity[]>("GetRepositories", Type.EmptyTypes, new object[0]);
		}

		protected virtual RepositoryEntity GetRepositoryCore(Guid repositoryID)
		{
			return Forward<RepositoryEntity>("GetRepository", new Type[] { typeof(Guid) }, new object[] { repositoryID });
		}

		protected virtual RoleEntity[] GetRolesCore()
		{
			return Forward<RoleEntity[]>("GetRoles", Type.EmptyTypes, new object[0]);
		}

		protected virtual SubscriptionEntity[] GetSubscriptionsCore(Guid userID)
		{
			return Forward<SubscriptionEntity[]>("GetSubscriptions", new Type[] { typeof(Guid) }, new object[] { userID });
		}

		protected virtual DataTable GetTodoCore(RDMSTodoFilter filter)
		{
			return Forward<DataTable>("GetTodo", new Type[] { typeof(RDMSTodoFilter) }, new object[] { filter });
		}

		protected virtual TwoFactorInfo GetTwoFactorEmailInfoCore(string sessionID)
		{
			return Forward<TwoFactorInfo>("GetTwoFactorEmailInfo", new Type[] { typeof(string) }, new object[] { sessionID });
		}

		protected virtual TwoFactorInfo GetTwoFactorEmailInfoByLoginCore(string login)
		{
			return Forward<TwoFactorInfo>("GetTwoFactorEmailInfoByLogin", new Type[] { typeof(string) }, new object[] { login });
		}

		protected virtual WebServerInfo GetTwoFactorServerInfoCore()
		{
			return Forward<WebServerInfo>("GetTwoFactorServerInfo", Type.EmptyTypes, new object[0]);
		}

		protected virtual UserEntity GetUserCore(Guid userID)
		{
			return Forward<UserEntity>("GetUser", new Type[] { typeof(Guid) }, new object[] { userID });
		}

		protected virtual UserInfoHistoryEntity[] GetUserHistoryCore(Guid userID)
		{
			return Forward<UserInfoHistoryEntity[]>("GetUserHistory", new Type[] { typeof(Guid) }, new object[] { userID });
		}

		protected virtual string GetUserLoginCore(int id)
		{
			return Forward<string>("GetUserLogin", new Type[] { typeof(int) }, new object[] { id });
		}

		protected virtual string[] GetUserNamesCore()
		{
			return Forward<string[]>("GetUserNames", Type.EmptyTypes, new object[0]);
		}

		protected virtual UserEntity[] GetUsersCore()
		{
			return Forward<UserEntity[]>("GetUsers", Type.EmptyTypes, new object[0]);
		}

		protected virtual WebServerInfo GetWebServerInfoCore()
		{
			return Forward<WebServerInfo>("GetWebServerInfo", Type.EmptyTypes, new object[0]);
		}

		protected virtual ServerUserType[] GetWebUserTypeCore()
		{
			return Forward<ServerUserType[]>("GetWebUserType", Type.EmptyTypes, new object[0]);
		}

		protected virtual bool IsOnlineConnectionGroupCore(Guid dataSourceID)
		{
			return Forward<bool>("IsOnlineConnectionGroup", new Type[] { typeof(Guid) }, new object[] { dataSourceID });
		}

		protected virtual bool IsUserLoggedCore(UserEntity user, string password)
		{
			return Forward<bool>("IsUserLogged", new Type[] { typeof(UserEntity), typeof(string) }, new object[] { user, password });
		}

		protected virtual bool IsWebClientReadyCore()
		{
			return Forward<bool>("IsWebClientReady", Type.EmptyTypes, new object[0]);
		}

		protected virtual RDMODataSourceSettings LoadDataSourceSettingsCore(string connectionCacheID, byte[] version)
		{
			return Forward<RDMODataSourceSettings>("LoadDataSourceSettings", new Type[] { typeof(string), typeof(byte[]) }, new object[] { connectionCacheID, version });
		}

		protected virtual void LogOutCore()
		{
			Forward<object>("LogOut", Type.EmptyTypes, new object[0]);
		}

		protected virtual SaveResult LoginCore(string userName, string password)
		{
			return Forward<SaveResult>("Login", new Type[] { typeof(string), typeof(string) }, new object[] { userName, password });
		}

		protected virtual UserEntity LoginUserCore(string safePassword)
		{
			return Forward<UserEntity>("LoginUser", new Type[] { typeof(string) }, new object[] { safePassword });
		}

		protected virtual RDMSLoginInfo LoginWithDefaultsCore(string userName, string password)
		{
			return Forward<RDMSLoginInfo>("LoginWithDefaults", new Type[] { typeof(string), typeof(string) }, new object[] { userName, password });
		}

		protected virtual RDMSLoginInfo LoginWithParametersCore(string userName, string password, RDMOLoginParameters loginParameters)
		{
			return Forward<RDMSLoginInfo>("LoginWithParameters", new Type[] { typeof(string), typeof(string), typeof(RDMOLoginParameters) }, new object[] { userName, password, loginParameters });
		}

		protected virtual void OnLoginCompletedCore(RDMSLoginInfo loginInfo)
		{
			Forward<object>("OnLoginCompleted", new Type[] { typeof(RDMSLoginInfo) }, new object[] { loginInfo });
		}

		protected virtual void PingServerCore()
		{
			Forward<object>("PingServer", Type.EmptyTypes, new object[0]);
		}

		protected virtual SaveResult RecordConnectionEndCore(ILogEndEvent logEndEvent, DateTime endDateTime, string closePrompt)
		{
			return Forward<SaveResult>("RecordConnectionEnd", new Type[] { typeof(ILogEndEvent), typeof(DateTime), typeof(string) }, new object[] { logEndEvent, endDateTime, closePrompt });
		}

		protected virtual SaveResult RecordConnectionErrorCore(RDMOLogEntry logEntry)
		{
			return Forward<SaveResult>("RecordConnectionError", new Type[] { typeof(RDMOLogEntry) }, new object[] { logEntry });
		}

		protected virtual SaveResult RecordConnectionStatusCore(RDMOLogEntry logEntry)
		{
			return Forward<SaveResult>("RecordConnectionStatus", new Type[] { typeof(RDMOLogEntry) }, new object[] { logEntry });
		}

		protected virtual SaveInfoEntity RegisterCore(RDMOConnectionInfo[] connections, RDMODataSourceSettings settings)
		{
			return Forward<SaveInfoEntity>("Register", new Type[] { typeof(RDMOConnectionInfo[]), typeof(RDMODataSourceSettings) }, new object[] { connections, settings });
		}

		protected virtual SaveResult ResendEmailRegistrationCore(UserEntity user)
		{
			return Forward<SaveResult>("ResendEmailRegistration", new Type[] { typeof(UserEntity) }, new object[] { user });
		}

		protected virtual void ResetWebClientCore()
		{
			Forward<object>("ResetWebClient", Type.EmptyTypes, new object[0]);
		}

		protected virtual RemoteCommandResult RunRemoteCommandCore(string commandID, RemoteCommandInput input)
		{
			return Forward<RemoteCommandResult>("RunRemoteCommand", new Type[] { typeof(string), typeof(RemoteCommandInput) }, new object[] { commandID, input });
		}

		protected virtual RemoteCommandBatchResult RunRemoteCommandBatchCore(RemoteCommandBatchInput input)
		{
			return Forward<RemoteCommandBatchResult>("RunRemoteCommandBatch", new Type[] { typeof(RemoteCommandBatchInput) }, new object[] { input });
		}

		protected virtual SaveResult SaveAttachmentCore(RDMOAttachmentItem attachment)
		{
			return Forward<SaveResult>("SaveAttachment", new Type[] { typeof(RDMOAttachmentItem) }, new object[] { attachment });
		}

		protected virtual SaveResult SaveAttachmentFileCore(string connectionID, string attachmentID, byte[] content)
		{
			return Forward<SaveResult>("SaveAttachmentFile", new Type[] { typeof(string), typeof(string), typeof(byte[]) }, new object[] { connectionID, attachmentID, content });
		}

		protected virtual SaveInfoEntity SaveConnectionCore(RDMOConnectionInfo connectionInfo)
		{
			return Forward<SaveInfoEntity>("SaveConnection", new Type[] { typeof(RDMOConnectionInfo) }, new object[] { connectionInfo });
		}

		protected virtual SaveResult SaveConnectionOverrideCore(RDMOConnectionOverrideInfo overrideInfo)
		{
			return Forward<SaveResult>("SaveConnectionOverride", new Type[] { typeof(RDMOConnectionOverrideInfo) }, new object[] { overrideInfo });
		}

		protected virtual SaveInfoEntity SaveConnectionsCore(RDMOConnectionInfo[] connectionInfos)
		{
			return Forward<SaveInfoEntity>("SaveConnections", new Type[] { typeof(RDMOConnectionInfo[]) }, new object[] { connectionInfos });
		}

		protected virtual SaveResult SaveConnectionsCore(string originalName, RDMOGroupInfo groupInfo)
		{
			return Forward<SaveResult>("SaveConnections", new Type[] { typeof(string), typeof(RDMOGroupInfo) }, new object[] { originalName, groupInfo });
		}

		protected virtual SaveResult SaveConnectionsRepositoryCore(RepositoryEntity repository)
		{
			return Forward<SaveResult>("SaveConnectionsRepository", new Type[] { typeof(RepositoryEntity) }, new object[] { repository });
		}

		protected virtual SaveResult SaveDataSourceSettingsCore(RDMODataSourceSettings settings)
		{
			return Forward<SaveResult>("SaveDataSourceSettings", new Type[] { typeof(RDMODataSourceSettings) }, new object[] { settings });
		}

		protected virtual SaveResult SaveRoleCore(RoleEntity role)
		{
			return Forward<SaveResult>("SaveRole", new Type[] { typeof(RoleEntity) }, new object[] { role });
		}

		protected virtual SaveResult SaveRoleCore(RDMORoleInfo roleInfo)
		{
			return Forward<SaveResult>("SaveRole", new Type[] { typeof(RDMORoleInfo) }, new object[] { roleInfo });
		}

		protected virtual SaveInfoItem[] SaveSettingsCore(SubscriptionEntity[] subscriptions)
		{
			return Forward<SaveInfoItem[]>("SaveSettings", new Type[] { typeof(SubscriptionEntity[]) }, new object[] { subscriptions });
		}

		protected virtual SaveResult SaveTodoCore(RDMSTodo todo)
		{
			return Forward<SaveResult>("SaveTodo", new Type[] { typeof(RDMSTodo) }, new object[] { todo });
		}

		protected virtual SaveResult SaveTodoUsersCore(RDMSTodoUsers todoUsers)
		{
			return Forward<SaveResult>("SaveTodoUsers", new Type[] { typeof(RDMSTodoUsers) }, new object[] { todoUsers });
		}

		protected virtual SaveResult SaveTwoFactorCore(string userName, TwoFactorInfo twoFactorInfo)
		{
			return Forward<SaveResult>("SaveTwoFactor", new Type[] { typeof(string), typeof(TwoFactorInfo) }, new object[] { userName, twoFactorInfo });
		}

		protected virtual SaveResult SaveTwoFactorAuthenticationEmailCore(string userName, TwoFactorInfo twoFactorInfo)
		{
			return Forward<SaveResult>("SaveTwoFactorAuthenticationEmail", new Type[] { typeof(string), typeof(TwoFactorInfo) }, new object[] { userName, twoFactorInfo });
		}

		protected virtual SaveResult SaveUserForGroupCore(RDMOUserInfo userInfo, string newPassword)
		{
			return Forward<SaveResult>("SaveUserForGroup", new Type[] { typeof(RDMOUserInfo), typeof(string) }, new object[] { userInfo, newPassword });
		}

		protected virtual void UpdateUserInfoCore(string data)
		{
			Forward<object>("UpdateUserInfo", new Type[] { typeof(string) }, new object[] { data });
		}

		protected virtual void UpdateUserNotificationBarAsViewedCore(string notificationBarID, bool dismiss)
		{
			Forward<object>("UpdateUserNotificationBarAsViewed", new Type[] { typeof(string), typeof(bool) }, new object[] { notificationBarID, dismiss });
		}

		protected virtual SaveResult UpdateUserThemeCore(Guid userID, Guid? themeID)
		{
			return Forward<SaveResult>("UpdateUserTheme", new Type[] { typeof(Guid), typeof(Guid?) }, new object[] { userID, themeID });
		}

		#endregion

		#region Forwarding to the client's own methods

		/// <summary>
		/// Names under which the legacy SOAP client offers the same calls.
		/// </summary>
		private static readonly Dictionary<string, string> LegacyNames = new Dictionary<string, string>
		{
			{ "CleanVaultCache", "SaveUserSettings" },
			{ "DeleteLogs", "DeleteHistory" },
			{ "DeleteRole", "DeleteRoleInfo" },
			{ "DeleteUser", "DeleteUserInfo" },
			{ "EmailTwoFactorCode", "SendTwoFactorEmail" },
			{ "EnsureWebClient", "EnsureConnected" },
			{ "GetAllAttachmentItems", "GetAttachments" },
			{ "GetAttachmentFile", "GetAttachmentDocument" },
			{ "GetCacheValues", "GetConnectionCacheIDAndVersion" },
			{ "GetConnectionHistory", "GetHistory" },
			{ "GetDataSourceHistory", "GetDataSourceSettingHistory" },
			{ "GetEmailTwoFactorInterval", "GetTwoFactorEmailInterval" },
			{ "GetGroupHistory", "GetGroupInfoHistory" },
			{ "GetGroups", "GetGroupInfos" },
			{ "GetGroupsAndChildrenForUser", "GetUserGroupInfos" },
			{ "GetHistory", "GetHistoryText" },
			{ "GetIsWebCommunicationProxyValid", "IsConnectionAvailable" },
			{ "GetLogDetails", "GetHistoryData" },
			{ "GetLogs", "GetLogEntries|GetLogMessages" },
			{ "GetMyRoles", "GetRoleInfos" },
			{ "GetMyUsers", "GetUserInfos" },
			{ "GetTodo", "GetTodoData" },
			{ "GetTwoFactorEmailInfo", "GetTwoFactorInfo" },
			{ "GetTwoFactorEmailInfoByLogin", "GetTwoFactorInfoByUserName" },
			{ "GetTwoFactorServerInfo", "GetTwoFactorServerType" },
			{ "GetUserHistory", "GetUserInfoHistory" },
			{ "GetUserLogin", "GetUserInfoText" },
			{ "GetWebServerInfo", "GetTwoFactorServerType" },
			{ "GetWebUserType", "GetSupportedServerUserTypes" },
			{ "IsWebClientReady", "IsConnectionAvailable" },
			{ "LoadDataSourceSettings", "GetData" },
			{ "LoginUser", "GetCurrentUser" },
			{ "LoginWithDefaults", "Login" },
			{ "LoginWithParameters", "Login2" },
			{ "OnLoginCompleted", "SetSessionHeader" },
			{ "PingServer", "KeepAlive" },
			{ "RecordConnectionEnd", "UpdateLogEntryEnd" },
			{ "RecordConnectionError", "AddLogEntry" },
			{ "RecordConnectionStatus", "UpdateLogEntry" },
			{ "Register", "ChangeSecurityProvider" },
			{ "RunRemoteCommand", "ExecuteRemoteCommand" },
			{ "RunRemoteCommandBatch", "ExecuteBatchRemoteCommands" },
			{ "SaveAttachmentFile", "SaveAttachmentDocument" },
			{ "SaveConnectionsRepository", "SaveRepository" },
			{ "SaveRole", "SaveRoleInfo" },
			{ "SaveSettings", "SaveSubscriptions" },
			{ "SaveTwoFactor", "SaveTwoFactorInfo" },
			{ "SaveTwoFactorAuthenticationEmail", "SaveTwoFactorInfo" }
		};

		private T Forward<T>(string operation, Type[] parameterTypes, object[] arguments)
		{
			var names = new List<string> { operation };
			string legacyNames;
			if (LegacyNames.TryGetValue(operation, out legacyNames))
			{
				names.AddRange(legacyNames.Split('|'));
			}

			foreach (string name in names)
			{
				for (Type type = GetType(); type != null && type != typeof(BusinessBase); type = type.BaseType)
				{
					MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, null, parameterTypes, null);
					if (method == null || (typeof(T) != typeof(object) && !typeof(T).IsAssignableFrom(method.ReturnType)))
					{
						continue;
					}

					try
					{
						object result = method.Invoke(this, arguments);
						return result == null ? default(T) : (T)result;
					}
					catch (TargetInvocationException ex)
					{
						ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
						throw;
					}
				}
			}

			throw new NotSupportedException(string.Format("The {0} server client does not offer the call {1}.", GetType().Name, operation));
		}

		private T ForwardProperty<T>(string name)
		{
			PropertyInfo property = FindProperty(name, typeof(T));
			return property == null ? default(T) : (T)property.GetValue(this, null);
		}

		private void ForwardProperty<T>(string name, T value)
		{
			PropertyInfo property = FindProperty(name, typeof(T));
			if (property != null && property.CanWrite)
			{
				property.SetValue(this, value, null);
			}
		}

		private PropertyInfo FindProperty(string name, Type propertyType)
		{
			for (Type type = GetType(); type != null && type != typeof(BusinessBase); type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (property != null && property.PropertyType == propertyType)
				{
					return property;
				}
			}

			return null;
		}

		#endregion
	}
}

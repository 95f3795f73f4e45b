using System;
using System.Data;
using System.IO;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the two clients of a Remote Desktop Manager Server data source: the web API client
	/// (<see cref="App.Connections.DataSaver"/>) and the legacy SOAP client (<see cref="App.Connections.WebServiceDataSource"/>).
	/// It offers the calls the data source and its security, log, attachment and to-do parts make through
	/// <c>RDMSConnectionDataSource.Client</c>. Each client overrides the calls it serves; a call only the web API client
	/// serves raises <see cref="NotSupportedException"/> on the legacy client. Where a client already declares its own
	/// public method with the call's name and parameters, the call runs the protected <c>...Core</c> member, which each
	/// client overrides with its own method.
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

		protected abstract bool IsUserCanceledCore { get; set; }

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

		#region Calls every client serves

		public abstract void CleanVaultCache(string userSettings);

		public abstract void DeleteLogs(Guid? connectionID, int? connectionRecordID, DateTime? beforeDate);

		public abstract SaveResult DeleteRole(Guid roleID);

		public abstract SaveResult DeleteUser(Guid userID);

		public abstract RDMOAttachmentItem[] GetAllAttachmentItems(string connectionID);

		public abstract byte[] GetAttachmentFile(string connectionID, string attachmentID);

		public abstract DataTable GetConnectionHistory(Guid connectionID);

		public abstract GroupInfoHistoryEntity[] GetGroupHistory(Guid groupID);

		public abstract RDMOGroupInfo[] GetGroups();

		public abstract Guid[] GetGroupsAndChildrenForUser(Guid userID);

		public abstract string GetHistory(int id);

		public abstract bool GetIsWebCommunicationProxyValid();

		public abstract string GetLogDetails(Guid connectionID, int connectionRecordID);

		public abstract string GetLogs(RDMOLogFilter filter);

		public abstract DataTable GetLogs(int? category, int? messageType, DateTime? startDate, DateTime? endDate, string userName, string machineName);

		public abstract RDMORoleInfo[] GetMyRoles();

		public abstract RDMOUserInfo[] GetMyUsers();

		public abstract DataTable GetTodo(RDMSTodoFilter filter);

		public abstract TwoFactorInfo GetTwoFactorEmailInfo(string sessionID);

		public abstract TwoFactorInfo GetTwoFactorEmailInfoByLogin(string login);

		public abstract UserInfoHistoryEntity[] GetUserHistory(Guid userID);

		public abstract string GetUserLogin(int id);

		public abstract WebServerInfo GetWebServerInfo();

		public abstract ServerUserType[] GetWebUserType();

		public abstract SaveResult RecordConnectionEnd(ILogEndEvent logEndEvent, DateTime endDateTime, string closePrompt);

		public abstract SaveResult RecordConnectionError(RDMOLogEntry logEntry);

		public abstract SaveResult RecordConnectionStatus(RDMOLogEntry logEntry);

		public abstract SaveInfoEntity Register(RDMOConnectionInfo[] connections, RDMODataSourceSettings settings);

		public abstract SaveResult SaveAttachmentFile(string connectionID, string attachmentID, byte[] content);

		public abstract SaveResult SaveConnectionsRepository(RepositoryEntity repository);

		public abstract SaveResult SaveRole(RDMORoleInfo roleInfo);

		public abstract SaveInfoItem[] SaveSettings(SubscriptionEntity[] subscriptions);

		public abstract SaveResult SaveTwoFactorAuthenticationEmail(string userName, TwoFactorInfo twoFactorInfo);

		#endregion

		#region Calls only the web API client serves

		public virtual SaveResult AddUser(UserEntity user)
		{
			throw CallNotOffered(nameof(AddUser));
		}

		public virtual SaveResult AddUserUsingGroups(RDMOUserInfo userInfo)
		{
			throw CallNotOffered(nameof(AddUserUsingGroups));
		}

		public virtual SaveResult ChangePassword(UserEntity user, string newPassword)
		{
			throw CallNotOffered(nameof(ChangePassword));
		}

		public virtual SaveResult DeleteEmailLogin(Guid id)
		{
			throw CallNotOffered(nameof(DeleteEmailLogin));
		}

		public virtual SaveResult DeleteHistory(int id)
		{
			throw CallNotOffered(nameof(DeleteHistory));
		}

		public virtual SaveResult DeleteMessages(string[] messageIDs)
		{
			throw CallNotOffered(nameof(DeleteMessages));
		}

		public virtual SaveResult DeleteSetting(int id)
		{
			throw CallNotOffered(nameof(DeleteSetting));
		}

		public virtual DataTable GetAllLogs()
		{
			throw CallNotOffered(nameof(GetAllLogs));
		}

		public virtual string GetConnectionCurrentLoggedUserIDAsString()
		{
			throw CallNotOffered(nameof(GetConnectionCurrentLoggedUserIDAsString));
		}

		public virtual DataTable GetConnectionLogs(Guid connectionID)
		{
			throw CallNotOffered(nameof(GetConnectionLogs));
		}

		public virtual RDMOGroupInfo[] GetGroups(Guid userID)
		{
			throw CallNotOffered(nameof(GetGroups));
		}

		public virtual string[] GetIndexedData()
		{
			throw CallNotOffered(nameof(GetIndexedData));
		}

		public virtual DataTable GetLogStatistics()
		{
			throw CallNotOffered(nameof(GetLogStatistics));
		}

		public virtual string GetModifiedLoggedUserName()
		{
			throw CallNotOffered(nameof(GetModifiedLoggedUserName));
		}

		public virtual string GetModifiedUserName()
		{
			throw CallNotOffered(nameof(GetModifiedUserName));
		}

		public virtual bool IsOnlineConnectionGroup(Guid dataSourceID)
		{
			throw CallNotOffered(nameof(IsOnlineConnectionGroup));
		}

		public virtual bool IsUserLogged(UserEntity user, string password)
		{
			throw CallNotOffered(nameof(IsUserLogged));
		}

		public virtual SaveResult ResendEmailRegistration(UserEntity user)
		{
			throw CallNotOffered(nameof(ResendEmailRegistration));
		}

		/// <summary>
		/// Saves a security group; the original name is the group's name before a rename (its entries move with it).
		/// </summary>
		public virtual SaveResult SaveConnections(string originalName, RDMOGroupInfo groupInfo)
		{
			throw CallNotOffered(nameof(SaveConnections));
		}

		public virtual SaveResult SaveUserForGroup(RDMOUserInfo userInfo, string newPassword)
		{
			throw CallNotOffered(nameof(SaveUserForGroup));
		}

		public virtual void UpdateUserInfo(string data)
		{
			throw CallNotOffered(nameof(UpdateUserInfo));
		}

		public virtual void UpdateUserNotificationBarAsViewed(string notificationBarID, bool dismiss)
		{
			throw CallNotOffered(nameof(UpdateUserNotificationBarAsViewed));
		}

		public virtual SaveResult UpdateUserTheme(Guid userID, Guid? themeID)
		{
			throw CallNotOffered(nameof(UpdateUserTheme));
		}

		#endregion

		#region Calls a client also declares under the same name and parameters

		public bool DeleteConnection(Connection connection)
		{
			return DeleteConnectionCore(connection);
		}

		protected abstract bool DeleteConnectionCore(Connection connection);

		public bool DeleteConnectionById(int id)
		{
			return DeleteConnectionByIdCore(id);
		}

		protected virtual bool DeleteConnectionByIdCore(int id)
		{
			throw CallNotOffered(nameof(DeleteConnectionById));
		}

		public bool EmailTwoFactorCode(TwoFactorInfo twoFactorInfo)
		{
			return EmailTwoFactorCodeCore(twoFactorInfo);
		}

		protected abstract bool EmailTwoFactorCodeCore(TwoFactorInfo twoFactorInfo);

		public void EnsureWebClient()
		{
			EnsureWebClientCore();
		}

		protected abstract void EnsureWebClientCore();

		public CacheValues GetCacheValues(Guid dataSourceID)
		{
			return GetCacheValuesCore(dataSourceID);
		}

		protected abstract CacheValues GetCacheValuesCore(Guid dataSourceID);

		public DataSourceSettingHistoryEntity[] GetDataSourceHistory()
		{
			return GetDataSourceHistoryCore();
		}

		protected abstract DataSourceSettingHistoryEntity[] GetDataSourceHistoryCore();

		public RDMODataSourceInfo GetDataSourceInfo()
		{
			return GetDataSourceInfoCore();
		}

		protected abstract RDMODataSourceInfo GetDataSourceInfoCore();

		public DuoDevice[] GetDuoDevices(string userName)
		{
			return GetDuoDevicesCore(userName);
		}

		protected abstract DuoDevice[] GetDuoDevicesCore(string userName);

		public DuoSettingsEntity GetDuoSettings()
		{
			return GetDuoSettingsCore();
		}

		protected abstract DuoSettingsEntity GetDuoSettingsCore();

		public int GetEmailTwoFactorInterval()
		{
			return GetEmailTwoFactorIntervalCore();
		}

		protected abstract int GetEmailTwoFactorIntervalCore();

		public bool GetForcePublicIPValidation()
		{
			return GetForcePublicIPValidationCore();
		}

		protected abstract bool GetForcePublicIPValidationCore();

		public string[] GetGroupNames()
		{
			return GetGroupNamesCore();
		}

		protected abstract string[] GetGroupNamesCore();

		public string GetHistoryEntry(int id)
		{
			return GetHistoryEntryCore(id);
		}

		protected virtual string GetHistoryEntryCore(int id)
		{
			throw CallNotOffered(nameof(GetHistoryEntry));
		}

		public string[] GetMachineNames()
		{
			return GetMachineNamesCore();
		}

		protected abstract string[] GetMachineNamesCore();

		public byte[] GetMaxSessionVersion(Guid dataSourceID)
		{
			return GetMaxSessionVersionCore(dataSourceID);
		}

		protected abstract byte[] GetMaxSessionVersionCore(Guid dataSourceID);

		public RepositoryEntity[] GetRepositories()
		{
			return GetRepositoriesCore();
		}

		protected abstract RepositoryEntity[] GetRepositoriesCore();

		public RepositoryEntity GetRepository(Guid repositoryID)
		{
			return GetRepositoryCore(repositoryID);
		}

		protected abstract RepositoryEntity GetRepositoryCore(Guid repositoryID);

		public RoleEntity[] GetRoles()
		{
			return GetRolesCore();
		}

		protected abstract RoleEntity[] GetRolesCore();

		public SubscriptionEntity[] GetSubscriptions(Guid userID)
		{
			return GetSubscriptionsCore(userID);
		}

		protected abstract SubscriptionEntity[] GetSubscriptionsCore(Guid userID);

		public WebServerInfo GetTwoFactorServerInfo()
		{
			return GetTwoFactorServerInfoCore();
		}

		protected abstract WebServerInfo GetTwoFactorServerInfoCore();

		public UserEntity GetUser(Guid userID)
		{
			return GetUserCore(userID);
		}

		protected abstract UserEntity GetUserCore(Guid userID);

		public string[] GetUserNames()
		{
			return GetUserNamesCore();
		}

		protected abstract string[] GetUserNamesCore();

		public UserEntity[] GetUsers()
		{
			return GetUsersCore();
		}

		protected abstract UserEntity[] GetUsersCore();

		public bool IsWebClientReady()
		{
			return IsWebClientReadyCore();
		}

		protected abstract bool IsWebClientReadyCore();

		public RDMODataSourceSettings LoadDataSourceSettings(string connectionCacheID, byte[] version)
		{
			return LoadDataSourceSettingsCore(connectionCacheID, version);
		}

		protected abstract RDMODataSourceSettings LoadDataSourceSettingsCore(string connectionCacheID, byte[] version);

		public void LogOut()
		{
			LogOutCore();
		}

		protected abstract void LogOutCore();

		public SaveResult Login(string userName, string password)
		{
			return LoginCore(userName, password);
		}

		protected virtual SaveResult LoginCore(string userName, string password)
		{
			throw CallNotOffered(nameof(Login));
		}

		public UserEntity LoginUser(string safePassword)
		{
			return LoginUserCore(safePassword);
		}

		protected abstract UserEntity LoginUserCore(string safePassword);

		public RDMSLoginInfo LoginWithDefaults(string userName, string password)
		{
			return LoginWithDefaultsCore(userName, password);
		}

		protected abstract RDMSLoginInfo LoginWithDefaultsCore(string userName, string password);

		public RDMSLoginInfo LoginWithParameters(string userName, string password, RDMOLoginParameters loginParameters)
		{
			return LoginWithParametersCore(userName, password, loginParameters);
		}

		protected abstract RDMSLoginInfo LoginWithParametersCore(string userName, string password, RDMOLoginParameters loginParameters);

		public void OnLoginCompleted(RDMSLoginInfo loginInfo)
		{
			OnLoginCompletedCore(loginInfo);
		}

		protected abstract void OnLoginCompletedCore(RDMSLoginInfo loginInfo);

		public void PingServer()
		{
			PingServerCore();
		}

		protected abstract void PingServerCore();

		public void ResetWebClient()
		{
			ResetWebClientCore();
		}

		protected virtual void ResetWebClientCore()
		{
			throw CallNotOffered(nameof(ResetWebClient));
		}

		public RemoteCommandResult RunRemoteCommand(string commandID, RemoteCommandInput input)
		{
			return RunRemoteCommandCore(commandID, input);
		}

		protected abstract RemoteCommandResult RunRemoteCommandCore(string commandID, RemoteCommandInput input);

		public RemoteCommandBatchResult RunRemoteCommandBatch(RemoteCommandBatchInput input)
		{
			return RunRemoteCommandBatchCore(input);
		}

		protected abstract RemoteCommandBatchResult RunRemoteCommandBatchCore(RemoteCommandBatchInput input);

		public SaveResult SaveAttachment(RDMOAttachmentItem attachment)
		{
			return SaveAttachmentCore(attachment);
		}

		protected abstract SaveResult SaveAttachmentCore(RDMOAttachmentItem attachment);

		public SaveInfoEntity SaveConnection(RDMOConnectionInfo connectionInfo)
		{
			return SaveConnectionCore(connectionInfo);
		}

		protected abstract SaveInfoEntity SaveConnectionCore(RDMOConnectionInfo connectionInfo);

		public SaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo overrideInfo)
		{
			return SaveConnectionOverrideCore(overrideInfo);
		}

		protected abstract SaveResult SaveConnectionOverrideCore(RDMOConnectionOverrideInfo overrideInfo);

		public SaveInfoEntity SaveConnections(RDMOConnectionInfo[] connectionInfos)
		{
			return SaveConnectionsCore(connectionInfos);
		}

		protected abstract SaveInfoEntity SaveConnectionsCore(RDMOConnectionInfo[] connectionInfos);

		public SaveResult SaveDataSourceSettings(RDMODataSourceSettings settings)
		{
			return SaveDataSourceSettingsCore(settings);
		}

		protected abstract SaveResult SaveDataSourceSettingsCore(RDMODataSourceSettings settings);

		public SaveResult SaveRole(RoleEntity role)
		{
			return SaveRoleCore(role);
		}

		protected abstract SaveResult SaveRoleCore(RoleEntity role);

		public SaveResult SaveTodo(RDMSTodo todo)
		{
			return SaveTodoCore(todo);
		}

		protected abstract SaveResult SaveTodoCore(RDMSTodo todo);

		public SaveResult SaveTodoUsers(RDMSTodoUsers todoUsers)
		{
			return SaveTodoUsersCore(todoUsers);
		}

		protected abstract SaveResult SaveTodoUsersCore(RDMSTodoUsers todoUsers);

		public SaveResult SaveTwoFactor(string userName, TwoFactorInfo twoFactorInfo)
		{
			return SaveTwoFactorCore(userName, twoFactorInfo);
		}

		protected abstract SaveResult SaveTwoFactorCore(string userName, TwoFactorInfo twoFactorInfo);

		#endregion

		private NotSupportedException CallNotOffered(string operation)
		{
			return new NotSupportedException(string.Format("The {0} server client does not offer the call {1}.", GetType().Name, operation));
		}
	}
}

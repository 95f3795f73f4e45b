using System;
using System.Data;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.RDMSProxy
{
	/// <summary>
	/// SOAP (ASMX) client of the Remote Desktop Manager Server legacy web service: one method per service operation,
	/// each sent with <see cref="SoapHttpClientProtocol.Invoke"/> to <see cref="System.Web.Services.Protocols.WebClientProtocol.Url"/>.
	/// After a login, <see cref="RDMServicesBase{THeader}.SessionHeaderValue"/> carries the session key with every call.
	/// Every operation is sent in <see cref="ServiceNamespace"/> (the binding's), with the action {namespace}/{operation}.
	/// </summary>
	[WebServiceBinding(Name = "RDMSServicesSoap", Namespace = ServiceNamespace)]
	public class RDMSServices : RDMServicesBase<SessionHeader>
	{
		public const string ServiceNamespace = "http://vendor.example/rdms";

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult AddLogEntry(RDMOLogEntry logEntry)
		{
			object[] results = Invoke("AddLogEntry", new object[] { logEntry });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult AddUser(UserEntity user)
		{
			object[] results = Invoke("AddUser", new object[] { user });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult AddUserInfo(RDMOUserInfo userInfo, string password)
		{
			object[] results = Invoke("AddUserInfo", new object[] { userInfo, password });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool AzureMFAValidate(string userName, string otp, string deviceId, AzureMFAMode mode)
		{
			object[] results = Invoke("AzureMFAValidate", new object[] { userName, otp, deviceId, mode });
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult ChangePassword(string userName, string password)
		{
			object[] results = Invoke("ChangePassword", new object[] { userName, password });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveInfo ChangeSecurityProvider(RDMOConnectionInfo[] connectionInfos, RDMODataSourceSettings settings)
		{
			object[] results = Invoke("ChangeSecurityProvider", new object[] { connectionInfos, settings });
			return (RDMOSaveInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult DeleteAttachment(RDMOAttachmentItem attachment)
		{
			object[] results = Invoke("DeleteAttachment", new object[] { attachment });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult DeleteConnection(string connectionID)
		{
			object[] results = Invoke("DeleteConnection", new object[] { connectionID });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult DeleteGroupInfo(Guid groupInfoID)
		{
			object[] results = Invoke("DeleteGroupInfo", new object[] { groupInfoID });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void DeleteHistory(Guid? connectionID, int? historyID)
		{
			Invoke("DeleteHistory", new object[] { connectionID, historyID });
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult DeleteRepository(Guid repositoryID, Guid? newRepositoryID)
		{
			object[] results = Invoke("DeleteRepository", new object[] { repositoryID, newRepositoryID });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult DeleteRoleInfo(Guid roleInfoID)
		{
			object[] results = Invoke("DeleteRoleInfo", new object[] { roleInfoID });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult DeleteUserInfo(Guid userInfoID)
		{
			object[] results = Invoke("DeleteUserInfo", new object[] { userInfoID });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RemoteCommandBatchResult ExecuteBatchRemoteCommands(RemoteCommandBatchInput input)
		{
			object[] results = Invoke("ExecuteBatchRemoteCommands", new object[] { input });
			return (RemoteCommandBatchResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RemoteCommandResult ExecuteRemoteCommand(string commandName, RemoteCommandInput input)
		{
			object[] results = Invoke("ExecuteRemoteCommand", new object[] { commandName, input });
			return (RemoteCommandResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetConnectionCacheID()
		{
			object[] results = Invoke("GetConnectionCacheID", new object[0]);
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public CacheValues GetConnectionCacheIDAndVersion(string versionID)
		{
			object[] results = Invoke("GetConnectionCacheIDAndVersion", new object[] { versionID });
			return (CacheValues)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public UserEntity GetCurrentUser(RDMOLoginParameters loginParameters)
		{
			object[] results = Invoke("GetCurrentUser", new object[] { loginParameters });
			return (UserEntity)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODataSourceSettings GetData(RDMODataOptions options)
		{
			object[] results = Invoke("GetData", new object[] { options });
			return (RDMODataSourceSettings)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DuoDevice[] GetDuoDevices(string userName)
		{
			object[] results = Invoke("GetDuoDevices", new object[] { userName });
			return (DuoDevice[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DuoSettingsEntity GetDuoSettings()
		{
			object[] results = Invoke("GetDuoSettings", new object[0]);
			return (DuoSettingsEntity)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool GetForcePublicIPValidation()
		{
			object[] results = Invoke("GetForcePublicIPValidation", new object[0]);
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable GetLogMessages(int? category, int? messageType, DateTime? startDate, DateTime? endDate, string userName, string machineName)
		{
			object[] results = Invoke("GetLogMessages", new object[] { category, messageType, startDate, endDate, userName, machineName });
			return (DataTable)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetPersonalConnectionCacheID()
		{
			object[] results = Invoke("GetPersonalConnectionCacheID", new object[0]);
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetPersonalConnections()
		{
			object[] results = Invoke("GetPersonalConnections", new object[0]);
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RepositoryEntity[] GetRepositories()
		{
			object[] results = Invoke("GetRepositories", new object[0]);
			return (RepositoryEntity[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RepositoryEntity GetRepository(Guid repositoryID)
		{
			object[] results = Invoke("GetRepository", new object[] { repositoryID });
			return (RepositoryEntity)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMORoleInfo[] GetRoleInfos()
		{
			object[] results = Invoke("GetRoleInfos", new object[0]);
			return (RDMORoleInfo[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RoleEntity[] GetRoles()
		{
			object[] results = Invoke("GetRoles", new object[0]);
			return (RoleEntity[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SubscriptionEntity[] GetSubscriptions(Guid userInfoID)
		{
			object[] results = Invoke("GetSubscriptions", new object[] { userInfoID });
			return (SubscriptionEntity[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RemoteCommandDefinition[] GetSupportedRemoteCommands()
		{
			object[] results = Invoke("GetSupportedRemoteCommands", new object[0]);
			return (RemoteCommandDefinition[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable GetTodoData(RDMSTodoFilter filter)
		{
			object[] results = Invoke("GetTodoData", new object[] { filter });
			return (DataTable)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public TwoFactorAuthenticationType[] GetTwoFactorAvailable()
		{
			object[] results = Invoke("GetTwoFactorAvailable", new object[0]);
			return (TwoFactorAuthenticationType[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public int GetTwoFactorEmailInterval()
		{
			object[] results = Invoke("GetTwoFactorEmailInterval", new object[0]);
			return (int)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public TwoFactorInfo GetTwoFactorInfo(string userName)
		{
			object[] results = Invoke("GetTwoFactorInfo", new object[] { userName });
			return (TwoFactorInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public TwoFactorInfo GetTwoFactorInfoByUserName(string userName)
		{
			object[] results = Invoke("GetTwoFactorInfoByUserName", new object[] { userName });
			return (TwoFactorInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public WebServerInfo GetTwoFactorServerType()
		{
			object[] results = Invoke("GetTwoFactorServerType", new object[0]);
			return (WebServerInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public TwoFactorAuthenticationType[] GetTwoFactorSupportedType()
		{
			object[] results = Invoke("GetTwoFactorSupportedType", new object[0]);
			return (TwoFactorAuthenticationType[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOUserInfo[] GetUserInfos()
		{
			object[] results = Invoke("GetUserInfos", new object[0]);
			return (RDMOUserInfo[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string[] GetUsersLocked()
		{
			object[] results = Invoke("GetUsersLocked", new object[0]);
			return (string[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool IsRemoteCommandSupported(string commandName)
		{
			object[] results = Invoke("IsRemoteCommandSupported", new object[] { commandName });
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool IsRepositoryEmpty(Guid repositoryID)
		{
			object[] results = Invoke("IsRepositoryEmpty", new object[] { repositoryID });
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void LogOut()
		{
			Invoke("LogOut", new object[0]);
		}

		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMSLoginInfo Login(string userName, string password)
		{
			object[] results = Invoke("Login", new object[] { userName, password });
			return (RDMSLoginInfo)results[0];
		}

		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMSLoginInfo Login2(string userName, string password, RDMOLoginParameters loginParameters)
		{
			object[] results = Invoke("Login2", new object[] { userName, password, loginParameters });
			return (RDMSLoginInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool ResetPassword(string userName, string newPassword)
		{
			object[] results = Invoke("ResetPassword", new object[] { userName, newPassword });
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool SafeNetValidation(string userName, string otp)
		{
			object[] results = Invoke("SafeNetValidation", new object[] { userName, otp });
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveAttachment(RDMOAttachmentItem attachment)
		{
			object[] results = Invoke("SaveAttachment", new object[] { attachment });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
		{
			object[] results = Invoke("SaveAttachmentDocument", new object[] { connectionID, attachmentID, data });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo overrideInfo)
		{
			object[] results = Invoke("SaveConnectionOverride", new object[] { overrideInfo });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveDataSourceSettings(RDMODataSourceSettings settings)
		{
			object[] results = Invoke("SaveDataSourceSettings", new object[] { settings });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveGroupInfo(string originalName, RDMOGroupInfo groupInfo)
		{
			object[] results = Invoke("SaveGroupInfo", new object[] { originalName, groupInfo });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void SavePersonalConnections(string xml)
		{
			Invoke("SavePersonalConnections", new object[] { xml });
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveRepository(RepositoryEntity repository)
		{
			object[] results = Invoke("SaveRepository", new object[] { repository });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveRole(RoleEntity role)
		{
			object[] results = Invoke("SaveRole", new object[] { role });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveRoleInfo(RDMORoleInfo roleInfo)
		{
			object[] results = Invoke("SaveRoleInfo", new object[] { roleInfo });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
		{
			object[] results = Invoke("SaveSubscriptions", new object[] { subscriptions });
			return (SaveInfoItem[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveTodo(RDMSTodo todo)
		{
			object[] results = Invoke("SaveTodo", new object[] { todo });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveTodoUsers(RDMSTodoUsers todoUsers)
		{
			object[] results = Invoke("SaveTodoUsers", new object[] { todoUsers });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveTwoFactorInfo(string userName, TwoFactorInfo twoFactorInfo)
		{
			object[] results = Invoke("SaveTwoFactorInfo", new object[] { userName, twoFactorInfo });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveUser(UserEntity user)
		{
			object[] results = Invoke("SaveUser", new object[] { user });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveUserInfo(RDMOUserInfo userInfo)
		{
			object[] results = Invoke("SaveUserInfo", new object[] { userInfo });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult SaveUserSettings(string xml)
		{
			object[] results = Invoke("SaveUserSettings", new object[] { xml });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool SendTwoFactorEmail(TwoFactorInfo twoFactorInfo)
		{
			object[] results = Invoke("SendTwoFactorEmail", new object[] { twoFactorInfo });
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public TwoFactorResult SendTwoFactorSMS(TwoFactorInfo twoFactorInfo)
		{
			object[] results = Invoke("SendTwoFactorSMS", new object[] { twoFactorInfo });
			return (TwoFactorResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void SetResetTwoFactor(string userID, bool reset)
		{
			Invoke("SetResetTwoFactor", new object[] { userID, reset });
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ServerUserType[] SupportedServerUserTypes()
		{
			object[] results = Invoke("SupportedServerUserTypes", new object[0]);
			return (ServerUserType[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult UnlockUsers(string[] userNames)
		{
			object[] results = Invoke("UnlockUsers", new object[] { userNames });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult UpdateLogEntry(RDMOLogEntry logEntry)
		{
			object[] results = Invoke("UpdateLogEntry", new object[] { logEntry });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult UpdateLogEntryEnd(Guid logEntryID, DateTime endDateTime, string closePrompt)
		{
			object[] results = Invoke("UpdateLogEntryEnd", new object[] { logEntryID, endDateTime, closePrompt });
			return (SaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public SaveResult UpdateUserName(UserEntity user)
		{
			object[] results = Invoke("UpdateUserName", new object[] { user });
			return (SaveResult)results[0];
		}
	}
}

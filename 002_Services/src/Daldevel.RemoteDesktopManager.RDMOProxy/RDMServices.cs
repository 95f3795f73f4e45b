using System;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// SOAP (ASMX) client of the Remote Desktop Manager Online web service: one method per service operation, each
	/// sent with <see cref="SoapHttpClientProtocol.Invoke"/> to <see cref="System.Web.Services.Protocols.WebClientProtocol.Url"/>.
	/// After a login, <see cref="RDMServicesBase{THeader}.SessionHeaderValue"/> carries the session key with every call.
	/// Every operation is sent in <see cref="ServiceNamespace"/> (the binding's), with the action {namespace}/{operation}.
	/// </summary>
	[WebServiceBinding(Name = "RDMOServicesSoap", Namespace = ServiceNamespace)]
	public class RDMServices : RDMServicesBase<SessionHeader>
	{
		public const string ServiceNamespace = "http://vendor.example/rdmo";

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data)
		{
			object[] results = Invoke("AddCustomInstaller", new object[] { customInstaller, data });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult AddLogEntry(RDMOLogEntry logEntry)
		{
			object[] results = Invoke("AddLogEntry", new object[] { logEntry });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOApplyLicenseResult ApplyLicense(string serial)
		{
			object[] results = Invoke("ApplyLicense", new object[] { serial });
			return (RDMOApplyLicenseResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult ChangePassword(string oldPassword, string newPassword)
		{
			object[] results = Invoke("ChangePassword", new object[] { oldPassword, newPassword });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveInfo ChangeSecurityProvider(RDMOConnectionInfo[] connectionInfos, RDMODataSourceSettings dataSourceSettings)
		{
			object[] results = Invoke("ChangeSecurityProvider", new object[] { connectionInfos, dataSourceSettings });
			return (RDMOSaveInfo)results[0];
		}

		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOCreateAccountResult CreateAccount(RDMOCreateAccountInfo accountInfo)
		{
			object[] results = Invoke("CreateAccount", new object[] { accountInfo });
			return (RDMOCreateAccountResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteAttachment(RDMOAttachmentItem attachment)
		{
			object[] results = Invoke("DeleteAttachment", new object[] { attachment });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteBackup(string dataSourceName)
		{
			object[] results = Invoke("DeleteBackup", new object[] { dataSourceName });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteBackupHistory(string dataSourceName, int historyID)
		{
			object[] results = Invoke("DeleteBackupHistory", new object[] { dataSourceName, historyID });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteConnection(string connectionID)
		{
			object[] results = Invoke("DeleteConnection", new object[] { connectionID });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteCustomInstaller(string customInstallerID)
		{
			object[] results = Invoke("DeleteCustomInstaller", new object[] { customInstallerID });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteGroupInfo(Guid groupInfoID)
		{
			object[] results = Invoke("DeleteGroupInfo", new object[] { groupInfoID });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void DeleteHistory2(Guid? connectionID, int? historyID, DateTime? date)
		{
			Invoke("DeleteHistory2", new object[] { connectionID, historyID, date });
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteUserInfo(Guid userInfoID)
		{
			object[] results = Invoke("DeleteUserInfo", new object[] { userInfoID });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODeleteResult DeleteUserLicense(string userLicenseID)
		{
			object[] results = Invoke("DeleteUserLicense", new object[] { userLicenseID });
			return (RDMODeleteResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public AccountInfoEntity GetAccountInfo()
		{
			object[] results = Invoke("GetAccountInfo", new object[0]);
			return (AccountInfoEntity)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string[] GetBackupDataSources()
		{
			object[] results = Invoke("GetBackupDataSources", new object[0]);
			return (string[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
		{
			object[] results = Invoke("GetBackupHistory", new object[] { dataSourceName });
			return (RDMOBackupHistory[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public CacheValues GetConnectionCacheIDAndVersion(string dataSourceID)
		{
			object[] results = Invoke("GetConnectionCacheIDAndVersion", new object[] { dataSourceID });
			return (CacheValues)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOConnectionInfos GetConnectionsEx(byte[] version)
		{
			object[] results = Invoke("GetConnectionsEx", new object[] { version });
			return (RDMOConnectionInfos)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetCustomInstallerExeFileUrl(string customInstallerID)
		{
			object[] results = Invoke("GetCustomInstallerExeFileUrl", new object[] { customInstallerID });
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetCustomInstallerMsiFileUrl(string customInstallerID)
		{
			object[] results = Invoke("GetCustomInstallerMsiFileUrl", new object[] { customInstallerID });
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOCustomInstaller[] GetCustomInstallers()
		{
			object[] results = Invoke("GetCustomInstallers", new object[0]);
			return (RDMOCustomInstaller[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOCustomInstaller[] GetCustomInstallersPvm()
		{
			object[] results = Invoke("GetCustomInstallersPvm", new object[0]);
			return (RDMOCustomInstaller[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates()
		{
			object[] results = Invoke("GetCustomInstallerTemplates", new object[0]);
			return (RDMOCustomInstallerTemplate[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOCustomInstallerTemplate[] GetCustomInstallerTemplatesPvm()
		{
			object[] results = Invoke("GetCustomInstallerTemplatesPvm", new object[0]);
			return (RDMOCustomInstallerTemplate[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODataSourceDetailInfo GetDataSourceDetailInfo()
		{
			object[] results = Invoke("GetDataSourceDetailInfo", new object[0]);
			return (RDMODataSourceDetailInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODataSourceSettings GetDataSourceSettingsAndConnectionsEx(byte[] version)
		{
			object[] results = Invoke("GetDataSourceSettingsAndConnectionsEx", new object[] { version });
			return (RDMODataSourceSettings)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODataSourceInfo[] GetDataSources(string userName, string password)
		{
			object[] results = Invoke("GetDataSources", new object[] { userName, password });
			return (RDMODataSourceInfo[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetDriveConnectionsFileUrl(string fileName)
		{
			object[] results = Invoke("GetDriveConnectionsFileUrl", new object[] { fileName });
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODriveDataSourceInfo[] GetDriveDataSources()
		{
			object[] results = Invoke("GetDriveDataSources", new object[0]);
			return (RDMODriveDataSourceInfo[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOUserLicense[] GetUserLicenses()
		{
			object[] results = Invoke("GetUserLicenses", new object[0]);
			return (RDMOUserLicense[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool IsMaximumUserReached()
		{
			object[] results = Invoke("IsMaximumUserReached", new object[0]);
			return (bool)results[0];
		}

		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOLoginInfo Login2(RDMOLoginParameters loginParameters)
		{
			object[] results = Invoke("Login2", new object[] { loginParameters });
			return (RDMOLoginInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public byte[] RestoreBackupHistory(string dataSourceName, int historyID)
		{
			object[] results = Invoke("RestoreBackupHistory", new object[] { dataSourceName, historyID });
			return (byte[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveAccount(RDMOSaveAccountInfo accountInfo)
		{
			object[] results = Invoke("SaveAccount", new object[] { accountInfo });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveAttachment(RDMOAttachmentItem attachment)
		{
			object[] results = Invoke("SaveAttachment", new object[] { attachment });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
		{
			object[] results = Invoke("SaveAttachmentDocument", new object[] { connectionID, attachmentID, data });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveBackupResult SaveBackupHistory(RDMOSaveBackupInfo backupInfo, byte[] data)
		{
			object[] results = Invoke("SaveBackupHistory", new object[] { backupInfo, data });
			return (RDMOSaveBackupResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int historyID, string note)
		{
			object[] results = Invoke("SaveBackupHistoryNote", new object[] { dataSourceName, historyID, note });
			return (RDMOSaveBackupResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo overrideInfo)
		{
			object[] results = Invoke("SaveConnectionOverride", new object[] { overrideInfo });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveDataSourceSettings(RDMODataSourceSettings dataSourceSettings)
		{
			object[] results = Invoke("SaveDataSourceSettings", new object[] { dataSourceSettings });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveGroupInfo(string originalName, RDMOGroupInfo groupInfo)
		{
			object[] results = Invoke("SaveGroupInfo", new object[] { originalName, groupInfo });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveUser(UserEntity user)
		{
			object[] results = Invoke("SaveUser", new object[] { user });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveUserLicense(RDMOUserLicense userLicense)
		{
			object[] results = Invoke("SaveUserLicense", new object[] { userLicense });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult SaveUserSettings(string xml)
		{
			object[] results = Invoke("SaveUserSettings", new object[] { xml });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void SendErrorMessage(string companyName, string email, string message, string errorMessage, string productInfo)
		{
			Invoke("SendErrorMessage", new object[] { companyName, email, message, errorMessage, productInfo });
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void SendSupportMessageWithAttachement(string key, string companyName, string email, string subject, string message, string messageDetail, string productInfo, RDMOEmailAttachment[] attachments)
		{
			Invoke("SendSupportMessageWithAttachement", new object[] { key, companyName, email, subject, message, messageDetail, productInfo, attachments });
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int historyID, bool star)
		{
			object[] results = Invoke("StarBackupHistory", new object[] { dataSourceName, historyID, star });
			return (RDMOSaveBackupResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void TruncateHistory(DateTime date)
		{
			Invoke("TruncateHistory", new object[] { date });
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult UpdateLogEntry3(RDMOLogEntry logEntry)
		{
			object[] results = Invoke("UpdateLogEntry3", new object[] { logEntry });
			return (RDMOSaveResult)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveResult UpdateLogEntry4(Guid logEntryID, DateTime endDateTime, string closePrompt)
		{
			object[] results = Invoke("UpdateLogEntry4", new object[] { logEntryID, endDateTime, closePrompt });
			return (RDMOSaveResult)results[0];
		}
	}
}

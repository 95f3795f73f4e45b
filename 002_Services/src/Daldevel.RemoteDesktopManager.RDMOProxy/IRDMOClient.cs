using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Client of Remote Desktop Manager Online, through its web API (<see cref="RDMOWebApiClient"/>) or its SOAP
	/// web service (<see cref="RDMOWebServiceClient"/>): the calls of an online data source and of the online account.
	/// </summary>
	public interface IRDMOClient
	{
		/// <summary>
		/// Set when the user cancelled the login; the calls then return without calling the server.
		/// </summary>
		bool UserCanceled { get; set; }

		SaveResult AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data);

		SaveResult AddLogEntry(RDMOLogEntry logEntry);

		RDMOApplyLicenseResult ApplyLicense(string serial);

		SaveResult ChangePassword(string oldPassword, string newPassword);

		SaveInfoEntity ChangeSecurityProvider(RDMOConnectionInfo[] connectionInfos, RDMODataSourceSettings dataSourceSettings);

		RDMOCreateAccountResult CreateAccount(RDMOCreateAccountInfo accountInfo);

		SaveResult DeleteAttachment(RDMOAttachmentItem attachment);

		SaveResult DeleteBackup(string dataSourceName);

		SaveResult DeleteBackupHistory(string dataSourceName, int historyId);

		bool DeleteConnection(Connection connection);

		SaveResult DeleteCustomInstaller(string customInstallerID);

		SaveResult DeleteGroupInfo(Guid securityGroupId);

		void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date);

		SaveResult DeleteUserInfo(Guid id);

		SaveResult DeleteUserLicense(string userLicenseID);

		AccountInfoEntity GetAccountInfo();

		byte[] GetAttachmentDocument(string connectionID, string attachmentID);

		RDMOAttachmentItem[] GetAttachments(string connectionID);

		string[] GetBackupDataSources();

		RDMOBackupHistory[] GetBackupHistory(string dataSourceName);

		CacheValues GetConnectionCacheIDAndVersion();

		string GetConnectionOverridesHash();

		RDMOConnectionInfos GetConnectionsEx(byte[] version);

		RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates();

		RDMOCustomInstallerTemplate[] GetCustomInstallerTemplatesPvm();

		RDMOCustomInstaller[] GetCustomInstallers();

		RDMOCustomInstaller[] GetCustomInstallersPvm();

		RDMODataSourceDetailInfo GetDataSourceDetailInfo();

		RDMODataSourceInfo GetDataSourceInfo();

		RDMODataSourceSettings GetDataSourceSettingsAndConnectionsEx(byte[] version);

		RDMODataSourceInfo[] GetDataSources(string loggedUserName, string loggedPassword);

		RDMODriveDataSourceInfo[] GetDriveDataSources();

		string GetEmbeddedAttachment(string connectionID, string privateSubType);

		RDMOGroupInfo[] GetGroupInfos();

		RDMOGroupInfo[] GetGroupInfosByUserInfoId(Guid userInfoId);

		string[] GetGroupNames();

		DataTable GetHistory(Guid connectionID);

		string GetHistoryData(Guid connectionID, int historyID);

		RDMOLogEntries GetLogEntries(RDMOLogFilter logFilter);

		string[] GetMachineNames();

		byte[] GetMaxSessionVersion();

		UserEntity GetUser(Guid userId);

		Guid[] GetUserGroupInfos(Guid userInfoId);

		RDMOUserLicense[] GetUserLicenses();

		string[] GetUserNames();

		UserEntity[] GetUsers();

		bool IsMaximumUserReached();

		void KeepAlive();

		RDMOLoginInfo Login(string userName, string password, string datasourceID = null);

		void PersistHeader(RDMOLoginInfo rdmoLoginInfo);

		void PrepareLogin();

		void ResetWebClient();

		byte[] RestoreBackupHistory(string dataSourceName, int id);

		SaveResult SaveAccount(RDMOSaveAccountInfo accountInfo);

		SaveResult SaveAttachment(RDMOAttachmentItem attachment);

		SaveResult SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data);

		RDMOSaveBackupResult SaveBackupHistory(RDMOSaveBackupInfo parameter, byte[] data);

		RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int historyId, string note);

		SaveInfoEntity SaveConnection(RDMOConnectionInfo connection);

		SaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo connectionOverride);

		SaveInfoEntity SaveConnections(RDMOConnectionInfo[] connectionInfos);

		SaveResult SaveDataSourceSettings(RDMODataSourceSettings dataSourceSettings);

		SaveResult SaveGroupInfo(string originalName, RDMOGroupInfo groupInfo);

		SaveResult SaveUser(UserEntity user);

		SaveResult SaveUserLicense(RDMOUserLicense userLicense);

		SaveResult SaveUserSettings(string xml);

		void SendErrorMessage(string companyName, string email, string message, string errorMessage, string productInfo);

		void SendSupportMessage(string companyName, string email, string subject, string message, string messageDetail, string productInfo, List<RDMOEmailAttachment> attachments = null);

		RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int historyId, bool star);

		SaveResult UpdateLogEntry4(Guid logEntryId, DateTime endDateTime, string closePrompt);
	}
}

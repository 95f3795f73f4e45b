using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Server.ApiWrapper;

namespace Daldevel.Cloud.ApiWrapper
{
	/// <summary>
	/// Client of the Remote Desktop Manager Online web API (the online address followed by its API path).
	/// One method per online operation; <see cref="Login"/> keeps the session key that the other calls send.
	/// </summary>
	public class CloudWebClient : WebApiClientBase
	{
		public CloudWebClient(string url)
			: base(url)
		{
		}

		public SaveInfoEntity AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data)
		{
			return Post<SaveInfoEntity>("AddCustomInstaller", new { customInstaller, data });
		}

		public SaveInfoEntity AddLogEntry(LogEntryEntity logEntry)
		{
			return Post<SaveInfoEntity>("AddLogEntry", new { logEntry });
		}

		public InfoDataEntity<RDMOApplyLicenseResult> ApplyLicense(string serial)
		{
			return Post<InfoDataEntity<RDMOApplyLicenseResult>>("ApplyLicense", new { serial });
		}

		public SaveInfoEntity ChangePassword(string oldPassword, string newPassword)
		{
			return Post<SaveInfoEntity>("ChangePassword", new { oldPassword, newPassword });
		}

		public SaveInfoEntity ChangeSecurityProvider(ConnectionInfoEntity[] connections, DataSourceSettingsEntity settings)
		{
			return Post<SaveInfoEntity>("ChangeSecurityProvider", new { connections, settings });
		}

		public InfoDataEntity<RDMOCreateAccountResult> CreateAccount(RDMOCreateAccountInfo accountInfo)
		{
			return Post<InfoDataEntity<RDMOCreateAccountResult>>("CreateAccount", new { accountInfo });
		}

		public DeleteInfoEntity DeleteAttachment(AttachmentItem attachment)
		{
			return Post<DeleteInfoEntity>("DeleteAttachment", new { attachment });
		}

		public DeleteInfoEntity DeleteBackup(string dataSourceName)
		{
			return Post<DeleteInfoEntity>("DeleteBackup", new { dataSourceName });
		}

		public DeleteInfoEntity DeleteBackupHistory(string dataSourceName, int historyID)
		{
			return Post<DeleteInfoEntity>("DeleteBackupHistory", new { dataSourceName, historyID });
		}

		public DeleteInfoEntity DeleteConnection(string connectionID)
		{
			return Post<DeleteInfoEntity>("DeleteConnection", new { connectionID });
		}

		public DeleteInfoEntity DeleteCustomInstaller(string customInstallerID)
		{
			return Post<DeleteInfoEntity>("DeleteCustomInstaller", new { customInstallerID });
		}

		public DeleteInfoEntity DeleteGroupInfo(Guid groupInfoID)
		{
			return Post<DeleteInfoEntity>("DeleteGroupInfo", new { groupInfoID });
		}

		public SaveInfoEntity DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
		{
			return Post<SaveInfoEntity>("DeleteHistory", new { connectionID, historyID, date });
		}

		public DeleteInfoEntity DeleteUserInfo(Guid userInfoID)
		{
			return Post<DeleteInfoEntity>("DeleteUserInfo", new { userInfoID });
		}

		public DeleteInfoEntity DeleteUserLicense(string userLicenseID)
		{
			return Post<DeleteInfoEntity>("DeleteUserLicense", new { userLicenseID });
		}

		public InfoDataEntity<AccountInfoEntity> GetAccountInfo()
		{
			return Get<InfoDataEntity<AccountInfoEntity>>("GetAccountInfo");
		}

		public InfoDataEntity<byte[]> GetAttachmentDocument(string connectionID, string attachmentID)
		{
			return Post<InfoDataEntity<byte[]>>("GetAttachmentDocument", new { connectionID, attachmentID });
		}

		public InfoMultipleDataEntity<AttachmentItemEntity> GetAttachments(string connectionID)
		{
			return Post<InfoMultipleDataEntity<AttachmentItemEntity>>("GetAttachments", new { connectionID });
		}

		public InfoMultipleDataEntity<string> GetBackupDataSources()
		{
			return Get<InfoMultipleDataEntity<string>>("GetBackupDataSources");
		}

		public InfoMultipleDataEntity<RDMOBackupHistory> GetBackupHistory(string dataSourceName)
		{
			return Post<InfoMultipleDataEntity<RDMOBackupHistory>>("GetBackupHistory", new { dataSourceName });
		}

		public InfoDataEntity<CacheValues> GetConnectionCacheIDAndVersion(string dataSourceID)
		{
			return Post<InfoDataEntity<CacheValues>>("GetConnectionCacheIDAndVersion", new { dataSourceID });
		}

		public InfoDataEntity<string> GetConnectionOverridesHash()
		{
			return Get<InfoDataEntity<string>>("GetConnectionOverridesHash");
		}

		public InfoDataEntity<ConnectionInfosEntity> GetConnectionsEx(byte[] version)
		{
			return Post<InfoDataEntity<ConnectionInfosEntity>>("GetConnectionsEx", new { version });
		}

		public InfoDataEntity<string> GetCustomInstallerExeFileUrl(string customInstallerID)
		{
			return Post<InfoDataEntity<string>>("GetCustomInstallerExeFileUrl", new { customInstallerID });
		}

		public InfoDataEntity<string> GetCustomInstallerMsiFileUrl(string customInstallerID)
		{
			return Post<InfoDataEntity<string>>("GetCustomInstallerMsiFileUrl", new { customInstallerID });
		}

		public InfoMultipleDataEntity<RDMOCustomInstaller> GetCustomInstallers()
		{
			return Get<InfoMultipleDataEntity<RDMOCustomInstaller>>("GetCustomInstallers");
		}

		public InfoMultipleDataEntity<RDMOCustomInstaller> GetCustomInstallersPvm()
		{
			return Get<InfoMultipleDataEntity<RDMOCustomInstaller>>("GetCustomInstallersPvm");
		}

		public InfoMultipleDataEntity<RDMOCustomInstallerTemplate> GetCustomInstallerTemplates()
		{
			return Get<InfoMultipleDataEntity<RDMOCustomInstallerTemplate>>("GetCustomInstallerTemplates");
		}

		public InfoMultipleDataEntity<RDMOCustomInstallerTemplate> GetCustomInstallerTemplatesPvm()
		{
			return Get<InfoMultipleDataEntity<RDMOCustomInstallerTemplate>>("GetCustomInstallerTemplatesPvm");
		}

		public InfoDataEntity<RDMODataSourceDetailInfo> GetDataSourceDetailInfo()
		{
			return Get<InfoDataEntity<RDMODataSourceDetailInfo>>("GetDataSourceDetailInfo");
		}

		public InfoDataEntity<DataSourceInfoEntity> GetDataSourceInfo()
		{
			return Get<InfoDataEntity<DataSourceInfoEntity>>("GetDataSourceInfo");
		}

		public InfoMultipleDataEntity<RDMODataSourceInfo> GetDataSources(string userName, string password)
		{
			return Post<InfoMultipleDataEntity<RDMODataSourceInfo>>("GetDataSources", new { userName, password });
		}

		public InfoDataEntity<RDMODataSourceSettings> GetDataSourceSettingsAndConnectionsEx(byte[] version)
		{
			return Post<InfoDataEntity<RDMODataSourceSettings>>("GetDataSourceSettingsAndConnectionsEx", new { version });
		}

		public InfoDataEntity<string> GetDriveConnectionsFileUrl(string fileName)
		{
			return Post<InfoDataEntity<string>>("GetDriveConnectionsFileUrl", new { fileName });
		}

		public InfoMultipleDataEntity<RDMODriveDataSourceInfo> GetDriveDataSources()
		{
			return Get<InfoMultipleDataEntity<RDMODriveDataSourceInfo>>("GetDriveDataSources");
		}

		public InfoDataEntity<string> GetEmbeddedAttachment(string connectionID, string attachmentID)
		{
			return Post<InfoDataEntity<string>>("GetEmbeddedAttachment", new { connectionID, attachmentID });
		}

		public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfos()
		{
			return Get<InfoMultipleDataEntity<GroupInfoEntity>>("GetGroupInfos");
		}

		public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfosByUserInfoId(Guid userInfoID)
		{
			return Post<InfoMultipleDataEntity<GroupInfoEntity>>("GetGroupInfosByUserInfoId", new { userInfoID });
		}

		public InfoMultipleDataEntity<string> GetGroupNames()
		{
			return Get<InfoMultipleDataEntity<string>>("GetGroupNames");
		}

		public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistory(Guid connectionID)
		{
			return Post<InfoMultipleDataEntity<ConnectionHistoryEntity>>("GetHistory", new { connectionID });
		}

		public InfoDataEntity<string> GetHistoryData(Guid connectionID, int historyID)
		{
			return Post<InfoDataEntity<string>>("GetHistoryData", new { connectionID, historyID });
		}

		public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistoryDeleted()
		{
			return Get<InfoMultipleDataEntity<ConnectionHistoryEntity>>("GetHistoryDeleted");
		}

		public InfoDataEntity<LogEntriesEntity> GetLogEntries(LogFilterEntity filter)
		{
			return Post<InfoDataEntity<LogEntriesEntity>>("GetLogEntries", new { filter });
		}

		public InfoMultipleDataEntity<string> GetMachineNames()
		{
			return Get<InfoMultipleDataEntity<string>>("GetMachineNames");
		}

		public InfoDataEntity<byte[]> GetMaxSessionVersion(string dataSourceID)
		{
			return Post<InfoDataEntity<byte[]>>("GetMaxSessionVersion", new { dataSourceID });
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnectionInfo(Guid connectionID)
		{
			return Post<InfoMultipleDataEntity<ConnectionLogEntity>>("GetOpenedConnectionInfo", new { connectionID });
		}

		public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnections()
		{
			return Get<InfoMultipleDataEntity<ConnectionLogEntity>>("GetOpenedConnections");
		}

		public InfoDataEntity<UserEntity> GetUser(Guid userInfoID)
		{
			return Post<InfoDataEntity<UserEntity>>("GetUser", new { userInfoID });
		}

		public InfoMultipleDataEntity<Guid> GetUserGroupInfos(Guid userInfoID)
		{
			return Post<InfoMultipleDataEntity<Guid>>("GetUserGroupInfos", new { userInfoID });
		}

		public InfoMultipleDataEntity<RDMOUserLicense> GetUserLicenses()
		{
			return Get<InfoMultipleDataEntity<RDMOUserLicense>>("GetUserLicenses");
		}

		public InfoMultipleDataEntity<string> GetUserNames()
		{
			return Get<InfoMultipleDataEntity<string>>("GetUserNames");
		}

		public InfoMultipleDataEntity<UserEntity> GetUsers()
		{
			return Get<InfoMultipleDataEntity<UserEntity>>("GetUsers");
		}

		public InfoDataEntity<bool> IsMaximumUserReached()
		{
			return Get<InfoDataEntity<bool>>("IsMaximumUserReached");
		}

		public InfoDataEntity<bool> KeepAlive()
		{
			return Get<InfoDataEntity<bool>>("KeepAlive");
		}

		public InfoDataEntity<LoginResultEntity> Login(string userName, RDMOLoginParameters loginParameters)
		{
			InfoDataEntity<LoginResultEntity> result = Post<InfoDataEntity<LoginResultEntity>>("Login", new { userName, loginParameters });
			SessionKey = result.Data == null ? null : result.Data.SessionKey;
			return result;
		}

		public InfoDataEntity<byte[]> RestoreBackupHistory(string dataSourceName, int historyID)
		{
			return Post<InfoDataEntity<byte[]>>("RestoreBackupHistory", new { dataSourceName, historyID });
		}

		public SaveInfoEntity SaveAccount(RDMOAccountInfo accountInfo)
		{
			return Post<SaveInfoEntity>("SaveAccount", new { accountInfo });
		}

		public SaveInfoEntity SaveAttachment(AttachmentItem attachment)
		{
			return Post<SaveInfoEntity>("SaveAttachment", new { attachment });
		}

		public SaveInfoEntity SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
		{
			return Post<SaveInfoEntity>("SaveAttachmentDocument", new { connectionID, attachmentID, data });
		}

		public InfoDataEntity<RDMOSaveBackupResult> SaveBackupHistory(RDMOSaveBackupInfo backupInfo, byte[] data)
		{
			return Post<InfoDataEntity<RDMOSaveBackupResult>>("SaveBackupHistory", new { backupInfo, data });
		}

		public InfoDataEntity<RDMOSaveBackupResult> SaveBackupHistoryNote(string dataSourceName, int historyID, string note)
		{
			return Post<InfoDataEntity<RDMOSaveBackupResult>>("SaveBackupHistoryNote", new { dataSourceName, historyID, note });
		}

		public SaveInfoEntity SaveConnection(ConnectionInfoEntity connection)
		{
			return Post<SaveInfoEntity>("SaveConnection", new { connection });
		}

		public SaveInfoEntity SaveConnectionOverride(ConnectionOverrideInfoEntity connectionOverride)
		{
			return Post<SaveInfoEntity>("SaveConnectionOverride", new { connectionOverride });
		}

		public SaveInfoEntity SaveConnections(ConnectionInfoEntity[] connections)
		{
			return Post<SaveInfoEntity>("SaveConnections", new { connections });
		}

		public SaveInfoEntity SaveDataSourceSettings(DataSourceSettingsEntity settings)
		{
			return Post<SaveInfoEntity>("SaveDataSourceSettings", new { settings });
		}

		public SaveInfoEntity SaveGroupInfo(string originalName, GroupInfoEntity groupInfo)
		{
			return Post<SaveInfoEntity>("SaveGroupInfo", new { originalName, groupInfo });
		}

		public SaveInfoEntity SaveUser(UserEntity user)
		{
			return Post<SaveInfoEntity>("SaveUser", new { user });
		}

		public SaveInfoEntity SaveUserLicense(RDMOUserLicense userLicense)
		{
			return Post<SaveInfoEntity>("SaveUserLicense", new { userLicense });
		}

		public SaveInfoEntity SaveUserSettings(string xml)
		{
			return Post<SaveInfoEntity>("SaveUserSettings", new { xml });
		}

		public SaveInfoEntity SendErrorMessage(string companyName, string email, string message, string errorMessage, string productInfo)
		{
			return Post<SaveInfoEntity>("SendErrorMessage", new { companyName, email, message, errorMessage, productInfo });
		}

		public SaveInfoEntity SendSupportMessageWithAttachement(string key, string companyName, string email, string subject, string message, string messageDetail, string productInfo, RDMOEmailAttachment[] attachments)
		{
			return Post<SaveInfoEntity>("SendSupportMessageWithAttachement", new { key, companyName, email, subject, message, messageDetail, productInfo, attachments });
		}

		public InfoDataEntity<RDMOSaveBackupResult> StarBackupHistory(string dataSourceName, int historyID, bool star)
		{
			return Post<InfoDataEntity<RDMOSaveBackupResult>>("StarBackupHistory", new { dataSourceName, historyID, star });
		}

		public SaveInfoEntity TruncateHistory(DateTime date)
		{
			return Post<SaveInfoEntity>("TruncateHistory", new { date });
		}

		public SaveInfoEntity UpdateLogEntry3(LogEntryEntity logEntry)
		{
			return Post<SaveInfoEntity>("UpdateLogEntry3", new { logEntry });
		}

		public SaveInfoEntity UpdateLogEntry4(Guid logEntryID, DateTime endDateTime, string closePrompt)
		{
			return Post<SaveInfoEntity>("UpdateLogEntry4", new { logEntryID, endDateTime, closePrompt });
		}
	}
}

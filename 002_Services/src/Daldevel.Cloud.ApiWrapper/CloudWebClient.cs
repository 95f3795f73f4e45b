using System;
using Daldevel.RemoteDesktopManager;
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

		public InfoDataEntity<RDMOApplyLicenseResult> ApplyLicense(string serial)
		{
			return Post<InfoDataEntity<RDMOApplyLicenseResult>>("ApplyLicense", new { serial });
		}

		public InfoDataEntity<RDMOCreateAccountResult> CreateAccount(RDMOCreateAccountInfo accountInfo)
		{
			return Post<InfoDataEntity<RDMOCreateAccountResult>>("CreateAccount", new { accountInfo });
		}

		public DeleteInfoEntity DeleteBackup(string dataSourceName)
		{
			return Post<DeleteInfoEntity>("DeleteBackup", new { dataSourceName });
		}

		public DeleteInfoEntity DeleteBackupHistory(string dataSourceName, int historyID)
		{
			return Post<DeleteInfoEntity>("DeleteBackupHistory", new { dataSourceName, historyID });
		}

		public DeleteInfoEntity DeleteCustomInstaller(string customInstallerID)
		{
			return Post<DeleteInfoEntity>("DeleteCustomInstaller", new { customInstallerID });
		}

		public SaveInfoEntity DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
		{
			return Post<SaveInfoEntity>("DeleteHistory", new { connectionID, historyID, date });
		}

		public DeleteInfoEntity DeleteUserLicense(string userLicenseID)
		{
			return Post<DeleteInfoEntity>("DeleteUserLicense", new { userLicenseID });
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

		public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistory(Guid connectionID)
		{
			return Post<InfoMultipleDataEntity<ConnectionHistoryEntity>>("GetHistory", new { connectionID });
		}

		public InfoDataEntity<string> GetHistoryData(Guid connectionID, int historyID)
		{
			return Post<InfoDataEntity<string>>("GetHistoryData", new { connectionID, historyID });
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

		public InfoDataEntity<bool> IsMaximumUserReached()
		{
			return Get<InfoDataEntity<bool>>("IsMaximumUserReached");
		}

		public InfoDataEntity<byte[]> RestoreBackupHistory(string dataSourceName, int historyID)
		{
			return Post<InfoDataEntity<byte[]>>("RestoreBackupHistory", new { dataSourceName, historyID });
		}

		public SaveInfoEntity SaveAccount(RDMOAccountInfo accountInfo)
		{
			return Post<SaveInfoEntity>("SaveAccount", new { accountInfo });
		}

		public InfoDataEntity<RDMOSaveBackupResult> SaveBackupHistory(RDMOSaveBackupInfo backupInfo, byte[] data)
		{
			return Post<InfoDataEntity<RDMOSaveBackupResult>>("SaveBackupHistory", new { backupInfo, data });
		}

		public InfoDataEntity<RDMOSaveBackupResult> SaveBackupHistoryNote(string dataSourceName, int historyID, string note)
		{
			return Post<InfoDataEntity<RDMOSaveBackupResult>>("SaveBackupHistoryNote", new { dataSourceName, historyID, note });
		}

		public SaveInfoEntity SaveUserLicense(RDMOUserLicense userLicense)
		{
			return Post<SaveInfoEntity>("SaveUserLicense", new { userLicense });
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

using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// The requests of the read calls of the web API client: each one keeps the arguments of one server call and makes
	/// it when <see cref="InvokeWithRetry{K}"/> runs it.
	/// </summary>
	public sealed partial class DataSaver
	{
		/// <summary>
		/// Request: The content of an attachment document.
		/// </summary>
		private sealed class AttachmentDocumentContext
		{
			internal string AttachmentId;

			internal string DocumentName;

			internal DataSaver Gateway;

			internal InfoDataEntity<byte[]> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetAttachmentDocument(AttachmentId, DocumentName);
			}
		}

		/// <summary>
		/// Request: The attachments of an entry.
		/// </summary>
		private sealed class AttachmentsContext
		{
			internal string OwnerId;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<AttachmentItem> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetAttachments(OwnerId);
			}
		}

		/// <summary>
		/// Request: The runs of the backup job of a database.
		/// </summary>
		private sealed class BackupLogsRequest
		{
			internal string DatabaseName;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<BackupLogEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetBackupLogs(DatabaseName);
			}
		}

		/// <summary>
		/// Request: The latest version of the entries of a data source.
		/// </summary>
		private sealed class BinaryDataRequest
		{
			internal Guid ConnectionId;

			internal DataSaver Gateway;

			internal InfoDataEntity<byte[]> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetMaxSessionVersion(ConnectionId);
			}
		}

		/// <summary>
		/// Request: The cache ids and version of the entries of a data source.
		/// </summary>
		private sealed class CacheValuesRequest
		{
			internal Guid ConnectionId;

			internal DataSaver Gateway;

			internal InfoDataEntity<CacheValues> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetCacheValues(ConnectionId);
			}
		}

		/// <summary>
		/// Request: The saved versions of an entry.
		/// </summary>
		private sealed class ConnectionHistoryTableRequest
		{
			internal Guid ConnectionId;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<ConnectionHistoryEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetConnectionHistory(ConnectionId);
			}
		}

		/// <summary>
		/// Request: One saved version of an entry.
		/// </summary>
		private sealed class ConnectionHistoryValueRequest
		{
			internal Guid ConnectionId;

			internal int HistoryId;

			internal DataSaver Gateway;

			internal InfoDataEntity<string> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetConnectionHistoryData(ConnectionId, HistoryId);
			}
		}

		/// <summary>
		/// Request: The data source settings, with the entries changed since the client's version.
		/// </summary>
		private sealed class DataSourceContext
		{
			internal DataOptionsEntity Options;

			internal DataSaver Gateway;

			internal InfoDataEntity<DataSourceSettingsEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetDataSourceSettings(Options);
			}
		}

		/// <summary>
		/// Request: One saved version of the data source settings.
		/// </summary>
		private sealed class DataSourceHistoryContext
		{
			internal int SettingId;

			internal DataSaver Gateway;

			internal InfoDataEntity<string> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetDataSourceSettingHistory(SettingId);
			}
		}

		/// <summary>
		/// Request: An attachment embedded in an entry, as XML.
		/// </summary>
		private sealed class EmbeddedAttachmentContext
		{
			internal string AttachmentId;

			internal string Name;

			internal DataSaver Gateway;

			internal InfoDataEntity<string> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetEmbeddedAttachment(AttachmentId, Name);
			}
		}

		/// <summary>
		/// Request: The saved versions of a security group.
		/// </summary>
		private sealed class GroupInfoHistoriesContext
		{
			internal Guid GroupId;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<GroupInfoHistoryEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetGroupInfoHistories(GroupId);
			}
		}

		/// <summary>
		/// Request: One saved version of a security group.
		/// </summary>
		private sealed class GroupInfoHistoryDataContext
		{
			internal int HistoryId;

			internal DataSaver Gateway;

			internal InfoDataEntity<string> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetGroupInfoHistory(HistoryId);
			}
		}

		/// <summary>
		/// Request: The security groups of a user.
		/// </summary>
		private sealed class GroupInfosContext
		{
			internal Guid GroupId;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<GroupInfoEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetGroupInfosByUserInfoId(GroupId);
			}
		}

		/// <summary>
		/// Request: The connection log records matching a filter.
		/// </summary>
		private sealed class LogEntriesContext
		{
			internal RDMOLogFilter Filter;

			internal DataSaver Gateway;

			internal InfoDataEntity<LogEntriesEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetLogEntries(Filter);
			}
		}

		/// <summary>
		/// Request: The administration log messages matching a filter.
		/// </summary>
		private sealed class LogMessagesContext
		{
			internal FilterMessageEntity Filter;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<LogMessageEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetLogMessages(Filter);
			}
		}

		/// <summary>
		/// Request: The login attempts matching a filter.
		/// </summary>
		private sealed class LoginAttemptsContext
		{
			internal LoginAttemptFilterEntity Filter;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<LoginAttemptEntity> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetLoginAttempts(Filter);
			}
		}

		/// <summary>
		/// Request: A remote command run by the server.
		/// </summary>
		private sealed class RemoteCommandContext
		{
			internal string CommandName;

			internal RemoteCommandInput Input;

			internal DataSaver Gateway;

			internal InfoDataEntity<RemoteCommandResult> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.RunRemoteCommand(CommandName, Input);
			}
		}

		/// <summary>
		/// Request: The save of the account.
		/// </summary>
		private sealed class SaveAccountContext
		{
			internal SaveAccountInfoEntity Account;

			internal DataSaver Gateway;

			internal SaveInfoEntity Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.SaveAccountInfo(Account);
			}
		}

		/// <summary>
		/// Request: The save of the description of an attachment.
		/// </summary>
		private sealed class SaveAttachmentContext
		{
			internal RDMOAttachmentItem Attachment;

			internal DataSaver Gateway;

			internal SaveInfoEntity Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.SaveAttachment(Attachment.ToAttachmentItem());
			}
		}

		/// <summary>
		/// Request: the Duo devices of a user, asked by user name or with a prepared request body.
		/// </summary>
		private sealed class DuoDevicesContext
		{
			internal string Body;

			internal DataSaver Gateway;

			internal InfoMultipleDataEntity<DuoDevice> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetDuoDevices(Body);
			}

			internal InfoMultipleDataEntity<DuoDevice> ExecuteFromBody()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.GetDuoDevicesFromBody(Body);
			}
		}

		/// <summary>
		/// Request: the save of the content of an attachment document.
		/// </summary>
		private sealed partial class AttachmentSaveContext
		{
			internal string AttachmentId;

			internal string DocumentName;

			internal byte[] Content;

			internal DataSaver Gateway;
		}

		/// <summary>
		/// Request: a batch of remote commands run by the server.
		/// </summary>
		private sealed partial class BatchRemoteCommandContext
		{
			internal InfoDataEntity<RemoteCommandBatchResult> Execute()
			{
				var client = Gateway.ApiClient;
				return client == null ? null : client.RunRemoteCommandBatch(BatchInput);
			}
		}
	}
}

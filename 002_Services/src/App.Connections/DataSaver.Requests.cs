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
		/// What every request keeps: the data saver whose web API client makes the call.
		/// </summary>
		private abstract class RequestContext
		{
			internal DataSaver Gateway;
		}

		/// <summary>
		/// Request: The user record of the logged user (the server checks the protected password given).
		/// </summary>
		private sealed class CurrentUserContext : RequestContext
		{
			internal RDMOLoginParameters LoginParameters;

			internal InfoDataEntity<UserEntity> Execute()
			{
				return Gateway.ApiClient.GetCurrentUser(LoginParameters);
			}
		}

		/// <summary>
		/// Request: The content of an attachment document.
		/// </summary>
		private sealed class AttachmentDocumentContext : RequestContext
		{
			internal string AttachmentId;

			internal string DocumentName;

			internal InfoDataEntity<byte[]> Execute()
			{
				return Gateway.WithClient(client => client.GetAttachmentDocument(AttachmentId, DocumentName));
			}
		}

		/// <summary>
		/// Request: The attachments of an entry.
		/// </summary>
		private sealed class AttachmentsContext : RequestContext
		{
			internal string OwnerId;

			internal InfoMultipleDataEntity<AttachmentItem> Execute()
			{
				return Gateway.WithClient(client => client.GetAttachments(OwnerId));
			}
		}

		/// <summary>
		/// Request: The runs of the backup job of a database.
		/// </summary>
		private sealed class BackupLogsRequest : RequestContext
		{
			internal string DatabaseName;

			internal InfoMultipleDataEntity<BackupLogEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetBackupLogs(DatabaseName));
			}
		}

		/// <summary>
		/// Request: The latest version of the entries of a data source.
		/// </summary>
		private sealed class BinaryDataRequest : RequestContext
		{
			internal Guid ConnectionId;

			internal InfoDataEntity<byte[]> Execute()
			{
				return Gateway.WithClient(client => client.GetMaxSessionVersion(ConnectionId));
			}
		}

		/// <summary>
		/// Request: The cache ids and version of the entries of a data source.
		/// </summary>
		private sealed class CacheValuesRequest : RequestContext
		{
			internal Guid ConnectionId;

			internal InfoDataEntity<CacheValues> Execute()
			{
				return Gateway.WithClient(client => client.GetCacheValues(ConnectionId));
			}
		}

		/// <summary>
		/// Request: The saved versions of an entry.
		/// </summary>
		private sealed class ConnectionHistoryTableRequest : RequestContext
		{
			internal Guid ConnectionId;

			internal InfoMultipleDataEntity<ConnectionHistoryEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetConnectionHistory(ConnectionId));
			}
		}

		/// <summary>
		/// Request: One saved version of an entry.
		/// </summary>
		private sealed class ConnectionHistoryValueRequest : RequestContext
		{
			internal Guid ConnectionId;

			internal int HistoryId;

			internal InfoDataEntity<string> Execute()
			{
				return Gateway.WithClient(client => client.GetConnectionHistoryData(ConnectionId, HistoryId));
			}
		}

		/// <summary>
		/// Request: The data source settings, with the entries changed since the client's version.
		/// </summary>
		private sealed class DataSourceContext : RequestContext
		{
			internal DataOptionsEntity Options;

			internal InfoDataEntity<DataSourceSettingsEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetDataSourceSettings(Options));
			}
		}

		/// <summary>
		/// Request: One saved version of the data source settings.
		/// </summary>
		private sealed class DataSourceHistoryContext : RequestContext
		{
			internal int SettingId;

			internal InfoDataEntity<string> Execute()
			{
				return Gateway.WithClient(client => client.GetDataSourceSettingHistory(SettingId));
			}
		}

		/// <summary>
		/// Request: An attachment embedded in an entry, as XML.
		/// </summary>
		private sealed class EmbeddedAttachmentContext : RequestContext
		{
			internal string AttachmentId;

			internal string Name;

			internal InfoDataEntity<string> Execute()
			{
				return Gateway.WithClient(client => client.GetEmbeddedAttachment(AttachmentId, Name));
			}
		}

		/// <summary>
		/// Request: The saved versions of a security group.
		/// </summary>
		private sealed class GroupInfoHistoriesContext : RequestContext
		{
			internal Guid GroupId;

			internal InfoMultipleDataEntity<GroupInfoHistoryEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetGroupInfoHistories(GroupId));
			}
		}

		/// <summary>
		/// Request: One saved version of a security group.
		/// </summary>
		private sealed class GroupInfoHistoryDataContext : RequestContext
		{
			internal int HistoryId;

			internal InfoDataEntity<string> Execute()
			{
				return Gateway.WithClient(client => client.GetGroupInfoHistory(HistoryId));
			}
		}

		/// <summary>
		/// Request: The security groups of a user.
		/// </summary>
		private sealed class GroupInfosContext : RequestContext
		{
			internal Guid GroupId;

			internal InfoMultipleDataEntity<GroupInfoEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetGroupInfosByUserInfoId(GroupId));
			}
		}

		/// <summary>
		/// Request: The connection log records matching a filter.
		/// </summary>
		private sealed class LogEntriesContext : RequestContext
		{
			internal RDMOLogFilter Filter;

			internal InfoDataEntity<LogEntriesEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetLogEntries(Filter));
			}
		}

		/// <summary>
		/// Request: The administration log messages matching a filter.
		/// </summary>
		private sealed class LogMessagesContext : RequestContext
		{
			internal FilterMessageEntity Filter;

			internal InfoMultipleDataEntity<LogMessageEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetLogMessages(Filter));
			}
		}

		/// <summary>
		/// Request: The login attempts matching a filter.
		/// </summary>
		private sealed class LoginAttemptsContext : RequestContext
		{
			internal LoginAttemptFilterEntity Filter;

			internal InfoMultipleDataEntity<LoginAttemptEntity> Execute()
			{
				return Gateway.WithClient(client => client.GetLoginAttempts(Filter));
			}
		}

		/// <summary>
		/// Request: A remote command run by the server.
		/// </summary>
		private sealed class RemoteCommandContext : RequestContext
		{
			internal string CommandName;

			internal RemoteCommandInput Input;

			internal InfoDataEntity<RemoteCommandResult> Execute()
			{
				return Gateway.WithClient(client => client.RunRemoteCommand(CommandName, Input));
			}
		}

		/// <summary>
		/// Request: The save of the account.
		/// </summary>
		private sealed class SaveAccountContext : RequestContext
		{
			internal SaveAccountInfoEntity Account;

			internal SaveInfoEntity Execute()
			{
				return Gateway.WithClient(client => client.SaveAccountInfo(Account));
			}
		}

		/// <summary>
		/// Request: The save of the description of an attachment.
		/// </summary>
		private sealed class SaveAttachmentContext : RequestContext
		{
			internal RDMOAttachmentItem Attachment;

			internal SaveInfoEntity Execute()
			{
				return Gateway.WithClient(client => client.SaveAttachment(Attachment.ToAttachmentItem()));
			}
		}

		/// <summary>
		/// Request: the Duo devices of a user, asked by user name or with a prepared request body.
		/// </summary>
		private sealed class DuoDevicesContext : RequestContext
		{
			internal string Body;

			internal InfoMultipleDataEntity<DuoDevice> Execute()
			{
				return Gateway.WithClient(client => client.GetDuoDevices(Body));
			}

			internal InfoMultipleDataEntity<DuoDevice> ExecuteFromBody()
			{
				return Gateway.WithClient(client => client.GetDuoDevicesFromBody(Body));
			}
		}

		/// <summary>
		/// Request: the save of the content of an attachment document.
		/// </summary>
		private sealed partial class AttachmentSaveContext : RequestContext
		{
			internal string AttachmentId;

			internal string DocumentName;

			internal byte[] Content;
		}

		/// <summary>
		/// Request: a batch of remote commands run by the server.
		/// </summary>
		private sealed partial class BatchRemoteCommandContext
		{
			internal InfoDataEntity<RemoteCommandBatchResult> Execute()
			{
				return Gateway.WithClient(client => client.RunRemoteCommandBatch(BatchInput));
			}
		}
	}
}

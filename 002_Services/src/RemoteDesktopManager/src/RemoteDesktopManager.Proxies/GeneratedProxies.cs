/*
 * Exposes typed read operations on the partial DataSaver class, and each one is built the same
 * way. When arguments are needed, they are placed on a small context or request object whose
 * Gateway is set to this instance, and that object's Execute method becomes the request delegate.
 * When no arguments are needed, a method of DataSaver itself is the delegate. The delegate is
 * wrapped in an ApiRequest, run through InvokeWithRetry, and its InfoDataEntity or
 * InfoMultipleDataEntity result is unwrapped through Data. Some results are then mapped by
 * ResultConverter to RDMO objects or turned into a DataTable by DataSetUtils. Except in
 * LoadDataSourceSettings, the result is dereferenced without a null check.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business;
using System.Data;
using Daldevel.Utils;

namespace App.Connections
{
	public sealed partial class DataSaver : BusinessBase
	{
		public BackupJobEntity GetBackupJob()
		{
			// The GetBackupJobInfo method group is the delegate, so no context object is built.
			return InvokeWithRetry<InfoDataEntity<BackupJobEntity>>(new ApiRequest<InfoDataEntity<BackupJobEntity>>(GetBackupJobInfo)).Data;
		}

		public string GetServerName()
		{
			// Returns the string produced by GetConnectionCacheId, unwrapped from its
			// InfoDataEntity.
			return InvokeWithRetry<InfoDataEntity<string>>(new ApiRequest<InfoDataEntity<string>>(GetConnectionCacheId)).Data;
		}

		public CacheValues GetCacheValues(System.Guid connectionId)
		{
			CacheValuesRequest context = new CacheValuesRequest();
			context.ConnectionId = connectionId;
			// Gateway is set to this instance before Execute is wrapped, as it is for every
			// context object in this file.
			context.Gateway = this;
			return InvokeWithRetry<InfoDataEntity<CacheValues>>(new ApiRequest<InfoDataEntity<CacheValues>>(context.Execute)).Data;
		}

		public string GetAccountToken()
		{
			// Returns the string produced by GetConnectionOverridesHash.
			return InvokeWithRetry<InfoDataEntity<string>>(new ApiRequest<InfoDataEntity<string>>(GetConnectionOverridesHash)).Data;
		}

		public UserEntity LoginUser(string safePassword)
		{
			CurrentUserContext context = new CurrentUserContext();
			context.Gateway = this;
			// The password goes inside a new RDMOLoginParameters on the context, and no other
			// login parameter is set here.
			context.LoginParameters = new RDMOLoginParameters();
			context.LoginParameters.SafePassword = safePassword;
			return InvokeWithRetry<InfoDataEntity<UserEntity>>(new ApiRequest<InfoDataEntity<UserEntity>>(context.Execute)).Data;
		}

		public RDMODataSourceSettings LoadDataSourceSettings(string connectionCacheId, byte[] version)
		{
			DataSourceContext context = new DataSourceContext();
			context.Gateway = this;
			context.Options = new DataOptionsEntity { ConnectionCacheID = connectionCacheId, Version = version };
			// A null returned here means no request was made at all. The later nulls mean the
			// request gave no usable result, and the caller cannot tell these cases apart.
			if (IsCachingDisabled)
			{
				return null;
			}

			InfoDataEntity<DataSourceSettingsEntity> result = InvokeWithRetry<InfoDataEntity<DataSourceSettingsEntity>>(new ApiRequest<InfoDataEntity<DataSourceSettingsEntity>>(context.Execute));
			// A null wrapper, a Result other than SaveResult.Success, or a null Data each ends in
			// null rather than an exception.
			if (result == null)
			{
				return null;
			}

			if (result.Result != SaveResult.Success)
			{
				return null;
			}

			DataSourceSettingsEntity entity = result.Data;
			if (entity == null)
			{
				return null;
			}

			// ResultConverter builds the base object. The fields below are then copied from the
			// entity one by one, and the connections are converted separately by ToRdmoObjects.
			RDMODataSourceSettings settings = ResultConverter.ToRdmoObject(entity);
			settings.Connections = ResultConverter.ToRdmoObjects(entity.Connections);
			settings.Version = entity.Version;
			settings.RepositoryID = entity.RepositoryID;
			settings.ConnectionCacheID = entity.ConnectionCacheID;
			settings.IntelligentCacheID = entity.IntelligentCacheID;
			settings.Settings = entity.Settings;
			settings.IsConnectionCached = entity.IsConnectionCached;
			// IncludeConnections is set to true on every successful load, whatever the entity
			// held.
			settings.IncludeConnections = true;
			return settings;
		}

		public BackupLogEntity[] GetBackupLogs(string databaseName)
		{
			BackupLogsRequest context = new BackupLogsRequest();
			context.DatabaseName = databaseName;
			context.Gateway = this;
			// The wrapper here is InfoMultipleDataEntity, so Data is an array of log entries for
			// the named database.
			return InvokeWithRetry<InfoMultipleDataEntity<BackupLogEntity>>(new ApiRequest<InfoMultipleDataEntity<BackupLogEntity>>(context.Execute)).Data;
		}

		public RDMODataSourceInfo GetDataSourceInfo()
		{
			// The single DataSourceInfoEntity from GetDataSourceInfo2 is converted to its RDMO
			// form before being returned.
			return ResultConverter.ToRdmoObject(InvokeWithRetry<InfoDataEntity<DataSourceInfoEntity>>(new ApiRequest<InfoDataEntity<DataSourceInfoEntity>>(GetDataSourceInfo2)).Data);
		}

		public DataSourceSettingHistoryEntity[] GetDataSourceHistory()
		{
			return InvokeWithRetry<InfoMultipleDataEntity<DataSourceSettingHistoryEntity>>(new ApiRequest<InfoMultipleDataEntity<DataSourceSettingHistoryEntity>>(GetDataSourceSettingHistories)).Data;
		}

		public string GetHistoryEntry(int settingId)
		{
			DataSourceHistoryContext context = new DataSourceHistoryContext();
			context.SettingId = settingId;
			context.Gateway = this;
			return InvokeWithRetry<InfoDataEntity<string>>(new ApiRequest<InfoDataEntity<string>>(context.Execute)).Data;
		}

		public DuoDevice[] GetDuoDevices(string body)
		{
			DuoDevicesContext context = new DuoDevicesContext();
			context.Body = body;
			context.Gateway = this;
			// EnsureWebClient runs before the request, as it also does in GetDuoSettings2 and
			// IsDuoEnabled.
			EnsureWebClient();
			try
			{
				// The first attempt uses ExecuteFromBody. Any exception from it is swallowed and
				// the request is repeated through Execute, whose exceptions do propagate to the
				// caller.
				return InvokeWithRetry<InfoMultipleDataEntity<DuoDevice>>(new ApiRequest<InfoMultipleDataEntity<DuoDevice>>(context.ExecuteFromBody)).Data;
			}
			catch
			{
				return InvokeWithRetry<InfoMultipleDataEntity<DuoDevice>>(new ApiRequest<InfoMultipleDataEntity<DuoDevice>>(context.Execute)).Data;
			}
		}

		public DuoSettingsEntity GetDuoSettings2()
		{
			EnsureWebClient();
			return InvokeWithRetry<InfoDataEntity<DuoSettingsEntity>>(new ApiRequest<InfoDataEntity<DuoSettingsEntity>>(GetDuoSettings)).Data;
		}

		public string GetSettingValue(string attachmentId, string name)
		{
			EmbeddedAttachmentContext context = new EmbeddedAttachmentContext();
			context.AttachmentId = attachmentId;
			context.Name = name;
			context.Gateway = this;
			return InvokeWithRetry<InfoDataEntity<string>>(new ApiRequest<InfoDataEntity<string>>(context.Execute)).Data;
		}

		public bool IsDuoEnabled()
		{
			EnsureWebClient();
			// Returns the bool Data produced by GetForcePublicIpValidation.
			return InvokeWithRetry<InfoDataEntity<bool>>(new ApiRequest<InfoDataEntity<bool>>(GetForcePublicIpValidation)).Data;
		}

		public GroupInfoHistoryEntity[] GetGroupInfoHistory(Guid groupId)
		{
			GroupInfoHistoriesContext context = new GroupInfoHistoriesContext();
			context.GroupId = groupId;
			context.Gateway = this;
			return InvokeWithRetry<InfoMultipleDataEntity<GroupInfoHistoryEntity>>(new ApiRequest<InfoMultipleDataEntity<GroupInfoHistoryEntity>>(context.Execute)).Data;
		}

		public string GetGroupHistoryEntry(int historyId)
		{
			GroupInfoHistoryDataContext context = new GroupInfoHistoryDataContext();
			context.HistoryId = historyId;
			context.Gateway = this;
			return InvokeWithRetry<InfoDataEntity<string>>(new ApiRequest<InfoDataEntity<string>>(context.Execute)).Data;
		}

		public RDMOGroupInfo[] GetGroupInfos2()
		{
			// All GroupInfoEntity items from GetGroupInfos are converted to RDMOGroupInfo in one
			// ToRdmoObjects call. GetGroupInfosById does the same for the items its context
			// returns.
			return ResultConverter.ToRdmoObjects(InvokeWithRetry<InfoMultipleDataEntity<GroupInfoEntity>>(new ApiRequest<InfoMultipleDataEntity<GroupInfoEntity>>(GetGroupInfos)).Data);
		}

		public RDMOGroupInfo[] GetGroupInfosById(Guid groupId)
		{
			GroupInfosContext context = new GroupInfosContext();
			context.GroupId = groupId;
			context.Gateway = this;
			return ResultConverter.ToRdmoObjects(InvokeWithRetry<InfoMultipleDataEntity<GroupInfoEntity>>(new ApiRequest<InfoMultipleDataEntity<GroupInfoEntity>>(context.Execute)).Data);
		}

		public string[] GetAllConnectionNames()
		{
			// Returns the string array produced by GetGroupNames.
			return InvokeWithRetry<InfoMultipleDataEntity<string>>(new ApiRequest<InfoMultipleDataEntity<string>>(GetGroupNames)).Data;
		}

		public DataTable GetConnectionHistoryTable(Guid connectionId)
		{
			ConnectionHistoryTableRequest context = new ConnectionHistoryTableRequest();
			context.ConnectionId = connectionId;
			context.Gateway = this;
			// DataSetUtils turns the ConnectionHistoryEntity array for this connection into a
			// DataTable.
			return DataSetUtils.ConvertListToDataTable<ConnectionHistoryEntity>(InvokeWithRetry<InfoMultipleDataEntity<ConnectionHistoryEntity>>(new ApiRequest<InfoMultipleDataEntity<ConnectionHistoryEntity>>(context.Execute)).Data);
		}

		public string GetConnectionHistoryValue(Guid connectionId, int historyId)
		{
			ConnectionHistoryValueRequest context = new ConnectionHistoryValueRequest();
			context.ConnectionId = connectionId;
			context.HistoryId = historyId;
			context.Gateway = this;
			return InvokeWithRetry<InfoDataEntity<string>>(new ApiRequest<InfoDataEntity<string>>(context.Execute)).Data;
		}

		public DataTable GetAllConnectionHistoryTable()
		{
			// Uses the same DataTable conversion as GetConnectionHistoryTable, but the rows come
			// from GetDeletedHistory and no connection id is passed.
			return DataSetUtils.ConvertListToDataTable<ConnectionHistoryEntity>(InvokeWithRetry<InfoMultipleDataEntity<ConnectionHistoryEntity>>(new ApiRequest<InfoMultipleDataEntity<ConnectionHistoryEntity>>(GetDeletedHistory)).Data);
		}

		public string GetLogEntriesText(RDMOLogFilter filter)
		{
			LogEntriesContext context = new LogEntriesContext();
			context.Filter = filter;
			context.Gateway = this;
			// Two levels are unwrapped here. The wrapper's Data is a LogEntriesEntity and that
			// entity's own Data string is returned, so a null LogEntriesEntity throws
			// NullReferenceException.
			return InvokeWithRetry<InfoDataEntity<LogEntriesEntity>>(new ApiRequest<InfoDataEntity<LogEntriesEntity>>(context.Execute)).Data.Data;
		}

		public string[] GetLogNames()
		{
			return InvokeWithRetry<InfoMultipleDataEntity<string>>(new ApiRequest<InfoMultipleDataEntity<string>>(GetLoggedUserNames)).Data;
		}

		public LoginAttemptEntity[] GetLoginAttempts(LoginAttemptFilterEntity filter)
		{
			LoginAttemptsContext context = new LoginAttemptsContext();
			context.Filter = filter;
			context.Gateway = this;
			return InvokeWithRetry<InfoMultipleDataEntity<LoginAttemptEntity>>(new ApiRequest<InfoMultipleDataEntity<LoginAttemptEntity>>(context.Execute)).Data;
		}

		public DataTable GetLogMessagesTable(int? category, int? messageType, DateTime? fromDate, DateTime? toDate, string userName, string text)
		{
			LogMessagesContext context = new LogMessagesContext();
			context.Gateway = this;
			// Each argument is copied unchanged into the filter. A null nullable or string
			// argument is passed on as null, and how null narrows the query is left to the
			// request.
			FilterMessageEntity filter = new FilterMessageEntity();
			filter.Category = category;
			filter.MessageType = messageType;
			filter.FromDate = fromDate;
			filter.ToDate = toDate;
			filter.UserName = userName;
			filter.Text = text;
			context.Filter = filter;

			return DataSetUtils.ConvertListToDataTable<LogMessageEntity>(InvokeWithRetry<InfoMultipleDataEntity<LogMessageEntity>>(new ApiRequest<InfoMultipleDataEntity<LogMessageEntity>>(context.Execute)).Data);
		}

		public string[] GetServerNames()
		{
			// Returns the string array produced by GetMachineNames.
			return InvokeWithRetry<InfoMultipleDataEntity<string>>(new ApiRequest<InfoMultipleDataEntity<string>>(GetMachineNames)).Data;
		}

		public byte[] GetBinaryData(System.Guid connectionId)
		{
			BinaryDataRequest context = new BinaryDataRequest();
			context.ConnectionId = connectionId;
			context.Gateway = this;
			// The connection's payload is returned as the raw byte array held in the wrapper's
			// Data.
			return InvokeWithRetry<InfoDataEntity<byte[]>>(new ApiRequest<InfoDataEntity<byte[]>>(context.Execute)).Data;
		}
	}
}

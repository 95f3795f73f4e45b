/*
 * Sends save, delete and two-factor requests to a server API for DataSaver. Most methods copy
 * their arguments into a small request object, set a back-reference to this instance, wrap that
 * object's Execute in an ApiRequest delegate, and pass it to InvokeWithRetry. The reply is then
 * unwrapped in one of four ways: returned whole, reduced to its Result read through
 * BaseResultEntity, reduced to a Data array, or discarded. Only four methods call EnsureWebClient
 * first, and the two methods that send two-factor codes bypass InvokeWithRetry and call webClient
 * directly. IsWebClientReady uses the isChecking flag to stop re-entry while it probes ApiClient.
 */
using System;
using Daldevel.Server.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
namespace App.Connections
{
    public sealed partial class DataSaver : BusinessBase
    {
        /// <summary>
        /// Sets Gateway rather than Owner on its request. Unlike most save methods here, it calls
        /// EnsureWebClient after building the request and before invoking it, so web client setup
        /// runs before Execute does.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveAccountInfo(Daldevel.RemoteDesktopManager.Business.Entities.SaveAccountInfoEntity account)
        {
            SaveAccountContext request = new SaveAccountContext();
            request.Account = account;
            request.Gateway = this;
            this.EnsureWebClient();
            // The reply is typed as SaveInfoEntity. Casting it to BaseResultEntity reads Result as
            // declared on that type, so only the SaveResult reaches the caller and every other
            // field of the reply is dropped. Most methods below use this same unwrap.
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Follows the same shape as SaveAccountInfo, with Gateway as the back-reference, but it
        /// does not call EnsureWebClient before invoking.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveAttachment(Daldevel.RemoteDesktopManager.Business.Entities.RDMOAttachmentItem attachment)
        {
            SaveAttachmentContext request = new SaveAttachmentContext();
            request.Attachment = attachment;
            request.Gateway = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// The byte array is assigned to the request by reference, not copied, so the request reads
        /// the caller's buffer as it stands when Execute runs.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveFileBytes(string attachmentId, string documentName, byte[] content)
        {
            AttachmentSaveContext request = new AttachmentSaveContext();
            request.AttachmentId = attachmentId;
            request.DocumentName = documentName;
            request.Content = content;
            request.Gateway = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// From here on, requests take this instance through Owner instead of Gateway.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveBackupJob(Daldevel.RemoteDesktopManager.Business.Entities.BackupJobEntity backupJob)
        {
            BackupJobSaveContext request = new BackupJobSaveContext();
            request.BackupJob = backupJob;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Returns the whole SaveInfoEntity instead of only its Result, so the caller can see every
        /// field of the reply.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity SaveConnection(Daldevel.RemoteDesktopManager.Business.Entities.RDMOConnectionInfo connection)
        {
            ConnectionSaveContext request = new ConnectionSaveContext();
            request.Connection = connection;
            request.Owner = this;
            return this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute));
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveConnectionOverride(Daldevel.RemoteDesktopManager.Business.Entities.RDMOConnectionOverrideInfo connectionOverride)
        {
            ConnectionOverrideSaveContext request = new ConnectionOverrideSaveContext();
            request.ConnectionOverride = connectionOverride;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Sends the whole array in one request and returns a single SaveInfoEntity for the batch,
        /// not one reply per connection.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity SaveConnections(Daldevel.RemoteDesktopManager.Business.Entities.RDMOConnectionInfo[] connections)
        {
            ConnectionsSaveContext request = new ConnectionsSaveContext();
            request.Connections = connections;
            request.Owner = this;
            return this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute));
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveDataSourceSettings(Daldevel.RemoteDesktopManager.Business.Entities.RDMODataSourceSettings dataSourceSettings)
        {
            DataSourceSettingsSaveContext request = new DataSourceSettingsSaveContext();
            request.DataSourceSettings = dataSourceSettings;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// The group name travels as a separate request field beside the group object, so the two
        /// can differ.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveGroup(string groupName, Daldevel.RemoteDesktopManager.Business.Entities.RDMOGroupInfo group)
        {
            GroupSaveContext request = new GroupSaveContext();
            request.GroupName = groupName;
            request.Group = group;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// The reply is discarded, so any outcome that is not raised as an exception is lost to the
        /// caller.
        /// </summary>
        public void DeleteById(string userId)
        {
            DeleteByIdScope request = new DeleteByIdScope();
            request.UserId = userId;
            request.Owner = this;
            this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute));
        }

        /// <summary>
        /// Uses BaseResultEntity as the reply type directly, so Result is read with no cast.
        /// SaveRole follows the same pattern.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveRepository(Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity repository)
        {
            RepositorySaveContext request = new RepositorySaveContext();
            request.Repository = repository;
            request.Owner = this;
            return this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity>(request.Execute)).Result;
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveRole(Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity role)
        {
            RoleSaveContext request = new RoleSaveContext();
            request.Role = role;
            request.Owner = this;
            return this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity>(request.Execute)).Result;
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveRoleInfo(Daldevel.RemoteDesktopManager.Business.Entities.RDMORoleInfo roleInfo)
        {
            RoleInfoSaveContext request = new RoleInfoSaveContext();
            request.RoleInfo = roleInfo;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Reads Data from a multi-item reply and returns that SaveInfoItem array instead of a
        /// single SaveResult.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoItem[] SaveSubscriptions(Daldevel.RemoteDesktopManager.Business.Entities.SubscriptionEntity[] subscriptions)
        {
            SaveSubscriptionsScope request = new SaveSubscriptionsScope();
            request.Subscriptions = subscriptions;
            request.Owner = this;
            return this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoItem>>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoItem>>(request.Execute)).Data;
        }

        /// <summary>
        /// Only the to-do object is sent. SaveTodoUsers below follows the same pattern with a
        /// separate request type.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveTodo(Daldevel.RemoteDesktopManager.Business.Entities.RDMSTodo todo)
        {
            SaveTodoScope request = new SaveTodoScope();
            request.Todo = todo;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveTodoUsers(Daldevel.RemoteDesktopManager.Business.Entities.RDMSTodoUsers todoUsers)
        {
            SaveTodoUsersScope request = new SaveTodoUsersScope();
            request.TodoUsers = todoUsers;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Sends the user name together with the two-factor settings and returns only the Result of
        /// the SaveInfoEntity reply.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveTwoFactor(string userName, Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactor)
        {
            SaveTwoFactorScope request = new SaveTwoFactorScope();
            request.UserName = userName;
            request.TwoFactor = twoFactor;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveUser2(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user)
        {
            SaveUserScope request = new SaveUserScope();
            request.User = user;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveUserInfo(Daldevel.RemoteDesktopManager.Business.Entities.RDMOUserInfo userInfo)
        {
            SaveUserInfoScope request = new SaveUserInfoScope();
            request.UserInfo = userInfo;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Only a settings name is sent, with no entity. The request type decides what is stored
        /// under that name.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveByKey(string settingsName)
        {
            SaveByKeyScope request = new SaveByKeyScope();
            request.SettingsName = settingsName;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Calls webClient.SendTwoFactorEmail directly instead of going through InvokeWithRetry.
        /// EnsureWebClient has to run first because webClient is used directly here. Returns the
        /// Data flag of the reply.
        /// </summary>
        public bool EmailTwoFactorCode(Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactor)
        {
            this.EnsureWebClient();
            return this.webClient.SendTwoFactorEmail(twoFactor).Data;
        }

        /// <summary>
        /// Follows the same direct path as EmailTwoFactorCode, but returns the TwoFactorResult
        /// carried in Data instead of a bool.
        /// </summary>
        public TwoFactorResult SmsTwoFactorCode(Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactor)
        {
            this.EnsureWebClient();
            return this.webClient.SendTwoFactorSMS(twoFactor).Data;
        }

        /// <summary>
        /// Sends a user name and an enabled flag through TwoFactorResetContext. The reply is
        /// discarded, as in DeleteById.
        /// </summary>
        public void UpdateStatus(string userName, bool isEnabled)
        {
            TwoFactorResetContext request = new TwoFactorResetContext();
            request.UserName = userName;
            request.IsEnabled = isEnabled;
            request.Owner = this;
            this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute));
        }

        public Daldevel.RemoteDesktopManager.ServerUserType[] GetServerUserTypes()
        {
            // No request object is built here. The GetSupportedServerUserTypes method group itself
            // becomes the ApiRequest delegate, and the Data array of the multi-item reply is
            // returned.
            return this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<Daldevel.RemoteDesktopManager.ServerUserType>>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.InfoMultipleDataEntity<Daldevel.RemoteDesktopManager.ServerUserType>>(GetSupportedServerUserTypes)).Data;
        }

        /// <summary>
        /// Reports whether ApiClient is non-null, guarded by isChecking. The flag must be true on
        /// entry for the probe to run at all.
        /// </summary>
        public bool IsWebClientReady()
        {
            // When isChecking is false, whether initially or because a check is already in
            // progress, the method returns false without touching ApiClient.
            if (this.isChecking)
            {
                // The flag is cleared before ApiClient is read. If that read calls back into this
                // method, the nested call takes the false branch and returns false instead of
                // recursing.
                this.isChecking = false;
                try
                {
                    return this.ApiClient != null;
                }
                finally
                {
                    // Runs even if reading ApiClient throws, so the flag is always restored and
                    // later calls can probe again.
                    this.isChecking = true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the cutoff date through HistoryTruncateContext after making sure of the web
        /// client, then discards the reply.
        /// </summary>
        public void SaveTimestamp(System.DateTime before)
        {
            HistoryTruncateContext request = new HistoryTruncateContext();
            request.Before = before;
            request.Owner = this;
            this.EnsureWebClient();
            this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute));
        }

        /// <summary>
        /// Sends an array of user names in one request and returns only the Result of the reply.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveTags(string[] userNames)
        {
            SaveTagsScope request = new SaveTagsScope();
            request.UserNames = userNames;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        /// <summary>
        /// Sends the log entry as it stands. SaveEvent below instead changes its argument before
        /// sending.
        /// </summary>
        public Daldevel.RemoteDesktopManager.SaveResult SaveLogEntry(Daldevel.RemoteDesktopManager.Business.Entities.RDMOLogEntry logEntry)
        {
            LogEntryUpdateContext request = new LogEntryUpdateContext();
            request.LogEntry = logEntry;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }

        public Daldevel.RemoteDesktopManager.SaveResult SaveEvent(ILogEndEvent logEntryEnd, System.DateTime date, string message)
        {
            // A null logEntryEnd throws a NullReferenceException on the next assignment, before
            // any request is invoked.
            LogEntryEndContext request = new LogEntryEndContext();
            // These two assignments change the caller's object before sending. The caller's object
            // keeps the new end time and prompt even if the call that follows throws.
            logEntryEnd.EndDateTime = date;
            logEntryEnd.ClosePrompt = message;
            request.LogEntryEnd = logEntryEnd;
            request.Owner = this;
            return ((Daldevel.RemoteDesktopManager.Business.Entities.BaseResultEntity)this.InvokeWithRetry<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(new ApiRequest<Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoEntity>(request.Execute))).Result;
        }
    }
}

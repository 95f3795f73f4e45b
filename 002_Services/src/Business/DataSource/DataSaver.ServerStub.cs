/*
 * Routes DataSaver's calls to the remote server API through one retry path. Each operation's
 * arguments go into a small request object that keeps the DataSaver as its owner, and that
 * object's Execute method is passed to InvokeWithRetry as an ApiRequest delegate. InvokeWithRetry
 * runs the delegate inside a profiler scope. On a server-update demand, an authentication failure
 * or an unexpected exception, it calls LogoffAndInvoke, which logs off, ensures the web client and
 * runs the same delegate again. Because Execute reads its fields at call time, every retry sends
 * the same arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;
using Daldevel.Server.ApiWrapper;
using System.Windows.Forms;
namespace App.Connections
{
    public sealed partial class DataSaver : BusinessBase
    {
        /// <summary>
        /// Saves a user through the retry path and returns only the SaveResult status from the
        /// SaveInfoEntity it gets back.
        /// </summary>
        public SaveResult SaveUser(UserEntity user)
        {
            // The closure holds the user and owner, so the delegate can be run again on retry
            // without rebuilding its arguments.
            SaveUserClosure closure = new SaveUserClosure();
            closure.User = user;
            closure.Owner = this;

            return InvokeWithRetry<SaveInfoEntity>(new ApiRequest<SaveInfoEntity>(closure.Execute)).Result;
        }

        #region DaldevelServerWebAPI calls

        /// <summary>
        /// Always returns null after starting the backup, so InvokeWithRetry hands null straight
        /// back without checking authentication or server-update state.
        /// </summary>
        private InfoDataEntity<bool> StartBackup()
        {
            this.ApiClient.BackupNow();
            return null;
        }

        /// <summary>
        /// Goes through the webClient field rather than ApiClient, as do GetDuoSettings,
        /// GetForcePublicIpValidation and CheckNoSessionNoAuth.
        /// </summary>
        private InfoDataEntity<AccountInfoEntity> GetAccountInfo2()
        {
            return webClient.GetAccountInfo();
        }

        private InfoDataEntity<BackupJobEntity> GetBackupJobInfo()
        {
            return this.ApiClient.GetBackupJob();
        }

        private InfoDataEntity<string> GetConnectionCacheId()
        {
            return this.ApiClient.GetConnectionCacheID();
        }

        private InfoDataEntity<string> GetConnectionOverridesHash()
        {
            return this.ApiClient.GetConnectionOverridesHash();
        }

        private InfoDataEntity<DataSourceInfoEntity> GetDataSourceInfo2()
        {
            return this.ApiClient.GetDataSourceInfo();
        }

        private InfoMultipleDataEntity<DataSourceSettingHistoryEntity> GetDataSourceSettingHistories()
        {
            return this.ApiClient.GetDataSourceSettingHistories();
        }

        private InfoDataEntity<DuoSettingsEntity> GetDuoSettings()
        {
            return webClient.GetDuoSettings();
        }

        private InfoDataEntity<bool> GetForcePublicIpValidation()
        {
            return webClient.GetForcePublicIPValidation();
        }

        private InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfos()
        {
            return this.ApiClient.GetGroupInfos();
        }

        private InfoMultipleDataEntity<string> GetGroupNames()
        {
            return this.ApiClient.GetGroupNames();
        }

        private InfoMultipleDataEntity<ConnectionHistoryEntity> GetDeletedHistory()
        {
            return this.ApiClient.GetHistoryDeleted();
        }

        private InfoMultipleDataEntity<string> GetLoggedUserNames()
        {
            return this.ApiClient.GetLoggedUserNames();
        }

        private InfoMultipleDataEntity<string> GetMachineNames()
        {
            return this.ApiClient.GetMachineNames();
        }

        private InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnections()
        {
            return this.ApiClient.GetOpenedCOnnections();
        }

        private InfoDataEntity<string> GetPersonalConnections()
        {
            return this.ApiClient.GetPersonnalConnections();
        }

        private InfoMultipleDataEntity<RepositoryEntity> GetRepositories2()
        {
            return this.ApiClient.GetRepositories();
        }

        private InfoMultipleDataEntity<RoleInfoEntity> GetRoleInfos2()
        {
            return this.ApiClient.GetRoleInfos();
        }

        private InfoMultipleDataEntity<RoleEntity> GetRoles()
        {
            return this.ApiClient.GetRoles();
        }

        private InfoMultipleDataEntity<RemoteCommandDefinition> GetRemoteCommandDefinitions2()
        {
            return this.ApiClient.GetRemoteCommandDefinitions();
        }

        private InfoMultipleDataEntity<TwoFactorAuthenticationType> GetTwoFactorAvailable()
        {
            return this.ApiClient.GetTwoFactorAvailable();
        }

        private InfoMultipleDataEntity<TwoFactorAuthenticationType> GetTwoFactorSupportedTypes()
        {
            return this.ApiClient.GetTwoFactorSupportedType();
        }

        private InfoMultipleDataEntity<UserInfoEntity> GetUserInfos2()
        {
            return this.ApiClient.GetUserInfos();
        }

        private InfoMultipleDataEntity<string> GetUserNames()
        {
            return this.ApiClient.GetUserNames();
        }

        private InfoMultipleDataEntity<UserEntity> GetUsers2()
        {
            return this.ApiClient.GetUsers();
        }

        private InfoMultipleDataEntity<string> GetLockedUserNames()
        {
            return this.ApiClient.GetUsersLocked();
        }

        /// <summary>
        /// Like StartBackup, this returns null after the call, so a keep-alive through
        /// InvokeWithRetry yields null rather than a result entity.
        /// </summary>
        private InfoDataEntity<bool> SendKeepAlive()
        {
            this.ApiClient.KeepAlive();
            return null;
        }

        private InfoDataEntity<bool> CheckNoSessionNoAuth()
        {
            return webClient.NoSessionNoAuth();
        }

        private InfoMultipleDataEntity<ServerUserType> GetSupportedServerUserTypes()
        {
            return this.ApiClient.SupportedServerUserTypes();
        }

        #endregion

        #region InvokeWithRetry
        /// <summary>
        /// Manages post Retry and default behaviour.
        /// </summary>
        /// <param name="postFunc"></param>
        private K InvokeWithRetry<K>(ApiRequest<K> postFunc) where K : BaseResultEntity, new()
        {
            // When caching is disabled the server is never called, and the caller gets a new K
            // whose Result is Error.
            if (IsCachingDisabled) return new K { Result = SaveResult.Error };


            string saveFuncName = "SaveConnection";

            if (Profiler.IsEnabled)
            {
                // The delegate's method name is appended only while profiling, so the profile
                // label tells the operations apart.
                saveFuncName = String.Format("{0} {1}", saveFuncName, ReflectionUtils.ExtractDelegateMethodName(postFunc));
            }

            using (Profiler.BeginProfile(saveFuncName, true, ProfilerLevel.All))
            {
                try
                {
                    K result = postFunc();

                    // A null result skips every check below; LogoffAndInvoke applies the same
                    // rule.
                    if (result == null) return null;

                    if (isAuthenticated)
                    {
                        // A server-update demand is acted on only when authenticated: the data
                        // source is marked as logged out and the request is retried once after
                        // logoff.
                        if (result.Result == SaveResult.ServerUpdateRequired)
                        {
                            DataSource.IsLogged = false;
                            return this.LogoffAndInvoke(postFunc, saveFuncName);
                        }
                    }

                    // The match is exact, so any other wording or casing of the message is
                    // returned to the caller unchanged.
                    if (result.ErrorMessage == "Authentication failed")
                    {
                        if (!isAuthenticated)
                        {
                            // Without authentication a logoff and retry cannot help, so the
                            // requirement is shown and the operation is cancelled.
                            AppServices.Dialogs.ShowRequirementMessage(ErrorMessages.DaldevelServerWebApiRequirement, false);
                            throw new CancelledException();
                        }

                        // Any exception other than the two rethrown below, raised inside this
                        // retry, is caught at the general handler, which triggers a second
                        // LogoffAndInvoke. For example, an authentication failure followed by a
                        // retry that throws an I/O error leads to three runs of the delegate.
                        return this.LogoffAndInvoke(postFunc, saveFuncName);
                    }
                    return result;

                }
                catch (CacheException)
                {
                    throw;
                }
                catch (CancelledException)
                {
                    // Needed because the CancelledException thrown above is raised inside this
                    // try; without this clause the general handler would swallow it and retry.
                    throw;
                }
                catch (Exception ex1)
                {
                    // The error is logged only while caching is still enabled, since the first
                    // attempt may have changed that state.
                    if (!IsCachingDisabled)
                    {
                        ConnectionLogHelper.LogError(ex1, true);
                    }

                    // Short pause before the fallback retry after an unexpected exception.
                    System.Threading.Thread.Sleep(300);
                }


                // Checked again because the failed attempt may have disabled caching; if so, Error
                // is returned without a retry.
                if (IsCachingDisabled) return new K { Result = SaveResult.Error };

                try
                {
                    return this.LogoffAndInvoke(postFunc, saveFuncName);
                }
                catch (CacheException)
                {
                    throw;
                }
                catch (CancelledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // The caller gets an Error entity that carries the exception's message, so the
                    // failure reaches it as a result rather than as an exception.
                    bool bRetry = AppServices.ErrorLogger.CatchErrorAndAskRetry(ex);
                    return new K { Result = SaveResult.Error, ErrorMessage = ex.Message };
                }
            }
        }

        /// <summary>
        /// Logs off, then runs the request again
        /// </summary>
        /// <param name="postFunc"></param>
        /// <param name="saveFuncName"></param>
        /// <returns></returns>
        private K LogoffAndInvoke<K>(ApiRequest<K> postFunc, string saveFuncName) where K : BaseResultEntity
        {
            // Pauses and lets pending UI events run before tearing down the session.
            System.Threading.Thread.Sleep(300);
            AppServices.Dialogs.DelayWithEvents(0);
            // Logs off and then calls EnsureWebClient, so that webClient is in place before the
            // request is sent again.
            DataSource.Logoff(false);
            EnsureWebClient();

            // The " Retry" suffix keeps retry timings separate from first attempts in the
            // profiler.
            using (Profiler.BeginProfile(saveFuncName + " Retry", true, ProfilerLevel.All))
            {
                K result = postFunc();

                if (result == null) return null;

                // A second server-update demand is not retried; it cancels the operation, whether
                // or not the session is authenticated, so at most one retry follows from it.
                if (result.Result == SaveResult.ServerUpdateRequired)
                {
                    throw new CancelledException();
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// This class and the request classes below follow the same pattern: the caller fills the
        /// fields, then passes Execute as the delegate, and Execute forwards them to
        /// Owner.ApiClient.
        /// </summary>
        private sealed class AddLogEntryRequest
        {
            internal RDMOLogEntry LogEntry;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The log entry is converted into the API's entity type on each run.
                return Owner.ApiClient.AddLogEntry(LogEntry.ToLogEntryEntity());
            }
        }

        private sealed class AddUserRequest
        {
            internal UserEntity User;
            internal string Password;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                return Owner.ApiClient.AddUser(User, Password);
            }
        }

        private sealed class AddUserInfoRequest
        {
            internal RDMOUserInfo UserInfo;
            internal string Password;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                return Owner.ApiClient.AddUserInfo(UserInfo.ToUserInfoEntity(), Password);
            }
        }

        private sealed class ChangePasswordRequest
        {
            internal string OldPassword;
            internal string NewPassword;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                return Owner.ApiClient.ChangePassword(OldPassword, NewPassword);
            }
        }

        private sealed class ChangeSecurityProviderRequest
        {
            internal List<ConnectionInfoEntity> Connections;
            internal RDMODataSourceSettings Settings;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Connections is copied into a new array each time Execute runs, so changes to the
                // list made between retries are sent.
                return Owner.ApiClient.ChangeSecurityProvider(Connections.ToArray(), Settings.ToDataSourceSettingsEntity());
            }
        }

        private sealed class DeleteAttachmentRequest
        {
            internal RDMOAttachmentItem Attachment;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // The cast throws InvalidCastException if Attachment is not an
                // AttachmentItemEntity.
                return Owner.ApiClient.DeleteAttachment(((AttachmentItemEntity)Attachment).ToAttachmentItem());
            }
        }

        private sealed class DeleteConnectionRequest
        {
            internal Connection Connection;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // The connection is identified by its ID in string form.
                return Owner.ApiClient.DeleteConnection(Connection.ID.ToString());
            }
        }

        private sealed class DeleteConnectionByIdRequest
        {
            internal int HistoryId;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // Deletes a data source setting history record by its id.
                return Owner.ApiClient.DeleteDataSourceSettingHistory(HistoryId);
            }
        }

        private sealed class DeleteEntryRequest
        {
            internal Guid GroupId;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // Deletes the group info with the given id.
                return Owner.ApiClient.DeleteGroupInfo(GroupId);
            }
        }

        private sealed class DeleteFolderRequest
        {
            internal int HistoryId;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // Deletes a group info history record by its id.
                return Owner.ApiClient.DeleteGroupInfoHistory(HistoryId);
            }
        }

        private sealed class DeleteHistoryRequest
        {
            internal Guid? ConnectionId;
            internal int? HistoryId;
            internal DateTime? BeforeDate;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The three nullable filters are passed to the server exactly as set; any of them
                // may be null.
                return Owner.ApiClient.DeleteHistory(ConnectionId, HistoryId, BeforeDate);
            }
        }

        private sealed class DeleteItemRequest
        {
            internal Guid RepositoryId;
            internal Guid? ParentId;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // Deletes the repository; ParentId is optional and passed through as given.
                return Owner.ApiClient.DeleteRepository(RepositoryId, ParentId);
            }
        }

        private sealed class DeleteCredentialRequest
        {
            internal Guid RoleId;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // Deletes the role info with the given id.
                return Owner.ApiClient.DeleteRoleInfo(RoleId);
            }
        }

        private sealed class DeleteUserInfoRequest
        {
            internal Guid UserId;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                return Owner.ApiClient.DeleteUserInfo(UserId);
            }
        }

        private sealed class DeleteAccountRequest
        {
            internal int HistoryId;
            internal DataSaver Owner;

            internal DeleteInfoEntity Execute()
            {
                // Deletes a user info history record by its id.
                return Owner.ApiClient.DeleteUserInfoHistory(HistoryId);
            }
        }

        private sealed partial class BatchRemoteCommandContext
        {
            /// <summary>
            /// Holds a batch remote-command input together with the DataSaver, in Gateway, that the
            /// batch goes through.
            /// </summary>
            internal RemoteCommandBatchInput BatchInput;
            internal DataSaver Gateway;
        }
    }
}

/*
 * Sends save, delete, lookup and remote-command calls to a server through an API client for an
 * owning connection data source. Most public methods share one pattern: they fill a request
 * object, point it back at this instance through Owner or Gateway, and pass its Execute method as
 * an ApiRequest delegate to InvokeWithRetry. They then return either the response's Result code or
 * its Data payload. A few calls (Azure MFA validation, AuthAnvil settings) call EnsureWebClient
 * and then use webClient directly, outside the retry path. The client's UserCanceled flag, exposed
 * as IsCachingDisabled, is shared state: ApiClient sets it after failed logins and checks it after
 * each login attempt.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;


namespace App.Connections
{
    public sealed partial class DataSaver : BusinessBase
    {
        private static string cachedValue;
        private bool isAuthenticated;
        private RDMSConnectionDataSource dataSource;
        private bool isChecking = true;

        /// <summary>
        /// Data source whose TestLoginMode, IsTwoFactorServerRequired and Login members drive how
        /// ApiClient logs in; it must be set before ApiClient is read.
        /// </summary>
        public RDMSConnectionDataSource DataSource
        {
            get
            {
                return dataSource;
            }
            set { dataSource = value; }
        }
        /// <summary>
        /// Reads and writes the web client's UserCanceled flag. With no client, the getter returns
        /// false and the setter does nothing, so setting it to true has no effect until webClient
        /// exists.
        /// </summary>
        public bool IsCachingDisabled
        {
            get
            {
                if (webClient == null)
                {
                    return false;
                }

                return webClient.UserCanceled;
            }
            set
            {
                if (webClient != null)
                {
                    webClient.UserCanceled = value;
                }
            }
        }

        private RDMSWebClient webClient = null;

        /// <summary>
        /// Logs in through DataSource and returns webClient, or null when login is cancelled or
        /// fails.
        /// </summary>
        private RDMSWebClient ApiClient
        {
            get
            {
                // In test-login mode there is a single login call with no retry and no cancel
                // check, and webClient is returned even if Login leaves it null.
                if (DataSource.TestLoginMode)
                {
                    if (DataSource.IsTwoFactorServerRequired)
                    {
                        DataSource.Login(false);
                    }
                    else
                    {
                        DataSource.Login(true);
                    }

                    return webClient;
                }

                // Up to three attempts (2, 1, 0). Only the first passes true to Login; the retries
                // pass false.
                for (int attempt = 2; attempt >= 0; attempt--)
                {
                    try
                    {
                        DataSource.Login(attempt == 2);

                        // A successful Login can still yield null if the client was cancelled
                        // during it.
                        if (IsCachingDisabled)
                        {
                            return null;
                        }

                        return webClient;
                    }
                    catch (Exception ex)
                    {
                        if (IsCachingDisabled)
                        {
                            return null;
                        }

                        // Retryable and busy errors go on to the next attempt. Example: busy on
                        // attempts 2 and 1 leads to two retries, and busy again on 0 sets the
                        // cancel flag and returns null.
                        if (ex is RetryableServiceException || ex is ServiceBusyException)
                        {
                            if (attempt != 0)
                            {
                                continue;
                            }

                            IsCachingDisabled = true;
                            return null;
                        }

                        // Any other exception is logged and ends the loop at once, with no retry.
                        AppServices.ErrorLogger.HandleError(ex);
                        IsCachingDisabled = true;
                        return null;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Sends the log entry and returns the server's Result code. The response is dereferenced
        /// directly, so a null response from InvokeWithRetry would throw here.
        /// </summary>
        public SaveResult SaveLog(RDMOLogEntry log)
        {
            var request = new AddLogEntryRequest();
            request.LogEntry = log;
            request.Owner = this;

            var e = InvokeWithRetry<SaveInfoEntity>(new ApiRequest<SaveInfoEntity>(request.Execute));

            return e.Result;
        }

        /// <summary>
        /// Sends the user entity together with its password in one AddUserRequest and returns the
        /// Result code.
        /// </summary>
        public SaveResult SaveUser(UserEntity newUser, string password)
        {
            var request = new AddUserRequest();
            request.User = newUser;
            request.Password = password;
            request.Owner = this;

            var e = InvokeWithRetry<SaveInfoEntity>(new ApiRequest<SaveInfoEntity>(request.Execute));

            return e.Result;
        }

        public SaveResult SaveUserInfo(RDMOUserInfo newUser, string password)
        {
            var request = new AddUserInfoRequest();
            request.UserInfo = newUser;
            request.Password = password;
            request.Owner = this;

            var e = InvokeWithRetry<SaveInfoEntity>(new ApiRequest<SaveInfoEntity>(request.Execute));

            return e.Result;
        }

        /// <summary>
        /// Skips InvokeWithRetry: EnsureWebClient runs first because webClient is called directly,
        /// and Data is returned without checking a result code.
        /// </summary>
        public bool ValidateAzureMfa(string username, string password, string code, AzureMFAMode mfaMode)
        {
            EnsureWebClient();
            return webClient.AzureMFAValidate(username, password, code, mfaMode).Data;
        }


        /// <summary>
        /// Runs StartBackup through the retry wrapper only for its side effects; the returned
        /// entity is discarded, so failures that do not throw go unreported.
        /// </summary>
        public void CheckConnection()
        {
            var js = InvokeWithRetry<InfoDataEntity<bool>>(new ApiRequest<InfoDataEntity<bool>>(StartBackup));
        }

        public SaveResult SaveCredentials(string oldPassword, string newPassword)
        {
            var request = new ChangePasswordRequest();
            request.OldPassword = oldPassword;
            request.NewPassword = newPassword;
            request.Owner = this;

            var e = InvokeWithRetry<SaveInfoEntity>(new ApiRequest<SaveInfoEntity>(request.Execute));

            return e.Result;
        }

        /// <summary>
        /// Converts each connection with ToConnectionInfoEntity into the request list in array
        /// order; an empty array sends an empty list. Unlike the other save methods, it returns the
        /// whole SaveInfoEntity rather than just its Result.
        /// </summary>
        public SaveInfoEntity SaveConnections(RDMOConnectionInfo[] arrConnections, RDMODataSourceSettings settings)
        {
            var request = new ChangeSecurityProviderRequest();
            request.Settings = settings;
            request.Owner = this;
            request.Connections = new List<ConnectionInfoEntity>();

            foreach (RDMOConnectionInfo js in arrConnections)
            {
                request.Connections.Add(js.ToConnectionInfoEntity());
            }

            return InvokeWithRetry<SaveInfoEntity>(new ApiRequest<SaveInfoEntity>(request.Execute));
        }

        public SaveResult DeleteAttachment(RDMOAttachmentItem attachement)
        {
            var request = new DeleteAttachmentRequest();
            request.Attachment = attachement;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return e.Result;
        }

        /// <summary>
        /// Returns true only when a response came back and its Result is RESULT_OK; a null response
        /// gives false instead of throwing.
        /// </summary>
        public bool DeleteConnection(Connection connection)
        {
            var request = new DeleteConnectionRequest();
            request.Connection = connection;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return (e != null && e.Result == SaveResult.RESULT_OK);
        }

        /// <summary>
        /// Same null-tolerant check as DeleteConnection, with the id passed as the request's
        /// HistoryId.
        /// </summary>
        public bool DeleteConnectionById(int session_id)
        {
            var request = new DeleteConnectionByIdRequest();
            request.HistoryId = session_id;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return (e != null && e.Result == SaveResult.RESULT_OK);
        }

        public SaveResult DeleteEntryByGuid(Guid id)
        {
            var request = new DeleteEntryRequest();
            request.GroupId = id;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return e.Result;
        }

        public SaveResult DeleteFolderById(int id)
        {
            var request = new DeleteFolderRequest();
            request.HistoryId = id;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return e.Result;
        }
        /// <summary>
        /// Builds a DeleteHistoryRequest from three optional filters, each of which may be null,
        /// and ignores the server's response.
        /// </summary>
        public void UpdateSchedule(Guid? abbcGuid, int? sabbId, DateTime? preconnectionDate)
        {
            var request = new DeleteHistoryRequest();
            request.ConnectionId = abbcGuid;
            request.HistoryId = sabbId;
            request.BeforeDate = preconnectionDate;
            request.Owner = this;

            var e = InvokeWithRetry<SaveInfoEntity>(new ApiRequest<SaveInfoEntity>(request.Execute));
        }

        /// <summary>
        /// The first guid goes into RepositoryId and the optional second guid into ParentId.
        /// </summary>
        public SaveResult DeleteItemInFolder(Guid oldEntryGuid, Guid? newEntryGuid)
        {
            var request = new DeleteItemRequest();
            request.RepositoryId = oldEntryGuid;
            request.ParentId = newEntryGuid;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return e.Result;
        }

        public SaveResult DeleteCredentialByGuid(Guid id)
        {
            var request = new DeleteCredentialRequest();
            request.RoleId = id;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return e.Result;
        }

        public SaveResult DeleteVaultByGuid(Guid id)
        {
            var request = new DeleteUserInfoRequest();
            request.UserId = id;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return e.Result;
        }

        public SaveResult DeleteAccountById(int id)
        {
            var request = new DeleteAccountRequest();
            request.HistoryId = id;
            request.Owner = this;

            var e = InvokeWithRetry<DeleteInfoEntity>(new ApiRequest<DeleteInfoEntity>(request.Execute));

            return e.Result;
        }

        /// <summary>
        /// Remote-command requests link back to this instance through Gateway rather than Owner,
        /// and the method returns the Data payload, not a result code.
        /// </summary>
        public RemoteCommandBatchResult RunRemoteCommandBatch(RemoteCommandBatchInput input)
        {
            var request = new BatchRemoteCommandContext();
            request.BatchInput = input;
            request.Gateway = this;

            var e = InvokeWithRetry<InfoDataEntity<RemoteCommandBatchResult>>(new ApiRequest<InfoDataEntity<RemoteCommandBatchResult>>(request.Execute));

            return e.Data;
        }
        public RemoteCommandResult RunRemoteCommand(string id, RemoteCommandInput input)
        {
            var request = new RemoteCommandContext();
            request.CommandName = id;
            request.Input = input;
            request.Gateway = this;

            var e = InvokeWithRetry<InfoDataEntity<RemoteCommandResult>>(new ApiRequest<InfoDataEntity<RemoteCommandResult>>(request.Execute));

            return e.Data;
        }

        /// <summary>
        /// EnsureWebClient runs before the retry call so the client exists when GetAccountInfo2
        /// executes.
        /// </summary>
        public AccountInfoEntity GetAccountInfo()
        {
            EnsureWebClient();

            return InvokeWithRetry<InfoDataEntity<AccountInfoEntity>>(new ApiRequest<InfoDataEntity<AccountInfoEntity>>(GetAccountInfo2)).Data;
        }

        /// <summary>
        /// The format argument is sent as the request's DocumentName, and the attachment comes back
        /// as raw bytes.
        /// </summary>
        public byte[] DownloadAttachment(string id, string format)
        {
            var request = new AttachmentDocumentContext();
            request.AttachmentId = id;
            request.DocumentName = format;
            request.Gateway = this;

            return InvokeWithRetry<InfoDataEntity<byte[]>>(new ApiRequest<InfoDataEntity<byte[]>>(request.Execute)).Data;
        }

        public RDMOAttachmentItem[] GetAttachments(string guid)
        {
            var request = new AttachmentsContext();
            request.OwnerId = guid;
            request.Gateway = this;

            // The retried call returns attachment entities, and ResultConverter turns that list
            // into an RDMOAttachmentItem array.
            return ResultConverter.ConvertListFromEntityList(InvokeWithRetry<InfoMultipleDataEntity<AttachmentItem>>(new ApiRequest<InfoMultipleDataEntity<AttachmentItem>>(request.Execute)).Data);
        }

        /// <summary>
        /// Calls the client directly, without retry, and returns Data only for a non-null response
        /// whose Result is RESULT_OK; any other outcome returns null.
        /// </summary>
        public AuthAnvilSettingsEntity GetAuthAnvilSettings()
        {
            EnsureWebClient();

            var result = webClient.GetAuthAnvilSettings();

            if(result != null && result.Result == SaveResult.RESULT_OK)
            {
                return result.Data;
            }

            return null;
        }
    }
}

/*
 * Maps the IRDMOClient operations onto a CloudWebClient. Most public methods wrap one server call
 * in a delegate and pass it to ExecuteAction, which checks the returned entity's Result and
 * ErrorMessage. When a logged-in session reports LoginRequired, or the call throws, ExecuteAction
 * goes through RetryAction to log off and run the call again. Each delegate reaches the server
 * through the WebClient property, which first logs in through whichever of DataSource or Cloud the
 * constructor received and then returns the shared webClient instance. Only PrepareLogin creates
 * that instance, so PrepareLogin, directly or through Login, must have run before WebClient can
 * return anything.
 */
#pragma warning disable 1591

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Net;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Security;
    using System.Linq;
    using App.Connections;
    using Business;
    using Business.DataSources;
    using Business.Entities;
    using Cloud.ApiWrapper;
    using Utils;

    /// <summary>
    /// This class represents the web client for RDMOWebApi
    /// </summary>
    public sealed class RDMOWebApiClient : IRDMOClient
    {
        /// <summary>
        /// Parameterless factory for one server call. The BaseResultEntity constraint lets
        /// ExecuteAction and RetryAction read Result and ErrorMessage from whatever the call
        /// returns.
        /// </summary>
        private delegate T ExecuteActionDelegate<out T>() where T : BaseResultEntity;

        #region Properties

        private static string ApiRoute;
        private static string KeyA;
        private static string KeyB;
        private static string KeyC;
        private static string KeyD;

        /// <summary>
        /// Set only by Login(userName, password, datasourceID), and true only for a Success or
        /// LicenseWillExpired result. ExecuteAction reads it to decide whether a LoginRequired or
        /// RemoteAuthenticationUri_Required answer triggers a retry, or a warning and cancellation.
        /// </summary>
        private bool isLogged;
        private SecureString secureLastPassword;

        public ICloudDataSource Cloud { get; private set; }
        public RDMOConnectionDataSource DataSource { get; private set; }
        public string LastDataSourceID { get; set; }
        /// <summary>
        /// Kept in a SecureString field rather than as plain text; each get converts it back to a
        /// string.
        /// </summary>
        public string LastPassword
        {
            get
            {
                return secureLastPassword.FromSecureString();
            }
            set
            {
                secureLastPassword = value.ToSecureString();
            }
        }
        public string LastUserName { get; set; }

        /// <summary>
        /// Excluded from XML serialization of this client.
        /// </summary>
        [XmlIgnore()]
        public RDMOLoginInfo LoginInfo { get; set; }


        /// <summary>
        /// Delegates to the current webClient. When none exists the getter reports false and the
        /// setter drops the value, so a cancel set before PrepareLogin or after ResetWebClient is
        /// lost.
        /// </summary>
        public bool UserCanceled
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

        private CloudWebClient webClient { get; set; }

        /// <summary>
        /// Makes up to three attempts (tryCount 2, 1, 0). Each attempt logs in, then checks for a
        /// user cancel, then returns webClient if it exists. Retryable and busy-service exceptions
        /// are swallowed on the first two attempts and rethrown on the last. The getter never
        /// creates webClient itself. If it is still null after the third attempt, the failure is
        /// logged and the call is cancelled.
        /// </summary>
        private CloudWebClient WebClient
        {
            get
            {
                for (int tryCount = 2; tryCount >= 0; tryCount--)
                {
                    try
                    {
                        Login();
                        if (UserCanceled)
                        {
                            // While the data source is switching to online, a cancel surfaces as
                            // CacheException instead of CancelledException. ExecuteAction rethrows
                            // both unchanged.
                            if (DataSource != null && DataSource.IsGoingOnline)
                            {
                                throw new CacheException();
                            }

                            throw new CancelledException();
                        }

                        if (webClient != null)
                        {
                            return webClient;
                        }
                    }
                    catch (RetryableServiceException)
                    {
                        if (tryCount == 0)
                            throw;
                    }
                    catch (ServiceBusyException)
                    {
                        if (tryCount == 0)
                            throw;
                    }
                }

                ConnectionLogHelper.WriteDebugLog(Translation.CannotConnectModif, DebugLevel.Error, false);
                throw new CancelledException();
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// Only one of DataSource and Cloud is set by either constructor. The DataSource == null
        /// checks in the public methods therefore select the mode built from an ICloudDataSource.
        /// </summary>
        public RDMOWebApiClient(RDMOConnectionDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public RDMOWebApiClient(ICloudDataSource cloud)
        {
            Cloud = cloud;
        }

        #endregion
         
        #region Public Methods

        /// <summary>
        /// Custom installers, backups, user licenses and account calls exist only in the
        /// cloud-account mode. With an RDMOConnectionDataSource they return NotSaved or null
        /// without contacting the server.
        /// </summary>
        public SaveResult AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data)
        {
            if (DataSource == null)
            {
                // ExecuteAction returns null when the delegate yields null; otherwise .Result or
                // .Data unwraps the entity returned on success or after a retry.
                return ExecuteAction(delegate
                                     {
                                         return WebClient.AddCustomInstaller(customInstaller, data);
                                     }).Result;
            }

            return SaveResult.NotSaved;
        }

        public SaveResult AddLogEntry(RDMOLogEntry logEntry)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.AddLogEntry(logEntry.ToLogEntryEntity());
                                 }).Result;
        }

        public RDMOApplyLicenseResult ApplyLicense(string serial)
        {
            return ExecuteAction(delegate
            {
                return WebClient.ApplyLicense(serial);
            }).Data;
        }

        public SaveResult ChangePassword(string oldPassword, string newPassword)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.ChangePassword(oldPassword, newPassword);
                                 }).Result;
        }

        public SaveInfoEntity ChangeSecurityProvider(RDMOConnectionInfo[] connectionInfos, RDMODataSourceSettings dataSourceSettings)
        {
            // Returns the whole SaveInfoEntity rather than only its Result, so callers also get
            // whatever else the server reports.
            return ExecuteAction(delegate
                                    {
                                        return WebClient.ChangeSecurityProvider(ResultConverter.ToConnectionInfoEntities(connectionInfos), dataSourceSettings.ToDataSourceSettingsEntity());
                                    });
        }

        /// <summary>
        /// Bypasses ExecuteAction, so a LoginRequired answer or an exception here gets no retry and
        /// no error logging. PrepareLogin runs first so that the WebClient getter finds a client to
        /// return.
        /// </summary>
        public RDMOCreateAccountResult CreateAccount(RDMOCreateAccountInfo accountInfo)
        {
            if (DataSource == null)
            {
                PrepareLogin();

                return WebClient.CreateAccount(accountInfo).Data;
            }

            return RDMOCreateAccountResult.Error;
        }

        public SaveResult DeleteAttachment(RDMOAttachmentItem attachment)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.DeleteAttachment(attachment.ToAttachmentItem());
                                 }).Result;
        }

        public SaveResult DeleteBackup(string dataSourceName)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.DeleteBackup(dataSourceName);
                                     }).Result;
            }

            return SaveResult.NotSaved;
        }

        public SaveResult DeleteBackupHistory(string dataSourceName, int historyId)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.DeleteBackupHistory(dataSourceName, historyId);
                                     }).Result;
            }

            return SaveResult.NotSaved;
        }

        public bool DeleteConnection(Connection connection)
        {
            // The server's SaveResult is mapped through ResultConverter.ToDeleteResult. Only
            // RDMODeleteResult.Deleted yields true; any other outcome yields false.
            if (ResultConverter.ToDeleteResult(ExecuteAction(delegate
                              {
                                  return WebClient.DeleteConnection(connection.ID.ToString());
                              }).Result) == RDMODeleteResult.Deleted)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public SaveResult DeleteCustomInstaller(string customInstallerID)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.DeleteCustomInstaller(customInstallerID);
                                     }).Result;
            }

            return SaveResult.NotSaved;
        }

        public SaveResult DeleteGroupInfo(Guid securityGroupId)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.DeleteGroupInfo(securityGroupId);
                                 }).Result;
        }

        public void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
        {
            // The returned entity is discarded. ExecuteAction still cancels on an active user
            // cancel and retries on LoginRequired.
            ExecuteAction(delegate
                          {
                              return WebClient.DeleteHistory(connectionID, historyID, date);
                          });
        }

        public SaveResult DeleteUserInfo(Guid id)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.DeleteUserInfo(id);
                                 }).Result;
        }

        public SaveResult DeleteUserLicense(string userLicenseID)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.DeleteUserLicense(userLicenseID);
                                     }).Result;
            }

            return SaveResult.NotSaved;
        }

        public AccountInfoEntity GetAccountInfo()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetAccountInfo();
                }).Data;
            }
            return null;
        }

        public byte[] GetAttachmentDocument(string connectionID, string attachmentID)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetAttachmentDocument(connectionID, attachmentID);
                                 }).Data;
        }

        public RDMOAttachmentItem[] GetAttachments(string connectionID)
        {
            // The server entities are converted by ToCollection into the RDMOAttachmentItem array
            // handed to callers.
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetAttachments(connectionID);
                                 }).Data.ToCollection<RDMOAttachmentItem>();
        }

        public string[] GetBackupDataSources()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.GetBackupDataSources();
                                     }).Data;
            }

            return null;
        }

        public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.GetBackupHistory(dataSourceName);
                                     }).Data;
            }

            return null;
        }

        public CacheValues GetConnectionCacheIDAndVersion()
        {
            return ExecuteAction(delegate
            {
                // Requires the current data source to be an RDMOConnectionDataSource; the explicit
                // cast throws InvalidCastException for any other kind.
                return WebClient.GetConnectionCacheIDAndVersion(((RDMOConnectionDataSource)ConnectionHelper.CurrentDataSource).DataSourceID);
            }).Data;
        }

        public string GetConnectionOverridesHash()
        {
            return ExecuteAction(delegate
            {
                return WebClient.GetConnectionOverridesHash();
            }).Data;
        }

        public RDMOConnectionInfos GetConnectionsEx(byte[] version)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetConnectionsEx(version);
                                 }).Data.ToRDMOConnectionInfos();
        }

        public string GetCustomInstallerExeFileUrl(string customInstallerID)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.GetCustomInstallerExeFileUrl(customInstallerID);
                                     }).Data;
            }

            return null;
        }

        public string GetCustomInstallerMsiFileUrl(string customInstallerID)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.GetCustomInstallerMsiFileUrl(customInstallerID);
                                     }).Data;
            }

            return null;
        }

        public RDMOCustomInstaller[] GetCustomInstallers()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetCustomInstallers();
                }).Data;
            }

            return null;
        }

        public RDMOCustomInstaller[] GetCustomInstallersPvm()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetCustomInstallersPvm();
                }).Data;
            }

            return null;
        }

        public RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetCustomInstallerTemplates();
                }).Data;
            }

            return null;
        }

        public RDMOCustomInstallerTemplate[] GetCustomInstallerTemplatesPvm()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetCustomInstallerTemplatesPvm();
                }).Data;
            }

            return null;
        }

        public RDMODataSourceDetailInfo GetDataSourceDetailInfo()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetDataSourceDetailInfo();
                                 }).Data;
        }

        public RDMODataSourceInfo GetDataSourceInfo()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetDataSourceInfo();
                                 }).Data.ToRDMODataSourceInfo();
        }

        /// <summary>
        /// Unlike the other account-level calls, this one also runs when a DataSource is set,
        /// because each branch makes the same GetDataSources call.
        /// </summary>
        public RDMODataSourceInfo[] GetDataSources(string loggedUserName, string loggedPassword)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetDataSources(loggedUserName, loggedPassword);
                }).Data;
            }

            return ExecuteAction(delegate
            {
                return WebClient.GetDataSources(loggedUserName, loggedPassword);
            }).Data;
        }

        public RDMODataSourceSettings GetDataSourceSettingsAndConnectionsEx(byte[] version)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetDataSourceSettingsAndConnectionsEx(version);
                                 }).Data;
        }

        public string GetDriveConnectionsFileUrl(string fileName)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.GetDriveConnectionsFileUrl(fileName);
                                     }).Data;
            }
            return null;
        }

        public RDMODriveDataSourceInfo[] GetDriveDataSources()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetDriveDataSources();
                }).Data;
            }
            else
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetDriveDataSources();
                }).Data;

            }
        }


        public string GetEmbeddedAttachment(string connectionID, string privateSubType)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetEmbeddedAttachment(connectionID, privateSubType);
                                 }).Data;
        }

        public RDMOGroupInfo[] GetGroupInfos()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetGroupInfos();
                                 }).Data.ToCollection<RDMOGroupInfo>();
        }

        public RDMOGroupInfo[] GetGroupInfosByUserInfoId(Guid userInfoId)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetGroupInfosByUserInfoId(userInfoId);
                                 }).Data.ToCollection<RDMOGroupInfo>();
        }

        public string[] GetGroupNames()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetGroupNames();
                                 }).Data;
        }

        public DataTable GetHistory(Guid connectionID)
        {
            // The returned list is turned into a DataTable by ConvertListToDataTable, the shape
            // used by the history and opened-connection methods.
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetHistory(connectionID);
                                 }).Data.ConvertListToDataTable();
        }

        public string GetHistoryData(Guid connectionID, int historyID)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetHistoryData(connectionID, historyID);
                                 }).Data;
        }

        public DataTable GetHistoryDeleted()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetHistoryDeleted();
                                 }).Data.ConvertListToDataTable();
        }

        public RDMOLogEntries GetLogEntries(RDMOLogFilter logFilter)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetLogEntries(logFilter.ConvertToLogFilterEntity());
                                 }).Data.ToRDMOLogEntries();
        }

        public string[] GetMachineNames()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetMachineNames();
                                 }).Data;
        }

        public byte[] GetMaxSessionVersion()
        {
            return ExecuteAction(delegate
                                 {
                                     // The data source is taken from
                                     // ConnectionHelper.CurrentDataSourceId, not from this
                                     // client's own DataSource.
                                     return WebClient.GetMaxSessionVersion(ConnectionHelper.CurrentDataSourceId);
                                 }).Data;
        }

        public DataTable GetOpenedConnectionInfo(Guid connectionID)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetOpenedConnectionInfo(connectionID);
                                 }).Data.ConvertListToDataTable();
        }

        public DataTable GetOpenedConnections()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetOpenedConnections();
                                 }).Data.ConvertListToDataTable();
        }

        public UserEntity GetUser(Guid userId)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetUser(userId);
                                 }).Data;
        }

        public Guid[] GetUserGroupInfos(Guid userInfoId)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetUserGroupInfos(userInfoId);
                                 }).Data;
        }

        public RDMOUserLicense[] GetUserLicenses()
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                {
                    return WebClient.GetUserLicenses();
                }).Data;
            }

            return null;
        }

        public string[] GetUserNames()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetUserNames();
                                 }).Data;
        }

        public UserEntity[] GetUsers()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.GetUsers();
                                 }).Data;
        }

        public bool IsMaximumUserReached()
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.IsMaximumUserReached();
                                 }).Data;
        }

        public void KeepAlive()
        {
            // The type argument must be written out because the anonymous method returns only the
            // null literal, from which T cannot be inferred. With a null result ExecuteAction
            // skips all result checks, but an exception from KeepAlive still leads to a retry.
            ExecuteAction<InfoDataEntity<bool>>(delegate
                          {
                              WebClient.KeepAlive();
                              return null;
                          });
        }

        /// <summary>
        /// The credentials are stored before contacting the server so that they remain available
        /// afterwards, for instance to log in again.
        /// </summary>
        public RDMOLoginInfo Login(string userName, string password, string datasourceID)
        {
            LastUserName = userName;
            LastPassword = password;
            LastDataSourceID = datasourceID;

            PrepareLogin();

            RDMOLoginParameters par = new RDMOLoginParameters();
            par.DataSourceID = datasourceID;
            par.Password = @password;

            // Calls the webClient field directly rather than the WebClient property, so the
            // getter's login-and-retry loop is not entered while a login is itself in progress.
            var loginResult = webClient.Login(userName, par);

            // A missing payload is reported as an Error login and leaves the client marked as not
            // logged in.
            if (loginResult.Data == null)
            {
                isLogged = false;
                return new RDMOLoginInfo()
                        {
                            Result = RDMOLoginResult.Error
                        };
            }

            var rval = loginResult.Data.ToRDMOLoginInfo();
            // LicenseWillExpired still counts as logged in, so a soon-to-expire license does not
            // disable the LoginRequired retry logic.
            isLogged = (rval.Result == RDMOLoginResult.Success || rval.Result == RDMOLoginResult.LicenseWillExpired);
            return rval;
        }

        public void PersistHeader(RDMOLoginInfo rdmoLoginInfo)
        {
        }

        /// <summary>
        /// Either creates the shared webClient or replaces it. With neither a client nor a
        /// DataSource, the client targets the configured RDMO URL. Otherwise a new client is built
        /// against DataSource.Server whenever none exists or the data source is not logged in. In
        /// that second branch DataSource is never null, because the first branch already handled
        /// the case where both are null.
        /// </summary>
        public void PrepareLogin()
        {
            if (webClient == null && DataSource == null)
            {
                webClient = new CloudWebClient(AppConfig.ActionQueueSettings.RDMOUrl + RDMCoreConstants.RDMOUrlEnd);
            }
            else if (webClient == null || (DataSource != null && !DataSource.IsLogged))
            {
                webClient = new CloudWebClient(DataSource.Server + RDMCoreConstants.RDMOUrlEnd);
            }
            // Clears any cancel left on the client now in place, so a new login attempt is not
            // stopped by an earlier cancel.
            UserCanceled = false;
        }

        public void ResetWebClient()
        {
            // Once cleared, UserCanceled reads false and the WebClient property cannot return a
            // client until PrepareLogin builds a new one.
            webClient = null;
        }

        public byte[] RestoreBackupHistory(string dataSourceName, int id)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.RestoreBackupHistory(dataSourceName, id);
                                     }).Data;
            }

            return null;
        }

        public SaveResult SaveAccount(RDMOSaveAccountInfo accountInfo)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.SaveAccount(accountInfo.ConvertToRDMOAccountInfoEntity());
                                     }).Result;
            }
            return SaveResult.NotSaved;
        }

        public SaveResult SaveAttachment(RDMOAttachmentItem attachment)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveAttachment(attachment.ToAttachmentItem());
                                 }).Result;
        }

        public SaveResult SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveAttachmentDocument(connectionID, attachmentID, data);
                                 }).Result;
        }

        public RDMOSaveBackupResult SaveBackupHistory(RDMOSaveBackupInfo parameter, byte[] data)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.SaveBackupHistory(parameter, data);
                                     }).Data;
            }

            return RDMOSaveBackupResult.NotSaved;
        }

        public RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int historyId, string note)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.SaveBackupHistoryNote(dataSourceName, historyId, note);
                                     }).Data;
            }

            return RDMOSaveBackupResult.NotSaved;
        }

        public SaveInfoEntity SaveConnection(RDMOConnectionInfo connection)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveConnection(connection.ToConnectionInfoEntity());
                                 });
        }

        public SaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo connectionOverride)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveConnectionOverride(connectionOverride.ConvertToRDMOConnectionOverrideInfo());
                                 }).Result;
        }

        public SaveInfoEntity SaveConnections(RDMOConnectionInfo[] connectionInfos)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveConnections(ResultConverter.ToConnectionInfoEntities(connectionInfos));
                                 });
        }

        public SaveResult SaveDataSourceSettings(RDMODataSourceSettings dataSourceSettings)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveDataSourceSettings(dataSourceSettings.ToDataSourceSettingsEntity());
                                 }).Result;
        }

        public SaveResult SaveGroupInfo(string originalName, RDMOGroupInfo groupInfo)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveGroupInfo(originalName, groupInfo);
                                 }).Result;
        }

        public SaveResult SaveUser(UserEntity user)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveUser(user);
                                 }).Result;
        }

        public SaveResult SaveUserLicense(RDMOUserLicense userLicense)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.SaveUserLicense(userLicense);
                                     }).Result;
            }

            return SaveResult.NotSaved;
        }

        public SaveResult SaveUserSettings(string xml)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.SaveUserSettings(xml);
                                 }).Result;
        }

        /// <summary>
        /// Outside ExecuteAction, so any failure propagates to the caller without retry or logging.
        /// PrepareLogin runs first so that the WebClient getter has a client to return.
        /// </summary>
        public void SendErrorMessage(string companyName, string email, string message, string errorMessage, string productInfo)
        {
            if (DataSource == null)
            {
                PrepareLogin();
                WebClient.SendErrorMessage(companyName, email, message, errorMessage, productInfo);
            }
        }

        public void SendSupportMessage(string companyName, string email, string subject, string message, string messageDetail, string productInfo,
                                       List<RDMOEmailAttachment> attachments = null)
        {
            if (DataSource == null)
            {
                PrepareLogin();
                // Each call generates a fresh encrypted key through GetKey. A null attachments
                // list is passed on as a null array.
                WebClient.SendSupportMessageWithAttachement(GetKey(), companyName, email, subject, message, messageDetail, productInfo, attachments?.ToArray());
            }
        }

        public RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int historyId, bool star)
        {
            if (DataSource == null)
            {
                return ExecuteAction(delegate
                                     {
                                         return WebClient.StarBackupHistory(dataSourceName, historyId, star);
                                     }).Data;
            }

            return RDMOSaveBackupResult.NotSaved;
        }

        public void TruncateHistory(DateTime date)
        {
            ExecuteAction(delegate
                          {
                              return WebClient.TruncateHistory(date);
                          });
        }

        public SaveResult UpdateLogEntry3(LogEntryEntity logEntry)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.UpdateLogEntry3(logEntry);
                                 }).Result;
        }

        public SaveResult UpdateLogEntry4(Guid logEntryId, DateTime endDateTime, string closePrompt)
        {
            return ExecuteAction(delegate
                                 {
                                     return WebClient.UpdateLogEntry4(logEntryId, endDateTime, closePrompt);
                                 }).Result;
        }

        #endregion



        #region Private Methods


        

     /// <summary>
     /// Encrypts with a key assembled from four literal pieces, the first and third passed through
     /// StringUtils.Reverse before concatenation. The same key is used for every call.
     /// </summary>
     private static string Encrypt(string text)
        {
            return EncryptionUtils.Encrypt(text, StringUtils.Reverse("KEY_PART_1_PLACEHOLDER")
                + "KEY_PART_2_PLACEHOLDER"
                + StringUtils.Reverse("KEY_PART_3_PLACEHOLDER")
                + "KEY_PART_4_PLACEHOLDER");

        }

        private static string GetKey()
        {
           // Builds a 31-character value: "Aq", 16 characters from index 1 of one GUID's default
           // 36-character form (hyphens included), "Pz", 9 characters from index 13 of a second
           // GUID, then "==". Two new GUIDs are used, so each call yields a different value.
           string key = $"Aq{Guid.NewGuid().ToString().Substring(1, 16)}Pz{Guid.NewGuid().ToString().Substring(13, 9)}==";
           return Encrypt(key);
        }

        /// <summary>
        /// Runs one server call with cancellation, profiling, error handling and at most one plain
        /// retry path. A cancel is checked before the call and again after a logged exception. A
        /// null result is returned immediately without any checks.
        /// </summary>
        private T ExecuteAction<T>(ExecuteActionDelegate<T> action) where T : BaseResultEntity
        {
            if (UserCanceled)
            {
                throw new CancelledException();
            }

            string label = "RDMOWebApiClient - ";

            // Resolving the delegate's method name costs reflection, so the more specific label is
            // built only when profiling is on.
            if (Profiler.IsEnabled)
            {
                label = string.Format("{0}{1}", label, ReflectionUtils.ExtractDelegateMethodName(action));
            }

            using (Profiler.BeginProfile(label, true, ProfilerLevel.Low))
            {
                try
                {

                    T actionResult = action();
                    if (actionResult == null)
                    {
                        return null;
                    }

                    // LoginRequired is retried only for a session this client logged in itself.
                    // Without one, the entity is passed back to the caller with its LoginRequired
                    // result.
                    if (isLogged)
                    {
                        if (actionResult.Result == SaveResult.LoginRequired)
                        {
                            return RetryAction(action, label);
                        }
                    }

                    // This error needs a remote authentication URI. When not logged in it is
                    // treated as unsupported: a warning is shown and the call is cancelled. When
                    // logged in, the call is retried after logging off.
                    if (actionResult.ErrorMessage == "RemoteAuthenticationUri_Required")
                    {
                        if (!isLogged)
                        {
                            AppServices.Dialogs.ShowWarningMessage(ErrorMessages.DaldevelServerWebApiRequirement, false);
                            throw new CancelledException();
                        }

                        return RetryAction(action, label);
                    }

                    return actionResult;
                }
                catch (CacheException)
                {
                    // Cache and cancel exceptions pass through unchanged so callers can react to
                    // going online or to a user cancel. The general handler below would otherwise
                    // turn them into a retry.
                    throw;
                }
                catch (CancelledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure, including one thrown by a RetryAction started above, is
                    // logged. After a 300 ms pause, the call gets one more run through RetryAction
                    // outside this try block, so failures there propagate.
                    ConnectionLogHelper.LogError(ex, true);

                    Thread.Sleep(300);
                }

                if (UserCanceled)
                {
                    throw new CancelledException();
                }

                return RetryAction(action, label);
            }
        }

        /// <summary>
        /// DataSource takes precedence over Cloud. With neither set, nothing happens, and the
        /// WebClient getter then depends only on an already prepared webClient.
        /// </summary>
        private void Login()
        {
            if (DataSource != null)
            {
                DataSource.Login();
            }
            else if (Cloud != null)
            {
                Cloud.Login();
            }
        }

        /// <summary>
        /// Passes false to Logoff on whichever of DataSource or Cloud is set, in the same order of
        /// precedence as Login.
        /// </summary>
        private void Logoff()
        {
            if (DataSource != null)
            {
                DataSource.Logoff(false);
            }
            else if (Cloud != null)
            {
                Cloud.Logoff(false);
            }
        }

        /// <summary>
        /// Waits 300 ms, lets pending UI events run with a zero delay, then logs off. Running the
        /// action again reaches the WebClient getter, which logs in anew before calling the server.
        /// A second LoginRequired cancels the operation rather than looping. Other results are
        /// returned as they are, and exceptions propagate.
        /// </summary>
        private T RetryAction<T>(ExecuteActionDelegate<T> action, string label) where T : BaseResultEntity
        {
            Thread.Sleep(300);
            AppServices.Dialogs.DelayWithEvents(0);
            Logoff();

            using (Profiler.BeginProfile(label + " : RetryAction", true, ProfilerLevel.Low))
            {

                var result = action();
                if (result == null)
                {
                    return null;
                }

                if (result.Result == SaveResult.LoginRequired)
                {
                    throw new CancelledException();
                }

                return result;
            }
        }

        #endregion
    }
}

#pragma warning restore 1591

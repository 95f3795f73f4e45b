/*
 * Wraps a SOAP web-service proxy so that the rest of the application can make remote-data-source
 * calls that log in, retry and stop when cancelled. Most public methods pass a lambda to
 * PerformWebMethod. The lambda reads the Service property each time it runs, so each attempt first
 * goes through DataSource.Login and then uses the proxy held in _webService. A failed first
 * attempt is logged, the data source is logged off, and the call is made once more. A few
 * two-factor and login methods skip this and call the proxy directly after EnsureConnected. These
 * methods create or reuse the proxy without a login. The cancel flag lives on the proxy itself, so
 * it reads false and ignores writes whenever no proxy exists.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace App.Connections
{
    public sealed partial class WebServiceDataSource : BusinessBase
    {
        /// <summary>
        /// Backing store for DataSource; it supplies the server, the login state and the session
        /// caching mode used by the calls below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RDMSConnectionDataSource _dataSource;

        /// <summary>
        /// The proxy in use, or null until EnsureConnected or RecreateService creates one;
        /// IsUserCanceled reads and writes its flag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RDMSServicesSafe _webService = null;

        /// <summary>
        /// Guard read by IsConnectionAvailable; it is cleared only while that method's check is
        /// running.
        /// </summary>
        private bool _forceReconnect = true;

        public WebServiceDataSource(RDMSConnectionDataSource dataSource)
        {
            this.DataSource = dataSource;
        }

        public RDMSConnectionDataSource DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        /// <summary>
        /// Returns false and ignores assignments when no proxy exists, so setting it to true has no
        /// effect before a proxy is created.
        /// </summary>
        public bool IsUserCanceled
        {
            get { return _webService == null ? false : _webService.UserCanceled; }
            set { if (_webService != null) { _webService.UserCanceled = value; } }
        }

        private RDMSServicesSafe webService
        {
            get { return _webService; }
            set { _webService = value; }
        }

        /// <summary>
        /// Logs in through the data source and returns the current proxy, or null when the user
        /// cancels or every login attempt fails.
        /// </summary>
        private RDMSServicesSafe Service
        {
            get
            {
                // In test-login mode there is a single login with no retry and no cancel check,
                // and any exception from it reaches the caller.
                if (DataSource.TestLoginMode)
                {
                    var logInfo = DataSource.Login(true);
                    return webService;
                }

                // Three attempts, i = 2, 1, 0; only the first passes true to Login, and the later
                // retries pass false.
                for (int i = 2; i >= 0; i--)
                {
                    try
                    {
                        ServerLoginResult login = DataSource.Login(i == 2);

                        // A cancel raised while logging in yields null even though the login
                        // returned.
                        if (IsUserCanceled)
                        {
                            return null;
                        }

                        return webService;
                    }
                    catch (RetryableServiceException)
                    {
                        if (IsUserCanceled)
                        {
                            return null;
                        }

                        // After the third retryable failure the call is marked cancelled, so that
                        // later PerformWebMethod calls return default at once.
                        if (i == 0)
                        {
                            IsUserCanceled = true;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Every method built like this returns the call's result, or default(T) when cancelled;
        /// see PerformWebMethod for the retry.
        /// </summary>
        public SaveResult AddLogEntry(RDMOLogEntry si)
        {
            return PerformWebMethod(() => Service.AddLogEntry(si));
        }

        public SaveResult AddUser(UserEntity si, string password)
        {
            // The password is written onto the caller's entity before it is sent, so the caller's
            // object keeps it afterwards.
            si.UserAccount.Password = password;
            return PerformWebMethod(() => Service.AddUser(si));
        }

        public SaveResult AddUserInfo(RDMOUserInfo si, string password)
        {
            return PerformWebMethod(() => Service.AddUserInfo(si, password));
        }

        /// <summary>
        /// Connects without logging in and calls the proxy directly, so there is no retry and any
        /// exception reaches the caller.
        /// </summary>
        public bool ValidateAzureMfa(string username, string inputOTP, string deviceId, AzureMFAMode mode)
        {
            this.EnsureConnected();
            return webService.AzureMFAValidate(username, inputOTP, deviceId, mode);
        }

        public SaveResult ChangePassword(string username, string password)
        {
            return PerformWebMethod(() => Service.ChangePassword(username, password));
        }

        public SaveInfoEntity ChangeSecurityProvider(RDMOConnectionInfo[] cii, RDMODataSourceSettings settings)
        {
            return PerformWebMethod(() => Service.ChangeSecurityProvider(cii, settings).ToEntity());
        }

        public SaveResult DeleteAttachment(RDMOAttachmentItem cii)
        {
            return PerformWebMethod(() => Service.DeleteAttachment(cii));
        }

        /// <summary>
        /// Only SaveResult.Success maps to true; every other result, and a cancelled call (default
        /// false), gives false.
        /// </summary>
        public bool DeleteConnection(Connection cii)
        {
            return PerformWebMethod(() => Service.DeleteConnection(cii.ID.ToString()) == SaveResult.Success);
        }

        public SaveResult DeleteGroupInfo(Guid obj)
        {
            return PerformWebMethod(() => Service.DeleteGroupInfo(obj));
        }

        public void DeleteHistory(Guid? connectionId, int? historyId, DateTime? date)
        {
            // Calls Service directly and not through PerformWebMethod, so there is no retry or
            // logging, and the call fails if Service returned null.
            Service.DeleteHistory(connectionId, historyId);
        }

        public SaveResult DeleteRepository(Guid id, Guid? dataID)
        {
            return PerformWebMethod(() => Service.DeleteRepository(id, dataID));
        }

        public SaveResult DeleteRoleInfo(Guid obj)
        {
            return PerformWebMethod(() => Service.DeleteRoleInfo(obj));
        }

        public SaveResult DeleteUserInfo(Guid obj)
        {
            return PerformWebMethod(() => Service.DeleteUserInfo(obj));
        }

        public SaveResult DeleteUser(int id)
        {
            return default(SaveResult);
        }

        public RemoteCommandBatchResult ExecuteBatchRemoteCommands(RemoteCommandBatchInput remoteCommandBatchInput)
        {
            return PerformWebMethod(() => Service.ExecuteBatchRemoteCommands(remoteCommandBatchInput));
        }

        public RemoteCommandResult ExecuteRemoteCommand(string key, RemoteCommandInput input)
        {
            return PerformWebMethod(() => Service.ExecuteRemoteCommand(key, input));
        }

        public byte[] GetAttachmentDocument(string id, string filename)
        {
            return PerformWebMethod(() => Service.GetAttachmentDocument(id, filename));
        }

        public RDMOAttachmentItem[] GetAttachments(string id)
        {
            return PerformWebMethod(() => Service.GetAttachments(id));
        }

        public AuthAnvilSettingsEntity GetAuthAnvilSettings()
        {
            return null;
        }

        /// <summary>
        /// Asks for the cache ID and the version in one call. A SoapException that comes out of
        /// PerformWebMethod (raised by the second attempt, or a session-deleted fault) selects the
        /// fallback below.
        /// </summary>
        public CacheValues GetConnectionCacheIDAndVersion(Guid versionGuid)
        {
            try
            {
                return PerformWebMethod(() => Service.GetConnectionCacheIDAndVersion(versionGuid.ToString()));
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                // Marks session caching as not working for this data source, then fetches only the
                // cache ID; the version in the result is left at its default.
                DataSource.SessionCachingType = SessionCachingType.DoesNotWork;
                CacheValues result = new CacheValues();
                string connectionCacheID = PerformWebMethod(() => Service.GetConnectionCacheID());
                result.ConnectionCacheID = connectionCacheID;
                return result;
            }
        }

        public string GetConnectionCacheID()
        {
            return PerformWebMethod(() => Service.GetConnectionCacheID());
        }

        public UserEntity GetCurrentUser(string pwdHash)
        {
            return PerformWebMethod(() => Service.GetCurrentUser(new RDMOLoginParameters() { SafePassword = pwdHash }));
        }

        public RDMODataSourceSettings GetData(string id, byte[] version)
        {
            return PerformWebMethod(() => Service.GetData(new RDMODataOptions() { ConnectionCacheID = id, Version = version }));
        }

        public RDMODataSourceInfo GetDataSourceInfo()
        {
            return PerformWebMethod(() => Service.GetDataSourceInfo());
        }

        public DataSourceSettingHistoryEntity[] GetDataSourceSettingHistory()
        {
            return null;
        }

        public string GetStatusText(int uit)
        {
            return String.Empty;
        }

        /// <summary>
        /// Like the other two-factor lookups, this runs before a full login, so it uses the bare
        /// proxy and not the Service property.
        /// </summary>
        public DuoDevice[] GetDuoDevices(string username)
        {
            this.EnsureConnected();
            return webService.GetDuoDevices(username);
        }

        public DuoSettingsEntity GetDuoSettings()
        {
            this.EnsureConnected();
            return webService.GetDuoSettings();
        }

        public string GetEmbeddedAttachment(string id, string filename)
        {
            return PerformWebMethod(() => Service.GetEmbeddedAttachment(id, filename));
        }

        public bool GetForcePublicIPValidation()
        {
            this.EnsureConnected();
            return webService.GetForcePublicIPValidation();
        }

        public GroupInfoHistoryEntity[] GetGroupInfoHistory(Guid id)
        {
            return null;
        }

        public string GetHistoryText(int obj)
        {
            return String.Empty;
        }

        public RDMOGroupInfo[] GetGroupInfos()
        {
            return PerformWebMethod(() => Service.GetGroupInfos());
        }

        public RDMOGroupInfo[] GetGroupInfosByUserInfoId(Guid id)
        {
            return PerformWebMethod(() => Service.GetGroupInfosByUserInfoId(id));
        }

        public string[] GetGroupNames()
        {
            return PerformWebMethod(() => Service.GetGroupNames());
        }

        public DataTable GetHistory(Guid id)
        {
            return PerformWebMethod(() => Service.GetHistory(id));
        }

        public string GetHistoryData(Guid id, int index)
        {
            return PerformWebMethod(() => Service.GetHistoryData(id, index));
        }

        public DataTable GetHistoryDeleted()
        {
            return PerformWebMethod(() => Service.GetHistoryDeleted());
        }

        /// <summary>
        /// Only the Data member of the reply is returned; if the reply itself is null, the
        /// dereference throws inside the lambda and goes through the retry path.
        /// </summary>
        public string GetLogEntries(RDMOLogFilter input)
        {
            return PerformWebMethod(() => Service.GetLogEntries(input).Data);
        }

        public LoginAttemptEntity[] GetLoginAttempts(LoginAttemptFilterEntity filter)
        {
            return null;
        }

        public DataTable GetLogMessages(int? id, int? result, DateTime? date, DateTime? endDate, string name, string machine)
        {
            return PerformWebMethod(() => Service.GetLogMessages(id, result, date, endDate, name, machine));
        }

        public string[] GetMachineNames()
        {
            return PerformWebMethod(() => Service.GetMachineNames());
        }

        public byte[] GetMaxSessionVersion(Guid id)
        {
            return PerformWebMethod(() => Service.GetMaxSessionVersion(id.ToString()));
        }

        public DataTable GetOpenedConnectionInfo(Guid id)
        {
            return PerformWebMethod(() => Service.GetOpenedConnectionInfo(id));
        }

        public DataTable GetOpenedConnections()
        {
            return PerformWebMethod(() => Service.GetOpenedConnections());
        }

        public string GetPersonalConnectionCacheID()
        {
            return PerformWebMethod(() => Service.GetPersonalConnectionCacheID());
        }

        public string GetPersonalConnections()
        {
            return PerformWebMethod(() => Service.GetPersonalConnections());
        }

        public RepositoryEntity[] GetRepositories()
        {
            return PerformWebMethod(() => Service.GetRepositories());
        }

        public RepositoryEntity GetRepository(Guid id)
        {
            return PerformWebMethod(() => Service.GetRepository(id));
        }

        public RDMORoleInfo[] GetRoleInfos()
        {
            return PerformWebMethod(() => Service.GetRoleInfos());
        }

        public RoleEntity[] GetRoles()
        {
            return PerformWebMethod(() => Service.GetRoles());
        }

        public SubscriptionEntity[] GetSubscriptions(Guid id)
        {
            return PerformWebMethod(() => Service.GetSubscriptions(id));
        }

        public RemoteCommandDefinition[] GetSupportedRemoteCommands()
        {
            return PerformWebMethod(() => Service.GetSupportedRemoteCommands());
        }

        public DataTable GetTodoData(RDMSTodoFilter filter)
        {
            return PerformWebMethod(() => Service.GetTodoData(filter));
        }

        public TwoFactorAuthenticationType[] GetTwoFactorAvailable()
        {
            return PerformWebMethod(() => Service.GetTwoFactorAvailable());
        }

        public int GetTwoFactorEmailInterval()
        {
            this.EnsureConnected();
            return webService.GetTwoFactorEmailInterval();
        }

        public TwoFactorInfo GetTwoFactorInfo(string username)
        {
            return PerformWebMethod(() => Service.GetTwoFactorInfo(username));
        }

        /// <summary>
        /// Any exception from the lookup gives null, with no logging and no second attempt.
        /// </summary>
        public TwoFactorInfo GetTwoFactorInfoByUserName(string username)
        {
            this.EnsureConnected();

            try
            {
                return webService.GetTwoFactorInfoByUserName(username);
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Runs through PerformWebMethod but reads the raw proxy field, so the retry skips the
        /// Service login and reuses the proxy that was current when the lambda ran.
        /// </summary>
        public WebServerInfo GetTwoFactorServerType()
        {
            this.EnsureConnected();
            return PerformWebMethod(() => webService.GetTwoFactorServerType());
        }

        public TwoFactorAuthenticationType[] GetTwoFactorSupportedType()
        {
            return PerformWebMethod(() => Service.GetTwoFactorSupportedType());
        }

        public UserEntity GetUser(Guid id)
        {
            return PerformWebMethod(() => Service.GetUser(id));
        }

        public Guid[] GetUserGroupInfos(Guid id)
        {
            return PerformWebMethod(() => Service.GetUserGroupInfos(id));
        }

        public RDMOUserInfo[] GetUserInfos()
        {
            return PerformWebMethod(() => Service.GetUserInfos());
        }

        public UserInfoHistoryEntity[] GetUserInfoHistory(Guid id)
        {
            return null;
        }

        public string GetUserInfoText(int obj)
        {
            return String.Empty;
        }

        public string[] GetUserNames()
        {
            return PerformWebMethod(() => Service.GetUserNames());
        }

        public UserEntity[] GetUsers()
        {
            return PerformWebMethod(() => Service.GetUsers());
        }

        public string[] GetUsersLocked()
        {
            return PerformWebMethod(() => Service.GetUsersLocked());
        }

        public bool IsRepositoryEmpty(Guid id)
        {
            return PerformWebMethod(() => Service.IsRepositoryEmpty(id));
        }

        public bool IsRemoteCommandSupported(string key)
        {
            return PerformWebMethod(() => Service.IsRemoteCommandSupported(key));
        }

        /// <summary>
        /// The call returns nothing, so the lambda supplies SaveResult.Success to fit
        /// ServiceCall&lt;T&gt;; the value is discarded.
        /// </summary>
        public void KeepAlive()
        {
            SaveResult saveResult = PerformWebMethod<SaveResult>(() =>
            {
                Service.KeepAlive();
                return SaveResult.Success;
            });
        }

        /// <summary>
        /// A proxy is created only when none exists; the second null check covers a creation that
        /// left the field null.
        /// </summary>
        public RDMSLoginInfo Login(string username, string secureString)
        {
            if (webService == null)
            {
                this.EnsureConnected();
            }

            if (webService == null)
            {
                return null;
            }

            return webService.Login(username, secureString);
        }

        /// <summary>
        /// Unlike Login, this always calls EnsureConnected, which replaces the proxy whenever the
        /// data source is not logged in.
        /// </summary>
        public RDMSLoginInfo Login2(string username, string securestring, RDMOLoginParameters infos)
        {
            this.EnsureConnected();

            if (webService == null)
            {
                return null;
            }

            return webService.Login2(username, securestring, infos);
        }

        /// <summary>
        /// Does nothing without a proxy; any exception from the logout is passed to
        /// ConnectionLogHelper.HandleThreadAbort and not rethrown.
        /// </summary>
        public void LogOut()
        {
            if (webService == null)
            {
                return;
            }

            try
            {
                webService.LogOut();
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
            }
        }

        /// <summary>
        /// Needs an existing proxy; each call attaches a new session header carrying the login's
        /// session key, and later proxy calls send that key.
        /// </summary>
        public void SetSessionHeader(RDMSLoginInfo lgi)
        {
            webService.SessionHeaderValue = new Daldevel.RemoteDesktopManager.RDMSProxy.SessionHeader();
            webService.SessionHeaderValue.s = lgi.SessionKey;
        }

        /// <summary>
        /// Reuses the proxy only while the data source reports it is logged in; otherwise it builds
        /// a new one for DataSource.Server. The cancel flag is then cleared on whichever proxy is
        /// current.
        /// </summary>
        public void EnsureConnected()
        {
            if (this.webService == null || !this.DataSource.IsLogged)
            {
                webService = TwoFactorService.CreateService(DataSource.Server);
            }

            IsUserCanceled = false;
        }

        public bool ResetPassword(UserEntity user, string newpassword)
        {
            return PerformWebMethod(() => Service.ResetPassword(user.UserSecurity.Name, newpassword));
        }

        /// <summary>
        /// Always replaces the proxy, even when one exists and is logged in, so a cancel flag set
        /// on the old proxy is dropped with it.
        /// </summary>
        public void RecreateService()
        {
            webService = null;
            webService = TwoFactorService.CreateService(DataSource.Server);
        }

        /// <summary>
        /// Direct proxy call after connecting; there is no retry, and exceptions reach the caller.
        /// </summary>
        public bool SafeNetValidation(string username, string inputOTP)
        {
            this.EnsureConnected();
            return webService.SafeNetValidation(username, inputOTP);
        }

        public SaveResult SaveAttachment(RDMOAttachmentItem cii)
        {
            return PerformWebMethod(() => Service.SaveAttachment(cii));
        }

        public SaveResult SaveAttachmentDocument(string id, string filename, byte[] attachment)
        {
            return PerformWebMethod(() => Service.SaveAttachmentDocument(id, filename, attachment));
        }

        public SaveInfoEntity SaveConnection(RDMOConnectionInfo obj)
        {
            return PerformWebMethod(() => Service.SaveConnection(obj).ToEntity());
        }

        public SaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo overrideInfo)
        {
            return PerformWebMethod(() => Service.SaveConnectionOverride(overrideInfo));
        }

        public SaveInfoEntity SaveConnections(RDMOConnectionInfo[] obj)
        {
            return PerformWebMethod(() => Service.SaveConnections(obj).ToEntity());
        }

        public SaveResult SaveDataSourceSettings(RDMODataSourceSettings settings)
        {
            return PerformWebMethod(() => Service.SaveDataSourceSettings(settings));
        }

        public SaveResult SaveGroupInfo(string name, RDMOGroupInfo obj)
        {
            return PerformWebMethod(() => Service.SaveGroupInfo(name, obj));
        }

        /// <summary>
        /// A void service call is wrapped in a lambda that returns true so it can use
        /// PerformWebMethod; the bool is discarded.
        /// </summary>
        public void SavePersonalConnections(string xml)
        {
            this.PerformWebMethod(() =>
            {
                this.Service.SavePersonalConnections(xml);
                return true;
            });
        }

        public SaveResult SaveRepository(RepositoryEntity settings)
        {
            return PerformWebMethod(() => Service.SaveRepository(settings));
        }

        public SaveResult SaveRole(RoleEntity user)
        {
            return PerformWebMethod(() => Service.SaveRole(user));
        }

        public SaveResult SaveRoleInfo(RDMORoleInfo obj)
        {
            return PerformWebMethod(() => Service.SaveRoleInfo(obj));
        }

        public SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
        {
            return PerformWebMethod(() => Service.SaveSubscriptions(subscriptions));
        }

        public SaveResult SaveTodo(RDMSTodo si)
        {
            return PerformWebMethod(() => Service.SaveTodo(si));
        }

        public SaveResult SaveTodoUsers(RDMSTodoUsers si)
        {
            return PerformWebMethod(() => Service.SaveTodoUsers(si));
        }

        public SaveResult SaveTwoFactorInfo(string username, TwoFactorInfo twi)
        {
            return PerformWebMethod(() => Service.SaveTwoFactorInfo(username, twi));
        }

        public SaveResult SaveUser(UserEntity user)
        {
            return PerformWebMethod(() => Service.SaveUser(user));
        }

        public SaveResult SaveUserInfo(RDMOUserInfo obj)
        {
            return PerformWebMethod(() => Service.SaveUserInfo(obj));
        }

        public SaveResult SaveUserSettings(string pwd)
        {
            return PerformWebMethod(() => Service.SaveUserSettings(pwd));
        }

        /// <summary>
        /// The retry in PerformWebMethod uses the raw proxy here too, so the second attempt does
        /// not log in again through Service.
        /// </summary>
        public bool SendTwoFactorEmail(TwoFactorInfo twi)
        {
            this.EnsureConnected();
            return PerformWebMethod(() => webService.SendTwoFactorEmail(twi));
        }

        public TwoFactorResult SendTwoFactorSMS(TwoFactorInfo twi)
        {
            this.EnsureConnected();
            return webService.SendTwoFactorSMS(twi);
        }

        public void SetResetTwoFactor(string userGUID, bool reset)
        {
            this.PerformWebMethod(() =>
            {
                this.Service.SetResetTwoFactor(userGUID, reset);
                return true;
            });
        }

        public ServerUserType[] GetSupportedServerUserTypes()
        {
            return PerformWebMethod(() => Service.SupportedServerUserTypes());
        }

        /// <summary>
        /// Returns whether a login gives a proxy. While one check is in progress the flag is false,
        /// so a nested call made during that login returns false at once instead of starting
        /// another login. The finally block sets the flag back even if the login throws.
        /// </summary>
        public bool IsConnectionAvailable()
        {
            if (_forceReconnect)
            {
                _forceReconnect = false;

                try
                {
                    return Service != null;
                }
                finally
                {
                    _forceReconnect = true;
                }
            }

            return false;
        }

        public SaveResult UnlockUsers(string[] usernames)
        {
            return PerformWebMethod(() => Service.UnlockUsers(usernames));
        }

        public SaveResult UpdateLogEntry(RDMOLogEntry si)
        {
            return PerformWebMethod(() => Service.UpdateLogEntry(si));
        }

        public SaveResult UpdateLogEntryEnd(ILogEndEvent resultid, DateTime date, string message)
        {
            // The ResultID is turned into a Guid inside the lambda, so a conversion failure is
            // logged and retried like a service failure.
            return PerformWebMethod(() => Service.UpdateLogEntryEnd(new Guid(resultid.ResultID), date, message));
        }

        public SaveResult UpdateUserName(UserEntity user)
        {
            return PerformWebMethod(() => Service.UpdateUserName(user));
        }

        /// <summary>
        /// Covariant parameterless delegate for the calls passed to PerformWebMethod; each call
        /// returns one value of type T.
        /// </summary>
        private delegate T ServiceCall<out T>();

        /// <summary>
        /// Runs a service call at most twice. Before each attempt and after each failure it checks
        /// the cancel flag, and a cancelled call returns default(T) rather than throwing.
        /// </summary>
        private T PerformWebMethod<T>(ServiceCall<T> action)
        {
            if (IsUserCanceled)
            {
                return default(T);
            }

            // The profiling key is the current call stack; the delegate's method name is added
            // only when profiling is enabled.
            string key = Environment.StackTrace;

            if (Profiler.IsEnabled)
            {
                key = String.Format("{0}_{1}", key, ReflectionUtils.ExtractDelegateMethodName(action));
            }

            using (Profiler.BeginProfile(key, true, ProfilerLevel.RDMWebServiceMethod))
            {
                try
                {
                    return action();
                }
                catch (CacheException)
                {
                    throw;
                }
                catch (System.Exception ex)
                {
                    // The as-cast gives null for non-SOAP exceptions, and
                    // IsSessionDeletedException returns false for null. A session-deleted fault is
                    // rethrown at once, because retrying would only fail again.
                    if (IsSessionDeletedException(ex as System.Web.Services.Protocols.SoapException))
                    {
                        throw;
                    }

                    if (!IsUserCanceled)
                    {
                        // Failures whose message contains this text go to HandleThreadAbort; all
                        // other failures are logged as errors through LogError. Logging is skipped
                        // if the user has already cancelled.
                        if (ex.Message.Contains("Could not establish trust relationship"))
                        {
                            ConnectionLogHelper.HandleThreadAbort(ex);
                        }
                        else
                        {
                            ConnectionLogHelper.LogError(ex, true);
                        }
                    }

                    // Waits 300 ms before the retry.
                    System.Threading.Thread.Sleep(300);
                }

                if (IsUserCanceled)
                {
                    return default(T);
                }

                // Processes pending UI events so a cancel can register before the retry. Logging
                // off makes the Service read in the second attempt log in again from scratch.
                AppServices.Dialogs.DelayWithEvents(0);
                DataSource.Logoff(false);

                // The second attempt is timed under the same key with an "_2ndAttempt" suffix, so
                // it can be told apart from the first.
                using (Profiler.BeginProfile(key + "_2ndAttempt", true, ProfilerLevel.RDMWebServiceMethod))
                {
                    try
                    {
                        return action();
                    }
                    catch (CancelledException)
                    {
                        // A cancellation from the second attempt always reaches the caller; other
                        // failures are swallowed only when the cancel flag is already set.
                        throw;
                    }
                    catch (Exception)
                    {
                        if (IsUserCanceled)
                        {
                            return default(T);
                        }

                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Recognises the server fault raised when another user deletes the session, by matching
        /// its message text; null or empty messages give false.
        /// </summary>
        private bool IsSessionDeletedException(System.Web.Services.Protocols.SoapException se)
        {
            if (se == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(se.Message))
            {
                return false;
            }

            return se.Message.Contains("This session has been deleted by another user!");
        }
    }
}

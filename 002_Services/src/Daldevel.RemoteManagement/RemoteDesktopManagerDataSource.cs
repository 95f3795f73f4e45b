/*
 * Exposes a server's connection logs, repositories, roles, users, two-factor settings and login
 * session to callers, all through the shared webClient field. Most methods pass one webClient call
 * to InvokeWithRetry and return the Data of the resulting entity, sometimes reshaped into a
 * DataTable by DataSetUtils or into RDMO types by ResultConverter. A few two-factor and account
 * methods instead call EnsureWebClient and then the client directly, treating anything but a
 * Successful result as a miss. EnsureWebClient builds the client from DataSource.Server,
 * LoginWithParameters records isAuthenticated, and ResetWebClient drops the client so the next
 * EnsureWebClient builds a new one.
 */
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper;
using Daldevel.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using OpenMcdf;
using System;
using System.CodeDom;
using System.Data;
using System.DirectoryServices;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace App.Connections
{
    public sealed partial class DataSaver : BusinessBase
    {
        #region Public methods

        /// <summary>
        /// Fetches the log entries for one connection through GetConnections and flattens the
        /// entity list into a DataTable with DataSetUtils.
        /// </summary>
        public DataTable GetConnectionLogTable(Guid connectionId)
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<ConnectionLogEntity>>(() =>
            {
                return webClient.GetConnections(connectionId);
            });

            return DataSetUtils.ConvertListToDataTable(result.Data);
        }

        /// <summary>
        /// Same path as GetConnectionLogTable but through GetConnectionsLite, which takes no
        /// connection id.
        /// </summary>
        public DataTable GetAllConnectionLogTable()
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<ConnectionLogEntity>>(() =>
            {
                return webClient.GetConnectionsLite();
            });

            return DataSetUtils.ConvertListToDataTable(result.Data);
        }

        /// <summary>
        /// Uses ApiClient rather than webClient and calls its GetUserConfiguration; an empty string
        /// comes back both when that client is null and when InvokeWithRetry yields null.
        /// </summary>
        public string GetServerMessage()
        {
            var client = ApiClient;

            if (client == null)
            {
                return string.Empty;
            }

            var result = InvokeWithRetry<InfoDataEntity<string>>(() =>
            {
                return client.GetUserConfiguration();
            });

            if (result == null)
            {
                return string.Empty;
            }

            return result.Data;
        }

        /// <summary>
        /// Returns the string Data of the client's GetGatewaysConfiguration call.
        /// </summary>
        public string GetCurrentUserName()
        {
            return InvokeWithRetry<InfoDataEntity<string>>(() =>
            {
                return webClient.GetGatewaysConfiguration();
            }).Data;
        }


        public RepositoryEntity[] GetRepositories()
        {
            return InvokeWithRetry<InfoMultipleDataEntity<RepositoryEntity>>(() =>
            {
                return webClient.GetRepositories();
            }).Data;
        }

        public RepositoryEntity GetRepository(Guid repositoryId)
        {
            var result = InvokeWithRetry<InfoDataEntity<RepositoryEntity>>(() =>
            {
                return webClient.GetRepository(repositoryId);
            });

            return result.Data;
        }


        /// <summary>
        /// The server's RoleInfoEntity items are mapped to RDMORoleInfo by ResultConverter before
        /// being returned.
        /// </summary>
        public RDMORoleInfo[] GetRoleInfos()
        {
            var reslt = InvokeWithRetry<InfoMultipleDataEntity<RoleInfoEntity>>(() =>
            {
                return webClient.GetRoleInfos();
            });

            return ResultConverter.Convert(reslt.Data);
        }

        public RoleEntity[] GetRoles2()
        {
            return InvokeWithRetry<InfoMultipleDataEntity<RoleEntity>>(() =>
            {
                return webClient.GetRoles();
            }).Data;
        }

        public SubscriptionEntity[] GetSubscriptions(Guid userId)
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<SubscriptionEntity>>(() =>
            {
                return webClient.GetSubscriptions(userId);
            });

            return result.Data;
        }

        public RemoteCommandDefinition[] GetRemoteCommandDefinitions()
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<RemoteCommandDefinition>>(() =>
            {
                return webClient.GetRemoteCommandDefinitions();
            });

            return result.Data;
        }

        /// <summary>
        /// The server's GetTodos response already carries a DataTable, so no DataSetUtils
        /// conversion is applied here.
        /// </summary>
        public DataTable GetTodoTable(RDMSTodoFilter filter)
        {
            var result = InvokeWithRetry<InfoDataEntity<DataTable>>(() =>
            {
                return webClient.GetTodos(filter);
            });

            return result.Data;
        }

        public TwoFactorAuthenticationType[] GetTwoFactorAuthenticationTypes()
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<TwoFactorAuthenticationType>>(() =>
            {
                return webClient.GetAvailableTwoFactorMethods();
            });

            return result.Data;
        }

        /// <summary>
        /// Calls the client directly, without InvokeWithRetry, and falls back to 10 whenever the
        /// response is null or its Result is anything but Successful; for example, a null entity
        /// returns 10, not a server value.
        /// </summary>
        public int GetEmailTwoFactorInterval()
        {
            EnsureWebClient();
            InfoDataEntity<int> result;

            result = webClient.GetTwoFactorEmailInterval();

            if (result != null)
            {
                if (result.Result == Daldevel.RemoteDesktopManager.SaveResult.Successful)
                {
                    return result.Data;
                }
            }

            return 10;
        }

        public TwoFactorInfo GetTwoFactorInfo(string userName)
        {
            var result = InvokeWithRetry<InfoDataEntity<TwoFactorInfo>>(() =>
            {
                return webClient.GetTwoFactorInfo(userName);
            });

            return result.Data;
        }

        /// <summary>
        /// Same success gate as GetEmailTwoFactorInterval, with null as the fallback, so a failed
        /// call and a missing record look alike to the caller.
        /// </summary>
        public TwoFactorInfo FindTwoFactorInfoByUserName(string userName)
        {
            EnsureWebClient();

            var result = webClient.GetTwoFactorInfoByUserName(userName);

            if (result != null)
            {
                if (result.Result == Daldevel.RemoteDesktopManager.SaveResult.Successful)
                {
                    return result.Data;
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same direct call and Successful check, returning null on any other outcome.
        /// </summary>
        public WebServerInfo GetTwoFactorServerInfo()
        {
            EnsureWebClient();

            var result = webClient.GetTwoFactorServerType();

            if (result != null)
            {
                if (result.Result == Daldevel.RemoteDesktopManager.SaveResult.Successful)
                {
                    return result.Data;
                }
            }

            return null;
        }

        public TwoFactorAuthenticationType[] GetAvailableTwoFactorTypes()
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<TwoFactorAuthenticationType>>(() =>
            {
                return webClient.GetUserTwoFactorMethods();
            });

            return result.Data;
        }

        public UserEntity GetUser(Guid userId)
        {
            var result = InvokeWithRetry<InfoDataEntity<UserEntity>>(() =>
            {
                return webClient.GetUserInfo(userId);
            });

            return result.Data;
        }

        public Guid[] GetRelatedIds(Guid userId)
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<Guid>>(() =>
            {
                return webClient.GetUserGroupIdentifier(userId);
            });

            return result.Data;
        }

        public UserInfoHistoryEntity[] GetUserInfoHistory(Guid userId)
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<UserInfoHistoryEntity>>(() =>
            {
                return webClient.GetUserHistory(userId);
            });

            return result.Data;
        }

        public string GetMessageById(int historyId)
        {
            var result = InvokeWithRetry<InfoDataEntity<string>>(() =>
            {
                return webClient.GetStringHistory(historyId);
            });

            return result.Data;
        }

        /// <summary>
        /// Maps the server's UserInfoEntity items to RDMOUserInfo through ResultConverter.
        /// </summary>
        public RDMOUserInfo[] GetUserInfos()
        {
            var reslt = InvokeWithRetry<InfoMultipleDataEntity<UserInfoEntity>>(() =>
            {
                return webClient.GetUsersInfo();
            });

            return ResultConverter.Convert(reslt.Data);
        }

        public string[] GetStringValues()
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<string>>(() =>
            {
                return webClient.GetUserTypes();
            });

            return result.Data;
        }


        public UserEntity[] GetUsers()
        {
            var result = InvokeWithRetry<InfoMultipleDataEntity<UserEntity>>(() =>
            {
                return webClient.GetUsers();
            });

            return result.Data;
        }

        /// <summary>
        /// Returns the bool Data of the client's SetLastOpenTime call for the repository, so every
        /// call to this method also goes through that server call.
        /// </summary>
        public bool CanAccessRepository(Guid repositoryId)
        {
            var result = InvokeWithRetry<InfoDataEntity<bool>>(() =>
            {
                return webClient.SetLastOpenTime(repositoryId);
            });

            return result.Data;
        }

        public string[] GetLoadedStringList()
        {
            return InvokeWithRetry<InfoMultipleDataEntity<string>>(() =>
            {
                return webClient.GetVersion();
            }).Data;
        }

        /// <summary>
        /// True only when the server returns a definition for commandName; a null Data counts as
        /// not found.
        /// </summary>
        public bool RemoteCommandExists(string commandName)
        {
            var entity = InvokeWithRetry<InfoDataEntity<RemoteCommandDefinition>>(() =>
            {
                return webClient.GetRemoteCommandDefinition(commandName);
            });

            return entity.Data != null;
        }

        /// <summary>
        /// The KeepAlive result is discarded; only making the call matters.
        /// </summary>
        public void PingServer()
        {
            InvokeWithRetry<InfoDataEntity<bool>>(() =>
            {
                return webClient.KeepAlive();
            });
        }

        /// <summary>
        /// Delegates to LoginWithParameters with a default-constructed RDMOLoginParameters.
        /// </summary>
        public RDMSLoginInfo LoginWithDefaults(string userName, string password)
        {
            return LoginWithParameters(userName, password, new RDMOLoginParameters());
        }

        public RDMSLoginInfo LoginWithParameters(string userName, string password, RDMOLoginParameters loginParameters)
        {
            EnsureWebClient();
            // The password argument is not passed to webClient.Login; only userName and
            // loginParameters are sent.
            var loginEntityResult = webClient.Login(userName, loginParameters);

            // A null Data marks the session unauthenticated and reports Error without going
            // through ResultConverter.
            if (loginEntityResult.Data == null)
            {
                isAuthenticated = false;
                return new RDMSLoginInfo { Result = ServerLoginResult.Error };
            }

            var loginResult = ResultConverter.ToLoginInfo(loginEntityResult.Data);
            // Only the three Success variants count; for example, a converted Result of
            // Success_PreRelease sets isAuthenticated to true, while Error or any other value sets
            // it to false.
            isAuthenticated = loginResult.Result == ServerLoginResult.Success || loginResult.Result == ServerLoginResult.Success_PreRelease || loginResult.Result == ServerLoginResult.Success_Internal;
            return loginResult;

        }


        /// <summary>
        /// Does nothing when no client exists; otherwise any exception from the server call goes to
        /// ConnectionLogHelper.HandleThreadAbort instead of reaching the caller.
        /// </summary>
        public void LogOut()
        {
            if (webClient == null)
            {
                return;
            }

            try
            {
                webClient.LogOut();
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
            }
        }

        /// <summary>
        /// Makes sure a client exists, then runs CheckNoSessionNoAuth through InvokeWithRetry and
        /// returns its bool Data.
        /// </summary>
        public bool CheckConnectionStatus()
        {
            EnsureWebClient();

            return InvokeWithRetry<InfoDataEntity<bool>>(CheckNoSessionNoAuth).Data;
        }

        /// <summary>
        /// Deliberately empty; login state is already recorded by LoginWithParameters.
        /// </summary>
        public void OnLoginCompleted(RDMSLoginInfo loginInfo)
        {
            // no need
        }

        /// <summary>
        /// Replaces the client when there is none or when DataSource.IsLogged is false, so while
        /// the data source is not logged in each call builds a fresh client.
        /// </summary>
        public void EnsureWebClient()
        {
            if (webClient == null || !DataSource.IsLogged)
            {
                // The client's address is DataSource.Server with the string that
                // StringTable.ReadString returns appended.
                webClient = new Daldevel.Server.ApiWrapper.RDMSWebClient(DataSource.Server + StringTable.ReadString(558542));
            }

            // Runs on every call, whether or not the client was replaced.
            IsCachingDisabled = false;
        }

        public bool ResetUserPassword(UserEntity user, string newPassword)
        {
            EnsureWebClient();

            var saveInfo = webClient.ResetPassword(user, newPassword);

            // A null saveInfo makes the comparison false, so a missing response reads as a failed
            // reset.
            return saveInfo?.Result == Daldevel.RemoteDesktopManager.SaveResult.Successful;
        }

        /// <summary>
        /// Clearing the field makes the next EnsureWebClient call construct a new client.
        /// </summary>
        public void ResetWebClient()
        {
            webClient = null;
        }

        /// <summary>
        /// Returns the bool Data of the client's SavePassword call made with userName and otp.
        /// </summary>
        public bool ValidateCredentials(string userName, string otp)
        {
            EnsureWebClient();

            return InvokeWithRetry<InfoDataEntity<bool>>(() =>
            {
                return webClient.SavePassword(userName, otp);
            }).Data;
        }

        #endregion
    }
}

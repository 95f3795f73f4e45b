/*
 * Wraps a remote service client so the rest of the program can call account, connection, history,
 * log, backup and installer operations through one object. It works in one of two modes: built
 * with a connection data source, or built with a cloud account, where DataSource stays null. Many
 * account-level operations run only in cloud mode and otherwise return an error value or null
 * without contacting the server. Authenticated calls read the WebService property, which logs in
 * and retries on busy or retryable errors, inside ExecuteAction, which on failure resets the
 * session and repeats the call once. PrepareLogin and Login(string, string, string) create the
 * shared webService client that all of this reuses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public sealed class RDMOWebServiceClient : IRDMOClient
	{
		private static string KeyA;
		private static string KeyB;
		private static string KeyC;
		private static string KeyD;

		/// <summary>
		/// The password is held only as a SecureString; LastPassword converts it on every get and
		/// set, so each read returns a new plain string.
		/// </summary>
		private SecureString secureLastPassword;		
		
		/// <summary>
		/// Each constructor sets only one of DataSource and Cloud. DataSource has a public setter,
		/// so the mode can change after construction; Cloud cannot.
		/// </summary>
		public RDMOWebServiceClient(RDMOConnectionDataSource dataSource)
		{
			this.DataSource = dataSource;
		}

		public RDMOWebServiceClient(ICloudDataSource cloud)
		{
			this.Cloud = cloud;
		}

		public ICloudDataSource Cloud { get; private set; }
		public RDMOConnectionDataSource DataSource { get; set; }
		public string LastDataSourceID { get; set; }
		public string LastPassword
		{
			get { return StringUtils.FromSecureString(this.secureLastPassword); }
			set { this.secureLastPassword = StringUtils.ToSecureString(value); }
		}
		public string LastUserName { get; set; }
		/// <summary>
		/// XmlIgnore keeps the login result out of any XML serialization of this client.
		/// </summary>
		[XmlIgnore]
		public RDMOLoginInfo LoginInfo { get; set; }
		public bool UserCanceled
		{
			// Cancel state lives on the current client object. With no client, reads return false
			// and writes are dropped, so a cancel set before PrepareLogin runs is lost.
			get { return webService == null ? false : webService.UserCanceled; }
			set { if (webService != null) { webService.UserCanceled = value; } }
		}
		private RDMOClientServices anonymousWebService { get; set; }
		/// <summary>
		/// Unauthenticated client used for account creation and support messages. Once it is
		/// non-null it is returned as cached, without rechecking login state.
		/// </summary>
		private RDMOClientServices AnonymousWebService
		{
			get
			{
				if (anonymousWebService != null)
				{
					return anonymousWebService;
				}

				if (anonymousWebService == null)
				{
					// With no DataSource the client points at the configured service URL; with a
					// DataSource it points at DataSource.Server, and it is rebuilt while that
					// source is not logged in.
					if (this.DataSource == null)
					{
						anonymousWebService = CloudAccount.CreateServiceClient(AppConfig.ActionQueueSettings.RDMOUrl);
					}
				}

				if (anonymousWebService == null || (this.DataSource != null && !this.DataSource.IsLogged))
				{
					anonymousWebService = CloudAccount.CreateServiceClient(this.DataSource.Server);
				}

				return anonymousWebService;
			}
		}
		private RDMOClientServices webService { get; set; }
		/// <summary>
		/// Makes up to three attempts, with retry counting 2, 1, 0. This getter never creates the
		/// client itself. If webService is still null after Login, the attempt is used up and the
		/// loop moves on. After three such attempts it logs and throws CancelledException.
		/// </summary>
		private RDMOClientServices WebService
		{
			get
			{
				for (int retry = 2; retry >= 0; retry--)
				{
					try
					{
						this.Login();

						// A cancel is turned into an exception here, not a null client.
						// CacheException is thrown when the data source is going online,
						// CancelledException otherwise, and ExecuteAction passes both through to
						// the caller without retrying.
						if (this.UserCanceled)
						{
							if (this.DataSource.IsGoingOnline)
							{
								throw new CacheException();
							}
							else
							{
								throw new CancelledException();
							}
						}
						if (webService != null)
						{
							return webService;
						}
					}
					catch (Exception ex)
					{
						// Only retryable and busy errors are retried, and on the last attempt
						// (retry == 0) they are rethrown. Any other exception leaves the getter at
						// once.
						if (ex is RetryableServiceException || ex is ServiceBusyException)
						{
							if (retry == 0)
							{
								throw;
							}
							continue;
						}
						throw;
					}
				}
				ConnectionLogHelper.WriteDebugLog("Unexpected error", DebugLevel.Error, false);
				throw new CancelledException();
			}
		}

		/// <summary>
		/// Methods that test DataSource == null are cloud-account operations. In data-source mode
		/// they return SaveResult.Error, null or an Error enum value without calling the service.
		/// </summary>
		public SaveResult AddCustomInstaller(RDMOCustomInstaller customInstaller, byte[] data)
		{
			if (this.DataSource == null)
			{
				return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.AddCustomInstaller(customInstaller, data)));
			}

			return SaveResult.Error;
		}

		public SaveResult AddLogEntry(RDMOLogEntry logEntry)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.AddLogEntry(logEntry)));
		}
		
		public RDMOApplyLicenseResult ApplyLicense(string serial)
		{
			return this.ExecuteAction(() => this.WebService.ApplyLicense(serial));
		}
		
		public SaveResult ChangePassword(string oldPassword, string newPassword)
		{	
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.ChangePassword(oldPassword, newPassword)));
		}

		public SaveInfoEntity ChangeSecurityProvider(RDMOConnectionInfo[] connectionInfos, RDMODataSourceSettings dataSourceSettings)
		{
			// The service's save result goes through ToEntity so callers get a SaveInfoEntity
			// rather than the service type.
			return this.ExecuteAction(() => this.WebService.ChangeSecurityProvider(connectionInfos, dataSourceSettings)).ToEntity();
		}

		public RDMOCreateAccountResult CreateAccount(RDMOCreateAccountInfo accountInfo)
		{
			if (this.DataSource == null)
			{
				// Calls the anonymous client directly, not through ExecuteAction, so there is no
				// login, no cancel check and no retry, and service exceptions reach the caller.
				return this.AnonymousWebService.CreateAccount(accountInfo);
			}

			return RDMOCreateAccountResult.Error;
		}

		public SaveResult DeleteAttachment(RDMOAttachmentItem attachment)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.DeleteAttachment(attachment)));
		}
		
		public SaveResult DeleteBackup(string dataSourceName)
		{
			if (this.DataSource == null)
			{
				return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.DeleteBackup(dataSourceName)));
			}

			return SaveResult.Error;
		}
		
		public SaveResult DeleteBackupHistory(string dataSourceName, int historyId)
		{
			if (this.DataSource == null)
			{
				return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.DeleteBackupHistory(dataSourceName, historyId)));
			}

			return SaveResult.Error;
		}

		public bool DeleteConnection(Connection connection)
		{
            // The connection ID is sent as a string, and only RDMODeleteResult.Ok counts as
            // success.
            RDMODeleteResult deleteResult =  this.ExecuteAction(() => this.WebService.DeleteConnection(connection.ID.ToString()));
            if(deleteResult == RDMODeleteResult.Ok)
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
			if (this.DataSource == null)
			{
				return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.DeleteCustomInstaller(customInstallerID)));
			}

			return SaveResult.Error;
		}
		
		public SaveResult DeleteGroupInfo(Guid securityGroupId)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.DeleteGroupInfo(securityGroupId)));
		}

		public void DeleteHistory(Guid? connectionID, int? historyID, DateTime? date)
		{
			// Void service calls are wrapped in a lambda that returns true so they fit the generic
			// ExecuteAction. The bool is discarded.
			this.ExecuteAction(() =>
			{
				this.WebService.DeleteHistory2(connectionID, historyID, date);
				return true;
			});
		}
		
		public SaveResult DeleteUserInfo(Guid id)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.DeleteUserInfo(id)));
		}
		
		public SaveResult DeleteUserLicense(string userLicenseID)
		{
			if (this.DataSource == null)
			{
				return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.DeleteUserLicense(userLicenseID)));
			}

			return SaveResult.Error;
		}

		public AccountInfoEntity GetAccountInfo()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetAccountInfo());
			}

			return null;
		}
		
		public byte[] GetAttachmentDocument(string connectionID, string attachmentID)
		{
			return this.ExecuteAction(() => this.WebService.GetAttachmentDocument(connectionID, attachmentID));
		}
		
		public RDMOAttachmentItem[] GetAttachments(string connectionID)
		{
			return this.ExecuteAction(() => this.WebService.GetAttachments(connectionID));
		}
		
		public string[] GetBackupDataSources()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetBackupDataSources());
			}

			return null;
		}

		public RDMOBackupHistory[] GetBackupHistory(string dataSourceName)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetBackupHistory(dataSourceName));
			}

			return null;
		}

		public CacheValues GetConnectionCacheIDAndVersion()
		{
			// The data source ID comes from ConnectionHelper.CurrentDataSource, not
			// this.DataSource. The cast runs inside the lambda, so a mismatched source type fails
			// like any other error: it is logged, retried once, then thrown.
			return this.ExecuteAction(() => this.WebService.GetConnectionCacheIDAndVersion(((RDMOConnectionDataSource)ConnectionHelper.CurrentDataSource).DataSourceID));
		}

		public string GetConnectionOverridesHash()
		{
			return this.ExecuteAction(() => this.WebService.GetConnectionOverridesHash());
		}

		public RDMOConnectionInfos GetConnectionsEx(byte[] version)
		{
			return this.ExecuteAction(() => this.WebService.GetConnectionsEx(version));
		}
		
		public string GetCustomInstallerExeFileUrl(string customInstallerID)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetCustomInstallerExeFileUrl(customInstallerID));
			}

			return null;
		}

		public string GetCustomInstallerMsiFileUrl(string customInstallerID)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetCustomInstallerMsiFileUrl(customInstallerID));
			}

			return null;
		}

		public RDMOCustomInstaller[] GetCustomInstallers()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetCustomInstallers());
			}

			return null;
		}
		
		public RDMOCustomInstaller[] GetCustomInstallersPvm()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetCustomInstallersPvm());
			}

			return null;
		}
		
		public RDMOCustomInstallerTemplate[] GetCustomInstallerTemplates()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetCustomInstallerTemplates());
			}

			return null;
		}
		
		public RDMOCustomInstallerTemplate[] GetCustomInstallerTemplatesPvm()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetCustomInstallerTemplatesPvm());
			}

			return null;
		}
		
		public RDMODataSourceDetailInfo GetDataSourceDetailInfo()
		{
			return this.ExecuteAction(() => this.WebService.GetDataSourceDetailInfo());
		}
		
		public RDMODataSourceInfo GetDataSourceInfo()
		{
			return this.ExecuteAction(() => this.WebService.GetDataSourceInfo());
		}
		
		public RDMODataSourceInfo[] GetDataSources(string loggedUserName, string loggedPassword)
		{
			if (this.DataSource == null)
			{
				// Unlike the other account-level reads, this call runs in both modes with the same
				// arguments.
				return this.ExecuteAction(() => this.WebService.GetDataSources(loggedUserName, loggedPassword));
			}

			return this.ExecuteAction(() => this.WebService.GetDataSources(loggedUserName, loggedPassword));
		}
		
		public RDMODataSourceSettings GetDataSourceSettingsAndConnectionsEx(byte[] version)
		{
			return this.ExecuteAction(() => this.WebService.GetDataSourceSettingsAndConnectionsEx(version));
		}

		public string GetDriveConnectionsFileUrl(string fileName)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetDriveConnectionsFileUrl(fileName));
			}

			return null;
		}

		public RDMODriveDataSourceInfo[] GetDriveDataSources()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetDriveDataSources());
			}
			
			return this.ExecuteAction(() => this.WebService.GetDriveDataSources());
		}

		public string GetEmbeddedAttachment(string connectionID, string privateSubType)
		{
			return this.ExecuteAction(() => this.WebService.GetEmbeddedAttachment(connectionID, privateSubType));
		}

		public RDMOGroupInfo[] GetGroupInfos()
		{
			return this.ExecuteAction(() => this.WebService.GetGroupInfos());
		}
		
		public RDMOGroupInfo[] GetGroupInfosByUserInfoId(Guid userInfoId)
		{
			return this.ExecuteAction(() => this.WebService.GetGroupInfosByUserInfoId(userInfoId));
		}
		
		public string[] GetGroupNames()
		{
			return this.ExecuteAction(() => this.WebService.GetGroupNames());
		}

		public DataTable GetHistory(Guid connectionID)
		{
			return this.ExecuteAction(() => this.WebService.GetHistory(connectionID));
		}

		public string GetHistoryData(Guid connectionID, int historyID)
		{
			return this.ExecuteAction(() => this.WebService.GetHistoryData(connectionID, historyID));
		}
		
		public DataTable GetHistoryDeleted()
		{
			return this.ExecuteAction(() => this.WebService.GetHistoryDeleted());
		}

		public RDMOLogEntries GetLogEntries(RDMOLogFilter logFilter)
		{
			return this.ExecuteAction(() => this.WebService.GetLogEntries(logFilter));
		} 

		public string[] GetMachineNames()
		{
			return this.ExecuteAction(() => this.WebService.GetMachineNames());
		}

		public byte[] GetMaxSessionVersion()
		{
			// The session version is read for ConnectionHelper.CurrentDataSourceId, not for
			// LastDataSourceID.
			return this.ExecuteAction(() => this.WebService.GetMaxSessionVersion(ConnectionHelper.CurrentDataSourceId));
		}

		public DataTable GetOpenedConnectionInfo(Guid connectionID)
		{
			return this.ExecuteAction(() => this.WebService.GetOpenedConnectionInfo(connectionID));
		}

		public DataTable GetOpenedConnections()
		{
			return this.ExecuteAction(() => this.WebService.GetOpenedConnections());
		}

		public UserEntity GetUser(Guid userId)
		{
			return this.ExecuteAction(() => this.WebService.GetUser(userId));
		}
		
		public Guid[] GetUserGroupInfos(Guid userInfoId)
		{
			return this.ExecuteAction(() => this.WebService.GetUserGroupInfos(userInfoId));
		}
		
		public RDMOUserLicense[] GetUserLicenses()
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.GetUserLicenses());
			}

			return null;
		}

		public string[] GetUserNames()
		{
			return this.ExecuteAction(() => this.WebService.GetUserNames());
		}

		public UserEntity[] GetUsers()
		{
			return this.ExecuteAction(() => this.WebService.GetUsers());
		}

		public bool IsMaximumUserReached()
		{
			return this.ExecuteAction(() => this.WebService.IsMaximumUserReached());
		}

		public void KeepAlive()
		{
			this.ExecuteAction(() =>
			{
				this.WebService.KeepAlive();
				return true;
			});
		}

		/// <summary>
		/// Stores the plain credentials for later use, then encrypts all three values with the
		/// fixed key in Encrypt. Login2 is called on webService directly, not through WebService or
		/// ExecuteAction, so it gets no retry and no session reset, and its exceptions reach the
		/// caller. The session header is not applied here; PersistHeader does that.
		/// </summary>
		public RDMOLoginInfo Login(string userName, string password, string datasourceID)
		{
			this.LastUserName = userName;
			this.LastPassword = password;
			this.LastDataSourceID = datasourceID;

			RDMOLoginParameters info = new RDMOLoginParameters()
			{
				UserName = Encrypt(userName),
				Password = Encrypt(password),
				DataSourceID = Encrypt(datasourceID)
			};

			// Ensures webService exists before Login2 dereferences it, and clears any earlier
			// cancel on that client.
			this.PrepareLogin();

			this.LoginInfo = webService.Login2(info);

			return this.LoginInfo;
		}

		/// <summary>
		/// Needs a non-null webService. The header is stored on the current client object, so it
		/// applies only to that instance; a client rebuilt later by PrepareLogin, ResetWebClient or
		/// ResetSession does not carry it.
		/// </summary>
		public void PersistHeader(RDMOLoginInfo rdmoLoginInfo)
		{
			webService.SessionHeaderValue = new SessionHeader();
			webService.SessionHeaderValue.s = rdmoLoginInfo.SessionKey;
		}

		/// <summary>
		/// Uses the same selection rule as AnonymousWebService, but for the authenticated client.
		/// An existing client is reused in cloud mode or when the data source is logged in. A data
		/// source that is not logged in always gets a fresh client against its Server.
		/// </summary>
		public void PrepareLogin()
		{
			if (webService == null)
			{
				if (this.DataSource == null)
				{
					webService = CloudAccount.CreateServiceClient(AppConfig.ActionQueueSettings.RDMOUrl);
				}
			}
			
			if (webService == null || (this.DataSource != null && !this.DataSource.IsLogged))
			{
				webService = CloudAccount.CreateServiceClient(this.DataSource.Server);
			}

			// Runs after the client may have been replaced, so the reset applies to the client
			// that later calls will use.
			UserCanceled = false;
		}

		public void ResetWebClient()
		{
			// Drops the client; the next PrepareLogin builds a new one.
			webService = null;
		}

		public byte[] RestoreBackupHistory(string dataSourceName, int id)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.RestoreBackupHistory(dataSourceName, id));
			}

			return null;
		}

		public SaveResult SaveAccount(RDMOSaveAccountInfo accountInfo)
		{
			if (this.DataSource == null)
			{
				return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveAccount(accountInfo)));
			}

			return SaveResult.Error;
		}

		public SaveResult SaveAttachment(RDMOAttachmentItem attachment)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveAttachment(attachment)));
		}

		public SaveResult SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveAttachmentDocument(connectionID, attachmentID, data)));
		}
		
		public RDMOSaveBackupResult SaveBackupHistory(RDMOSaveBackupInfo parameter, byte[] data)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.SaveBackupHistory(parameter, data));
			}

			return RDMOSaveBackupResult.Error;
		}

		public RDMOSaveBackupResult SaveBackupHistoryNote(string dataSourceName, int historyId, string note)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.SaveBackupHistoryNote(dataSourceName, historyId, note));
			}

			return RDMOSaveBackupResult.Error;
		}

		public SaveInfoEntity SaveConnection(RDMOConnectionInfo connection)
		{
			return this.ExecuteAction(() => this.WebService.SaveConnection(connection)).ToEntity();
		}

		public SaveResult SaveConnectionOverride(RDMOConnectionOverrideInfo connectionOverride)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveConnectionOverride(connectionOverride)));
		}

		public SaveInfoEntity SaveConnections(RDMOConnectionInfo[] connectionInfos)
		{
			return this.ExecuteAction(() => this.WebService.SaveConnections(connectionInfos)).ToEntity();
		}
		
		public SaveResult SaveDataSourceSettings(RDMODataSourceSettings dataSourceSettings)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveDataSourceSettings(dataSourceSettings)));
		}

		public SaveResult SaveGroupInfo(string originalName, RDMOGroupInfo groupInfo)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveGroupInfo(originalName, groupInfo)));
		}
		
		public SaveResult SaveUser(UserEntity user)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveUser(user)));
		}
		
		public SaveResult SaveUserLicense(RDMOUserLicense userLicense)
		{
			if (this.DataSource == null)
			{
				return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveUserLicense(userLicense)));
			}

			return SaveResult.Error;
		}

		public SaveResult SaveUserSettings(string xml)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.SaveUserSettings(xml)));
		}

		public void SendErrorMessage(string companyName, string email, string message, string errorMessage, string productInfo)
		{
			if (this.DataSource == null)
			{
				this.AnonymousWebService.SendErrorMessage(companyName, email, message, errorMessage, productInfo);
			}
		}

		public void SendSupportMessage(string companyName, string email, string subject, string message, string messageDetail, string productInfo, List<RDMOEmailAttachment> attachments = null)
		{
			if (this.DataSource == null)
			{
			    // Each support message gets a freshly generated, encrypted key from GetKey, and
			    // the optional attachment list is sent as an array or as null.
			    this.AnonymousWebService.SendSupportMessageWithAttachement(GetKey(), companyName, email, subject, message, messageDetail, productInfo, attachments?.ToArray());
			}
		}
		
		public RDMOSaveBackupResult StarBackupHistory(string dataSourceName, int historyId, bool star)
		{
			if (this.DataSource == null)
			{
				return this.ExecuteAction(() => this.WebService.StarBackupHistory(dataSourceName, historyId, star));
			}

			return RDMOSaveBackupResult.Error;
		}

		public void TruncateHistory(DateTime date)
		{
			this.ExecuteAction(() =>
			{
				this.WebService.TruncateHistory(date);
				return true;
			});
		}
		
		public SaveResult UpdateLogEntry3(LogEntryEntity logEntry)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.UpdateLogEntry3(ResultConverter.ToRDMOLogEntry(logEntry))));
		}

		public SaveResult UpdateLogEntry4(Guid logEntryId, DateTime endDateTime, string closePrompt)
		{
			return ResultConverter.ToSaveResult(this.ExecuteAction(() => this.WebService.UpdateLogEntry4(logEntryId, endDateTime, closePrompt)));
		}


		/// <summary>
		/// The key is built from constant pieces, so every call uses the same key. Changing any
		/// piece changes all encrypted login values.
		/// </summary>
		private static string Encrypt(string text)
		{
			return EncryptionUtils.Encrypt(text, StringUtils.Reverse("StringUtils") + "€v€ryth¡ng Is $@f€:" + StringUtils.Reverse("TextUtilities") + "x == 0 --> Take 5 Robots");
		}

		private static string GetKey()
		{
			// A GUID string has 36 characters, with hyphens at indexes 8, 13, 18 and 23.
			// Substring(1, 16) takes 16 characters, including the hyphen at 8. Substring(13, 9)
			// takes 9 characters, including the hyphens at 13 and 18. The joined key is 16 + 1 + 9
			// = 26 characters before encryption.
			string key = string.Format("{0}-{1}", Guid.NewGuid().ToString().Substring(1, 16), Guid.NewGuid().ToString().Substring(13, 9));
			return Encrypt(key);
		}

		/// <summary>
		/// If the user has canceled, returns default(T) without calling the service. Otherwise it
		/// runs the action once. On an ordinary failure it logs, waits, resets the session and runs
		/// the action a second time, whose exception is not caught.
		/// </summary>
		private T ExecuteAction<T>(ExecuteActionDelegate<T> action)
		{
			if (this.UserCanceled)
			{
				return default(T);
			}
			
			string perfName = "RDMOWebServiceClient";
			// The delegate's method name is added to the profiler label only when profiling is on,
			// so the reflection lookup costs nothing otherwise.
			if (Profiler.IsEnabled)
			{
				perfName = string.Format("{0}.{1}", perfName, ReflectionUtils.ExtractDelegateMethodName(action));
			}

			using (Profiler.BeginProfile(perfName, true, ProfilerLevel.Network))

			{
				try
				{
					return action();
				}
				catch (CacheException)
				{
					// Cancel and cache exceptions, including those thrown by the WebService
					// getter, skip logging and the retry.
					throw;
				}
				catch (CancelledException)
				{
					throw;

				}
				catch (Exception ex)
				{
					if (!this.UserCanceled)
					{
						// The match is on message text, not exception type: any exception whose
						// message contains that string goes to HandleThreadAbort, and all others
						// go to LogError.
						if (ex.Message.Contains("System.Net.WebException"))
						{
							ConnectionLogHelper.HandleThreadAbort(ex);
						}
						else
						{
							ConnectionLogHelper.LogError(ex, true);
						}
					}
					// The 300 ms pause happens even when the user has canceled; the cancel check
					// comes after it.
					System.Threading.Thread.Sleep(300);
				}

				// Re-checks cancel because it may have been set while the first call was failing;
				// in that case default(T) is returned instead of retrying.
				if (this.UserCanceled)
				{
					return default(T);
				}

				// The retried lambda reads this.WebService again, so it logs in afresh after the
				// session reset.
				this.ResetSession();
				using (Profiler.BeginProfile(perfName + ".Retry", true, ProfilerLevel.Network))
				{
					return action();
				}
			}
		}

		/// <summary>
		/// DataSource takes precedence over Cloud; with neither set, nothing happens.
		/// </summary>
		private void Login()
		{
			if (this.DataSource != null)
			{
				this.DataSource.Login();
			}
			else if (this.Cloud != null)
			{
				this.Cloud.Login();
			}
		}

		/// <summary>
		/// In data-source mode the client object is kept, and PrepareLogin replaces it once
		/// DataSource.IsLogged reads false. In cloud mode the client is dropped here before the
		/// cloud account is logged off.
		/// </summary>
		private void ResetSession()
		{
			if (this.DataSource != null)
			{
				this.DataSource.Logoff(false);
			}
			else
			{
				webService = null;
				if (this.Cloud != null)
				{
					this.Cloud.Logoff(false);
				}
			}
		}

		/// <summary>
		/// A private parameterless delegate, covariant in T, that every lambda passed to
		/// ExecuteAction converts to.
		/// </summary>
		private delegate T ExecuteActionDelegate<out T>();
	}
}

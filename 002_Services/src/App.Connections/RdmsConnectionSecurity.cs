/*
 * Adapts a remote data-source connection to the ConnectionDataSourceBase security contract. Nearly
 * every member reads state from, or forwards a call to, the RDMSConnectionDataSource that Parent
 * must be, and to its Client. Capability properties gate features on the service type, the offline
 * flag and server-version checks against version strings looked up from StringTable. Server-admin
 * rights choose between full-list client calls and the "My" or group-scoped variants for users and
 * roles, and between direct and group-mapped saves. Two fields keep state between calls: a
 * five-second cache of web user types, and a flag that stops asking the server for the logged user
 * id once that call has failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace App.Connections
{
	public class RdmsConnectionSecurity : ConnectionDataSourceBase
	{
		/// <summary>
		/// The server licence check of a user: it verifies against the vendor's licence, which this program does not
		/// hold, so every user is refused.
		/// </summary>
		public static bool CheckLicense(string userName, bool useDomainUsage, bool isAdmin)
		{
			return false;
		}

		        /// <summary>
		        /// True only when the parent is an RDMS data source whose ServerInfo carries a
		        /// non-empty domain name; a missing data source or missing ServerInfo counts as no
		        /// domain instead of throwing.
		        /// </summary>
		        public override bool HasDomainName
        {
            get 
            {
                if (ConnectionDataSource == null || ConnectionDataSource.ServerInfo == null)
                    return false;

                return !string.IsNullOrEmpty(ConnectionDataSource.ServerInfo.DomainName);
            }
        }

        		#region Variables
		/// <summary>
		/// Last result of Client.GetWebUserType, reused by GetWebUserType while younger than five
		/// seconds; null until the first fetch from the server.
		/// </summary>
		private Daldevel.RemoteDesktopManager.ServerUserType[] _userTypes;
		/// <summary>
		/// UTC time of that fetch, compared with DateTime.UtcNow to age the cache.
		/// </summary>
		private DateTime _lastCheckUserTypes;
		/// <summary>
		/// Starts true and is switched off for the life of this instance the first time the server
		/// call throws, so later calls go straight to the base implementation.
		/// </summary>
		private bool _isLoggedUserIdSupported = true;
        #endregion

        #region Properties
        /// <summary>
        /// Requires Parent to be an RDMSConnectionDataSource; otherwise ConnectionDataSource is
        /// null and this access throws NullReferenceException.
        /// </summary>
        public override String UserName
        {
            get
            {
                return ConnectionDataSource.LoggedUserName;
            }
		}

		/// <summary>
		/// Needs both a server newer than the looked-up version and a web user type of
		/// Administrator or Owner. GetWebUserType runs before the version check, and on an older
		/// server it returns only Legacy, so the result is false either way.
		/// </summary>
		public override bool HasAdminUserType
		{
			get
			{
				var types = GetWebUserType();
				return ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(526822)) && (types.Contains(ServerUserType.Administrator) || types.Contains(ServerUserType.Owner));
			}
		}

		/// <summary>
		/// Refused when offline, when the security context forbids password changes, or when no
		/// current user can be resolved; otherwise allowed except for an administrator whose name
		/// matches one particular StringTable entry.
		/// </summary>
		public override bool CanChangePassword
		{
			get
			{
				if (OfflineManager.IsOffline)
					return false;

				if (!SecurityContext.IsChangePasswordAllowed)
					return false;

				var subUser = GetUser();
				if (subUser == null)
					return false;

				// Only the user's name is lowered with ToLower (current culture), so the table
				// entry has to be lower-case already to match.
				return !(subUser.UserSecurity.ServerUserType == ServerUserType.Administrator && subUser.UserSecurity.Name.ToLower() == StringTable.Get(502834));
			}
		}

		/// <summary>
		/// This Allows* flag and the others like it are constants; no server or version check is
		/// made for them.
		/// </summary>
		public override bool AllowsUserCreation
		{
			get
			{
				return true;
			}
		}

		public override bool AllowsGroupCreation
		{
			get
			{
				return true;
			}
		}

		public override bool AllowsRoleEdit
		{
			get
			{
				return true;
			}
		}

		public override bool AllowsSubscriptions
		{
			get
			{
				return true;
			}
		}

        /// <summary>
        /// False offline or when no user resolves; otherwise the IsOwner flag of the account held
        /// by the user that GetUser builds from the login info.
        /// </summary>
        public override bool IsOwnerUser
        {
            get
            {
				if (OfflineManager.IsOffline)
					return false;

				UserEntity user = GetUser();
                if (user == null)
                    return false;

                return user.UserAccount.IsOwner;
            }
        }

        public override bool AllowsRoleCreation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Uses the same version key as SupportsUserAccounts, so the two always agree.
        /// </summary>
        public override bool SupportsServerVersion
        {
            get
            {
				return ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527134));
            }
        }

        public override bool LoginEmailEnabled
        {
            get
            {
                // Older servers give false without reading ServerInfo; on newer ones ServerInfo is
                // read with no null check.
                if (ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527161)))
                    return ConnectionDataSource.ServerInfo.LoginEmailEnabled;

                return false;
            }
        }

        public override bool CanSubscribeEvents
        {
            get
            {
                // A non-cloud service on a server not newer than the version gives false.
                // Otherwise, when ServerInfo exists with subscriptions disabled, the result is the
                // negated version check: a newer server with the feature off gives false, while a
                // cloud service on an older server still gives true. In every other case,
                // including a null ServerInfo, the result is true.
                if (ConnectionDataSource.ServiceType != RDMSServiceType.Cloud && !ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527176)))
                    return false;

                if (ConnectionDataSource.ServerInfo != null && !ConnectionDataSource.ServerInfo.EventSubscriptionEnabled)
                    return !ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527176));

                return true;
            }
        }

        public override bool AllowsUserDeletion
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsDatabaseVersion
        {
            get 
            {
                // Offline counts as supported. Online it needs login info and a non-empty server
                // version string, then a database version above 47: 47 gives false and 48 gives
                // true.
                if (OfflineManager.IsOffline)
                    return true;

                if (ConnectionDataSource.LoginInfo == null || String.IsNullOrEmpty(ConnectionDataSource.ServerVersion))
                    return false;
                
                return ConnectionDataSource.LoginInfo.DatabaseVersion > 47;
            }
        }

        public override bool SupportsUserAccounts
        {
            get
            {
				return ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527134));
            }
        }

		public override bool AllowsUserSecurityEdit
		{
			get
			{
				return true;
			}
		}

        public override bool IsOwnerAccount
        {
            get
            {
				if (OfflineManager.IsOffline)
					return false;

				UserEntity user = GetUser();
                if (user == null)
                    return false;

                return user.UserAccount.IsOwner;
            }
        }

		public override bool AllowsGroupEdit
		{
			get
			{
				return true;
			}
		}

		public override bool CanUseTwoFactor
		{
			get
			{
				// Before login this reports true without any version check; once logged in, it
				// depends on the server version.
				if (!ConnectionDataSource.IsLogged)
					return true;

				return ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527191));
			}
		}

		public override bool HasRemoteServerUsers
        {
            get
            {
                return ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527218));
            }
        }

		public override bool IsServerAdmin
		{
			get
			{
				// Gives the same answer as HasServerAdminRights.
				return HasServerAdminRights;
			}
		}

		public override bool HasServerAdminRights
		{
			get
			{
				// Online and Server services must be newer than one version, Cloud newer than
				// another; any other service type never has server-admin rights. This value picks
				// the full or scoped calls in GetRoles, GetUsers, SaveRole and SaveUser.
				if ((ConnectionDataSource.ServiceType == RDMSServiceType.Online || ConnectionDataSource.ServiceType == RDMSServiceType.Server)
					&& ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527218)))
					return true;

				if (ConnectionDataSource.ServiceType == RDMSServiceType.Cloud && ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527233)))
					return true;

				return false;
			}
		}

		public override bool AllowsLocalAccounts
		{
			get
			{
				return true;
			}
		}

		public override bool AllowsPasswordReset
		{
			get
			{
				return true;
			}
		}

		public override bool AllowsUserGroups
		{
			get
			{
				return true;
			}
		}

		protected RDMSConnectionDataSource ConnectionDataSource
		{
			get
			{
				// Null when Parent is another type; only some members check for null before using
				// it.
				return Parent as RDMSConnectionDataSource;
			}
		}
        #endregion

        #region Methods
        /// <summary>
        /// A null or empty address is invalid. A non-cloud address containing one particular
        /// StringTable substring is rejected, with an error dialog only when showMessage is true;
        /// any non-empty cloud address passes.
        /// </summary>
        public static bool ValidateServerAddressKeepPortAndUserName(string serverAddress, bool isCloudConnection, bool showMessage)
        {
            if (string.IsNullOrEmpty(serverAddress))
                return false;

            if (!isCloudConnection)
            {
                if (serverAddress.Contains(StringTable.Get(6228)))
				{
                    if (showMessage)
                        AppServices.Dialogs.ShowError(ErrorMessages.TheUserNameIsInvalidUseTheWindowsAuthentication, false);
                    return false;
				}
            }

            return true;
        }

        /// <summary>
        /// Offline, or with no RDMS parent, returns false without contacting the server.
        /// </summary>
        public override bool Login(string userName, string password)
        {
            if (OfflineManager.IsOffline)
                return false;

			if (ConnectionDataSource == null)
				return false;

			bool result = ConnectionDataSource.Client.Login(userName, password) == SaveResult.Successful;

			if (result)
			{
				// After a successful login, each queued-action data-source entry whose ID matches
				// Parent causes the password to be stored on Parent itself, not on the entry,
				// unless Parent prompts for its password.
				foreach (var item in AppConfig.ActionQueueSettings.DataSources)
				{
					if (item.ID == Parent.ID)
					{
						var dataSource = Parent as RDMSConnectionDataSource;
						if (dataSource != null)
						{
							if (!dataSource.PromptForPassword)
							{
								dataSource.Password = password;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Loads the existing settings or starts fresh ones, stamps the security provider name and
		/// configuration, maps the selected connections and sends both to the server; the result is
		/// true only on Successful.
		/// </summary>
		public override bool Register(IConnectionSerializer dataSource, ConnectionSecurity securityProvider, Connection[] selectedConnections)
		{
			if (ConnectionDataSource == null || securityProvider == null)
				return false;

			try
			{
				var setting = ConnectionDataSource.LoadDataSourceSettings();
				if (setting == null)
					setting = new DataSourceSettings();

				bool register = dataSource.IsRegistered((DataSourceNode)Parent, securityProvider);

				setting.SecurityProviderName = dataSource.SecurityProviderName;
				setting.SecurityProviderSettings = securityProvider.Configuration;

				RDMOConnectionInfo[] connections = RdmoMapper.CreateConnectionInfos(Parent, selectedConnections, dataSource);
				SaveInfoEntity saveInfo = ConnectionDataSource.Client.Register(connections, RdmoMapper.ToDataSourceSettings(setting));
				return saveInfo.Result == SaveResult.Successful;
			}
			catch (Exception ex)
			{
				// Any exception is shown with its full text in an error dialog and reported as
				// false.
				AppServices.Dialogs.ShowError(ex.ToString(), false);
				return false;
			}
		}

		/// <summary>
		/// This wrapper and the similar ones below pass straight through to the client and map only
		/// SaveResult.Successful to true; exceptions from the client propagate.
		/// </summary>
		public override bool UpdateUserTheme(Guid userId, Guid? themeId)
		{
			return ConnectionDataSource.Client.UpdateUserTheme(userId, themeId) == SaveResult.Successful;
		}

		public override bool DeleteEmailLogin(Guid id)
		{
			return ConnectionDataSource.Client.DeleteEmailLogin(id) == SaveResult.Successful;
		}

		public override bool DeleteSetting(int id)
		{
			return ConnectionDataSource.Client.DeleteSetting(id) == SaveResult.Successful;
		}

		/// <summary>
		/// Roles are deleted by their UserAccount ID, users by their UserSecurity ID.
		/// </summary>
		public override bool DeleteRole(RoleEntity role)
		{
			return ConnectionDataSource.Client.DeleteRole(role.UserAccount.ID) == SaveResult.Successful;
		}

		public override bool DeleteUser(UserEntity user)
		{
			return ConnectionDataSource.Client.DeleteUser(user.UserSecurity.ID) == SaveResult.Successful;
		}

		public override bool DeleteHistory(int id)
		{
			return ConnectionDataSource.Client.DeleteHistory(id) == SaveResult.Successful;
		}

		/// <summary>
		/// After the first exception the fallback is used permanently for this instance, so even a
		/// passing failure disables the server call.
		/// </summary>
		public override string GetConnectionCurrentLoggedUserIDAsString()
		{
			if (!_isLoggedUserIdSupported)
				return base.GetConnectionCurrentLoggedUserIDAsString();
			try
			{
				return ConnectionDataSource.Client.GetConnectionCurrentLoggedUserIDAsString();
			}
			catch (Exception)
			{
				_isLoggedUserIdSupported = false;
				return base.GetConnectionCurrentLoggedUserIDAsString();
			}
		}

		public override GroupInfoHistoryEntity[] GetGroupHistory(Guid id)
		{
			return ConnectionDataSource.Client.GetGroupHistory(id);
		}

		public override String GetHistory(int id)
		{
			return ConnectionDataSource.Client.GetHistory(id);
		}

		/// <summary>
		/// Merges the server's groups for noGroupValue with the groups reached through the matching
		/// user's role groups; on a duplicate ID the server's entry wins.
		/// </summary>
		public override DataTable GetGroupList(Guid noGroupValue)
		{
            RDMOGroupInfo[] groups = ConnectionDataSource.Client.GetGroups(noGroupValue);
            RDMOGroupInfo[] uvw = PopulateVirtualGroups(noGroupValue);
            return RdmoMapper.ToDataTable(UnionRDMOGroupInfos(groups, uvw));
		}

        public override DataTable GetGroupList()
        {
            RDMOGroupInfo[] groups = ConnectionDataSource.Client.GetGroups();
            return RdmoMapper.ToDataTable(groups);
        }

		public override String GetModifiedLoggedUserName()
		{
            return ConnectionDataSource.Client.GetModifiedLoggedUserName();
		}

		public override String GetModifiedUserName()
		{
            return ConnectionDataSource.Client.GetModifiedUserName();
        }

        /// <summary>
        /// With appendDefault, an entry with an empty Guid, the default label and minimum dates is
        /// added at the end of the server list.
        /// </summary>
        public override RepositoryEntity[] GetRepositories(bool appendDefault = false)
		{
			var result = ConnectionDataSource.Client.GetRepositories();

            if (appendDefault)
            {
                List<RepositoryEntity> tempResult = result.ToList();
                tempResult.Add(new RepositoryEntity(){ID = Guid.Empty, Name = Labels.lblDefault, CreationDate = DateTime.MinValue, ModifiedDate = DateTime.MinValue, ModifiedLoggedUserName = StringTable.Get(68706), ModifiedUserName = StringTable.Get(68706)});
                return tempResult.ToArray();
            }

            return result;
		}

		public override RepositoryEntity GetRepository(String repositoryID)
		{
			// A non-GUID id returns null instead of reaching the Guid constructor, which would
			// throw.
			if (StringUtils.IsGuid(repositoryID) == false)
				return null;

			return ConnectionDataSource.Client.GetRepository(new Guid(repositoryID));
		}

		public override RoleEntity[] GetRoles()
		{
			// Without server-admin rights, only the caller's own roles come back, mapped from the
			// client's "my roles" result.
			if (HasServerAdminRights == false)
			{
				return RdmoMapper.ToRoleEntities(ConnectionDataSource.Client.GetMyRoles());
			}

			return ConnectionDataSource.Client.GetRoles();
		}

		public override SubscriptionEntity[] GetSubscriptions(Guid groupID)
		{
			return ConnectionDataSource.Client.GetSubscriptions(groupID);
		}

		/// <summary>
		/// Returns null both when two-factor is unavailable and when the server call throws.
		/// </summary>
		public override TwoFactorInfo GetTwoFactorAuthenticationEmailInfo(Guid tfaSessionId)
		{
			if (CanUseTwoFactor == false)
				return null;

			try
			{
				return ConnectionDataSource.Client.GetTwoFactorEmailInfo(tfaSessionId.ToString());
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Unlike the session-id overload, this one checks the version only after login and does
		/// not catch client exceptions.
		/// </summary>
		public override TwoFactorInfo GetTwoFactorAuthenticationEmailInfo(string login)
		{
			if (ConnectionDataSource.IsLogged && CanUseTwoFactor == false)
				return null;

			return ConnectionDataSource.Client.GetTwoFactorEmailInfoByLogin(login);
		}

		public override WebServerInfo GetWebServerInfo()
		{
			return ConnectionDataSource.Client.GetWebServerInfo();
		}

		/// <summary>
		/// Returns null with no RDMS parent. When login info is missing, the proxy check runs: a
		/// valid proxy returns null at once, otherwise LoginInfo is checked a second time.
		/// </summary>
		public override UserEntity GetUser()
		{
			if (ConnectionDataSource ==null)
			    return null;

			if(ConnectionDataSource.LoginInfo == null)
			{
				if (ConnectionDataSource.Client.GetIsWebCommunicationProxyValid())
				{
					return null;
				}
			}

			if(ConnectionDataSource.LoginInfo == null)
				return null;

			// A full User is returned as a Clone() rather than as the cached instance; if there is
			// none, the lighter UserInfo is mapped instead.
			if(ConnectionDataSource.LoginInfo.User != null)
				return (UserEntity)ConnectionDataSource.LoginInfo.User.Clone();

			if (ConnectionDataSource.LoginInfo.UserInfo == null)
			    return null;

		    return RdmoMapper.ToUserEntity(ConnectionDataSource.LoginInfo.UserInfo);
		}

		public override UserEntity GetUser(Guid id)
		{
			// Newer servers answer directly. Older ones load the user list (scoped by admin rights
			// through GetUsers), search it by UserSecurity.ID and return null when the id is
			// absent.
			if (ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527260)))
				return ConnectionDataSource.Client.GetUser(id);

			return GetUsers().FirstOrDefault(x => x.UserSecurity.ID == id);
		}

		public override Guid[] GetGroupsAndChildrenForUser(Guid id)
		{
			return ConnectionDataSource.Client.GetGroupsAndChildrenForUser(id);
		}

		public override UserInfoHistoryEntity[] GetUserHistory(Guid id)
		{
			return ConnectionDataSource.Client.GetUserHistory(id);
		}

		public override String GetUserLogin(int userID)
		{
			return ConnectionDataSource.Client.GetUserLogin(userID);
		}

		public override UserEntity[] GetUsers()
		{
			// Without server-admin rights, only the users visible to the caller are returned,
			// mapped from the client's "my users" result.
			if (HasServerAdminRights == false)
			{
				return RdmoMapper.ToUserEntities(ConnectionDataSource.Client.GetMyUsers());
			}

			return ConnectionDataSource.Client.GetUsers();
		}

		public override string[] GetIndexedData()
		{
			return ConnectionDataSource.Client.GetIndexedData();
		}

		public override bool IsOnlineConnectionGroup(Guid dataSourceId)
		{
			return ConnectionDataSource.Client.IsOnlineConnectionGroup(dataSourceId);
		}

		public override bool IsUserLogged(UserEntity user, string password)
		{
			return ConnectionDataSource.Client.IsUserLogged(user, password);
		}

		public override SaveDataRowResult SaveConnections(ConnectionInfo2 connectionInfo)
		{
			// HasRecord is read before the save; after a successful save, true gives CreateSuccess
			// and false gives Successful, and any other SaveResult gives Fail.
			var hasRecord = SecurityContext.HasRecord(connectionInfo);
			var result = ConnectionDataSource.Client.SaveConnections(connectionInfo.Connections, RdmoMapper.ToGroupInfo(connectionInfo));

			if (result == SaveResult.Successful)
			{
				if (hasRecord)
					return SaveDataRowResult.CreateSuccess;
				return SaveDataRowResult.Successful;
			}
			

			return SaveDataRowResult.Fail;
		}

        public override bool UpdateUserInfo(string val)
        {
            // Returns false without contacting the server when no user-info id is known.
            if(SecurityContext.UserInfoID.HasValue == false)
            {
                return false;
            }

            ConnectionDataSource.Client.UpdateUserInfo(val);

            return true;
        }

        public override SaveDataRowResult SaveConnectionsRepository(RepositoryEntity rep)
		{
			// A name clash with another repository for the user shows an error and fails before
			// any server call; HasRepositoryById, read before the save, picks CreateSuccess over
			// Successful.
			var exitsByName = SecurityContext.HasRepositoryForUser(rep.Name, rep.ID, SecurityContext.DefaultDataSource);
			if (exitsByName == true)
			{
				AppServices.Dialogs.ShowError(ErrorMessages.TheRepositoryAlreadyExists, false);
				return SaveDataRowResult.Fail;
			}

			var isCreate = SecurityContext.HasRepositoryById(rep.ID, SecurityContext.DefaultDataSource);
			var result = ConnectionDataSource.Client.SaveConnectionsRepository(rep);

			if (result == SaveResult.Successful)
			{
				if (isCreate)
					return SaveDataRowResult.CreateSuccess;
				return SaveDataRowResult.Successful;
			}
			

			return SaveDataRowResult.Fail;
		}

        /// <summary>
        /// Save roles
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public override SaveDataRowResult SaveRole(RoleEntity role, Guid[] groups)
		{
			var hasRole = SecurityContext.HasRole(role);

            SaveResult result;

            // Admins send the role entity with its Groups set to the group ids as strings, so
            // groups must be non-null on this path; other users send a group-scoped role info
            // built by the mapper.
            if (HasServerAdminRights)
            {
	            role.Groups = groups.Select(x => x.ToString()).ToArray();
				result = ConnectionDataSource.Client.SaveRole(role);
			}
			else
            {
                var roleForGroup = RdmoMapper.ToRoleInfo(role, groups);
				result = ConnectionDataSource.Client.SaveRole(roleForGroup);
            }


			if (result == SaveResult.Successful)
			{
				if (hasRole)
					return SaveDataRowResult.CreateSuccess;
				return SaveDataRowResult.Successful;
			}

			return SaveDataRowResult.Fail;
		}

		public override Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoItem[] SaveSettings(SubscriptionEntity[] selectedSubscriptions)
		{
			return ConnectionDataSource.Client.SaveSettings(selectedSubscriptions);
		}

		/// <summary>
		/// Save TwoFactorAuthenticationEmail
		/// </summary>
		/// <param name="assistantPassword"></param>
		/// <param name="tfaInfo"></param>
		/// <returns></returns>
		public override bool SaveTwoFactorAuthenticationEmail(string assistantPassword, TwoFactorInfo tfaInfo)
		{
			if (CanUseTwoFactor == false)
				return false;

			// This check uses the data source's own IsOffline flag, not OfflineManager.
			if (ConnectionDataSource.IsOffline)
				return false;

			return (ConnectionDataSource.Client.SaveTwoFactorAuthenticationEmail(assistantPassword, tfaInfo) == SaveResult.Successful);
		}

		/// <summary>
		/// Save Users
		/// </summary>
		/// <param name="user"></param>
		/// <param name="isNew"></param>
		/// <param name="newPassword"></param>
		/// <param name="securityPermissions"></param>
		/// <param name="groups"></param>
		/// <returns></returns>
		public override SaveDataRowResult SaveUser(UserEntity user, bool isNew, string newPassword, ConnectionDataSourceBase.SharingMode securityPermissions, Guid[] groups)
		{
			// A null groups array becomes an empty one, so both branches get a valid array.
			if(groups == null)
				groups = new System.Guid[0];

			SaveResult saveResult;

			// Admin path: new users are added, and existing users are sent through ChangePassword
			// with the whole entity. Non-admin path: the group-scoped add or save is used with a
			// mapped user info.
			if (HasServerAdminRights)
            {
				user.Groups = groups.Select(x => x.ToString()).ToArray();
				//new User informations
				if (isNew)
					saveResult = ConnectionDataSource.Client.AddUser(user);
				else
					saveResult = ConnectionDataSource.Client.ChangePassword(user, newPassword);
			}
			else
            {
				saveResult = isNew
						? ConnectionDataSource.Client.AddUserUsingGroups(RdmoMapper.ToUserInfo(user, groups))
						: ConnectionDataSource.Client.SaveUserForGroup(RdmoMapper.ToUserInfo(user, groups), newPassword);
			}

			if (saveResult == SaveResult.Successful)
			{
				// A new user gives CreateSuccess and an edited user gives Successful; a duplicate
				// login email gets its own error message.
				return isNew ? SaveDataRowResult.CreateSuccess : SaveDataRowResult.Successful;
			}
			
			if(saveResult == SaveResult.DuplicateLoginEmail)
			{
				AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveUserDuplicateLoginEmail, false);
				return SaveDataRowResult.Fail;
			}
			
			// The message adds the formatted result text and, unless the selected data source
			// string equals one particular StringTable entry, the raw enum name between two more
			// table strings.
			AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveTheUser + EnumFormatter.GetResultErrorText<SaveResult>(saveResult) + (EnumFormatter.SelectedDatasources == StringTable.Get(25269) ? string.Empty : StringTable.Get(527275) + saveResult + StringTable.Get(527280)), false);
				
			return SaveDataRowResult.Fail;
		}

		public override void CleanVaultCache()
		{
			// The cast requires SecurityContext.CustomSecurity to derive from CustomSecurityBase;
			// otherwise it throws InvalidCastException.
			ConnectionDataSource.Client.CleanVaultCache(((CustomSecurityBase)SecurityContext.CustomSecurity).UserSettingsValue);
		}

		/// <summary>
		/// Changes only the cached login info in memory, with no server call: the full User when
		/// present, else the UserInfo. Nothing happens when the parent or the login info is
		/// missing.
		/// </summary>
		public override void UpdateUserConnectionOverrides(string strVal)
		{
			if (ConnectionDataSource == null)
				return;

			if (ConnectionDataSource.LoginInfo == null)
				return;

			if (ConnectionDataSource.LoginInfo.User != null)
			{
				ConnectionDataSource.LoginInfo.User.UserAccount.ConnectionOverrides = strVal;
				return;
			}

			if (ConnectionDataSource.LoginInfo.UserInfo == null)
				return;

			ConnectionDataSource.LoginInfo.UserInfo.ConnectionOverrides = strVal;
		}

		public override void UpdateUserNotificationBarAsViewed(string notificationBarId, bool dismiss)
		{
			this.ConnectionDataSource.Client.UpdateUserNotificationBarAsViewed(notificationBarId, dismiss);
		}

		public override ServerUserType[] GetWebUserType()
		{
			// Older servers always report Legacy without contacting the server.
			if (ConnectionDataSource.IsServerVersionNewerThan(StringTable.Get(527218)) == false)
				return new[] { ServerUserType.Legacy };

			if (_userTypes != null)
			{
				// Example: a fetch at t=0 serves every call until just under t=5 s; a call at t=5
				// s fetches again.
				if ((DateTime.UtcNow - _lastCheckUserTypes).TotalMilliseconds < 5000)
				{
					return _userTypes;
				}
			}

			_userTypes = ConnectionDataSource.Client.GetWebUserType();
			_lastCheckUserTypes = DateTime.UtcNow;//valide only for 5 s

			return _userTypes;
		}

		public override SaveDataRowResult DeleteMessages(string[] messagesId)
		{
			var result = ConnectionDataSource.Client.DeleteMessages(messagesId);
			// On this path success maps to CreateSuccess, not Successful.
			if (result == SaveResult.Successful)
				return SaveDataRowResult.CreateSuccess;
			return SaveDataRowResult.Fail;
		}

		public override bool ResendEmailRegistration(UserEntity user)
		{
			try
			{
				return ConnectionDataSource.Client.ResendEmailRegistration(user) == SaveResult.Successful;
			}
			catch (Exception)
			{
				// Client exceptions are swallowed and reported as false.
				return false;
			}
		}

		public override bool ValidateRepository(SecurityInfo securityInfo)
		{
			// Prompts only when the settings demand the offline password every time; otherwise
			// validation passes.
			if (ConnectionHelper.Settings.PromptForOfflinePassword != PromptForOfflinePassword.Always) return true;

			// Allows up to three attempts: each entered password is hashed with
			// SecurityContext.HashString and compared with the stored offline hash. Cancelling
			// stops at once, and three wrong entries return false.
			for (int i = 0; i < 3; i++)
			{
				CredentialResult credential = AppServices.Dialogs.PromptForPasswordBoxCredential(securityInfo.OfflineUser, string.Empty, true);
				if (credential.Canceled)
					return false;

				var offlineHash = SecurityContext.HashString(credential.Password);
				if (securityInfo.OfflineHash == offlineHash)
					return true;
			}

			return false;
		}

		public override bool ValidateServerAddress(string serverAddress, bool isCloudConnection, bool showMessage)
		{
			return ValidateServerAddressKeepPortAndUserName(serverAddress, isCloudConnection, showMessage);
		}

		/// <summary>
		/// Keeps every element of a in order, then appends each element of b whose ID is not yet
		/// present, which also drops repeats inside b. Example: a={1,2}, b={2,3,3} gives {1,2,3}.
		/// </summary>
		private Daldevel.RemoteDesktopManager.Business.Entities.RDMOGroupInfo[] UnionRDMOGroupInfos(IEnumerable<RDMOGroupInfo> a, IEnumerable<RDMOGroupInfo> b)
        {
            var result = new List<RDMOGroupInfo>(a);
            foreach (var node in b)
            {
	            if (result.Exists(x => x.ID == node.ID))
		            continue;
                result.Add(node);
            }
            return result.ToArray();
        }
    
        /// <summary>
        /// Resolves a user by noGroupValue, returning empty when there is no user or the user has
        /// no role groups.
        /// </summary>
        private Daldevel.RemoteDesktopManager.Business.Entities.RDMOGroupInfo[] PopulateVirtualGroups(Guid noGroupValue)
        {
            var user = GetUser(noGroupValue);
            if (user == null)
                return new RDMOGroupInfo[0];

            if (ArrayUtils.IsNullOrEmpty(user.RoleGroups))
                return new RDMOGroupInfo[0];

            var groups = ConnectionDataSource.Client.GetGroups();

            // Keeps the server groups whose ID text matches a role-group entry ignoring case, so
            // upper- and lower-case GUID strings both match.
            return groups.Where(x => user.RoleGroups.Any(id => string.Equals(id,x.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))).ToArray();
        }

#endregion
    }
}

/*
 * Adapts a parent data source of type RDMOConnectionDataSource to the ConnectionDataSourceBase
 * contract, forwarding user, group, password, security-provider and override work to that data
 * source's client. Nearly every member reaches the server through RdmoDataSource, which casts
 * Parent, so Parent must already be that type before any member is used. Several members first
 * check OfflineManager.IsOnlineRequested and return false while it is set. Server results are
 * compared with a Success value and turned into booleans or SaveDataRowResult values, and some
 * failures are shown to the user through AppServices.Dialogs.
 */
namespace App.Connections
{
    /// <summary>
    /// Holds no server state of its own beyond two flags; the session, login info and client all
    /// live on the parent data source.
    /// </summary>
    public class RdmoDataSourceProxy : ConnectionDataSourceBase
    {
        /// <summary>
        /// Backing field for DataSourceAllowSharing, which is also what AllowSharing reports; the
        /// attribute hides it from debugger variable windows, so inspect the property instead.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool dataSourceAllowSharing;
        /// <summary>
        /// Starts true and is cleared by the first exception from the server's overrides-hash call;
        /// from then on GetOverridesHash uses the base implementation for the rest of this
        /// instance's life.
        /// </summary>
        private bool overridesHashSupported = true;

        public RdmoDataSourceProxy()
        {
        }

        public override string LoginUserName
        {
            get
            {
                // Read straight from the parent data source on each access, so it reflects
                // whatever user that data source currently holds.
                var userName = this.RdmoDataSource.UserName;

                return userName;
            }
        }

        /// <summary>
        /// Excluded from XmlSerializer output, so the value is not written out and a deserialized
        /// instance starts with the field's default of false.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DataSourceAllowSharing
        {
            get
            {
                return this.dataSourceAllowSharing;
            }
            set
            {
                this.dataSourceAllowSharing = value;
            }
        }

        public override bool IsEditable
        {
            get
            {
                // Editing is reported as unavailable whenever an online state is requested, and
                // allowed otherwise; no other condition is checked.
                var isOnlineRequested = OfflineManager.IsOnlineRequested;
                if (isOnlineRequested)
                {
                    return false;
                }

                return true;
            }
        }

        public override bool SupportsGroups
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsUsers
        {
            get
            {
                return true;
            }
        }

        public override bool IsCurrentUserOwner
        {
            get
            {
                // A null LoginInfo means no session details are available, so ownership is
                // reported as false instead of dereferencing it; when LoginInfo is present, its
                // UserInfo is read without a null check.
                var hasNoLoginInfo = (this.RdmoDataSource.LoginInfo == null);
                if (hasNoLoginInfo)
                {
                    return false;
                }

                var isOwner = this.RdmoDataSource.LoginInfo.UserInfo.IsOwner;

                return isOwner;
            }
        }

        public override bool SupportsSecurityProviders
        {
            get
            {
                return true;
            }
        }

        public override bool IsUserLimitReached
        {
            get
            {
                // Asks the client on every read, with no caching, so each access may cost a server
                // round trip.
                var isMaximumUserReached = this.RdmoDataSource.Client.IsMaximumUserReached();

                return isMaximumUserReached;
            }
        }

        public override bool SupportsConnectionOverrides
        {
            get
            {
                return true;
            }
        }

        public override bool IsPrivateVaultFileBased
        {
            get
            {
                // Example: with no online request, LoginInfo present, connection type Password and
                // FileName "vault.dat", the result is true; the same with an empty FileName, a
                // missing LoginInfo or any other connection type gives false.
                bool isFileBased;
                var isOnlineRequested = OfflineManager.IsOnlineRequested;
                if (isOnlineRequested)
                {
                    isFileBased = false;
                }
                else
                {
                    var hasLoginInfo = (this.RdmoDataSource.LoginInfo != null);
                    var vaultConnectionType = this.RdmoDataSource.PrivateVaultConnectionType;
                    var isPasswordVault = (vaultConnectionType == Daldevel.RemoteDesktopManager.PrivateVaultConnectionType.Password);

                    if (hasLoginInfo && isPasswordVault)
                    {
                        var hasNoFileName = string.IsNullOrEmpty(this.RdmoDataSource.FileName);

                        isFileBased = !hasNoFileName;
                    }
                    else
                    {
                        isFileBased = false;
                    }
                }

                return isFileBased;
            }
        }

        public override bool AllowSharing
        {
            get
            {
                var allowSharing = this.DataSourceAllowSharing;

                return allowSharing;
            }
        }

        public override bool IsOwner
        {
            get
            {
                var hasNoLoginInfo = (this.RdmoDataSource.LoginInfo == null);
                if (hasNoLoginInfo)
                {
                    return false;
                }

                var isOwner = this.RdmoDataSource.LoginInfo.UserInfo.IsOwner;

                return isOwner;
            }
        }

        public override bool IsOfflineCapable
        {
            get
            {
                return false;
            }
        }

        protected Daldevel.RemoteDesktopManager.Business.DataSources.RDMOConnectionDataSource RdmoDataSource
        {
            get
            {
                // The as-cast yields null when Parent is null or of another type, and callers that
                // dereference the result will then throw.
                var dataSource = this.Parent as Daldevel.RemoteDesktopManager.Business.DataSources.RDMOConnectionDataSource;

                return dataSource;
            }
        }

        protected Daldevel.RemoteDesktopManager.RDMOProxy.IRDMOClient Client
        {
            get
            {
                // Unlike most members, which use RdmoDataSource.Client directly, this accessor
                // returns null when the parent is missing or of another type.
                var hasNoDataSource = (this.RdmoDataSource == null);
                if (hasNoDataSource)
                {
                    return null;
                }

                var client = this.RdmoDataSource.Client;

                return client;
            }
        }

        public override bool UpdatePassword(string oldPassword, string newPassword)
        {
            var isOnlineRequested = OfflineManager.IsOnlineRequested;
            if (isOnlineRequested)
            {
                return false;
            }

            // Goes through the Client accessor, which is null when Parent is not the expected data
            // source type.
            var changeResult = this.Client.ChangePassword(oldPassword, newPassword);
            // The client's change result is mapped onto the save-result enum so that a single
            // comparison decides success.
            var saveResult = ResultConverter.ToRdmoSaveResult(changeResult);
            var success = (saveResult == Daldevel.RemoteDesktopManager.RDMOSaveResult.Success);
            if (success)
            {
                // After a successful change, the parent's stored password is replaced only if the
                // parent's ID appears among the action-queue data sources and that data source
                // does not prompt for its password; each further matching entry just assigns the
                // same value again.
                var dataSources = AppConfig.ActionQueueSettings.DataSources;

                foreach (var dataSource in dataSources)
                {
                    var dataSourceId = dataSource.ID;
                    var parentId = this.Parent.ID;
                    if (dataSourceId != parentId)
                    {
                        continue;
                    }

                    var rdmoDataSource = this.Parent as Daldevel.RemoteDesktopManager.Business.DataSources.RDMOConnectionDataSource;
                    if (rdmoDataSource != null && !rdmoDataSource.PromptForPassword)
                    {
                        rdmoDataSource.Password = newPassword;
                    }
                }
            }

            return success;
        }

        public override bool ChangeSecurityProvider(IConnectionSerializer serializer, ConnectionSecurity security, Daldevel.RemoteDesktopManager.Business.Connection[] connections)
        {
            // Fails with false, without touching the server, when the parent is not the expected
            // type or no security is given.
            var rdmoDataSource = this.Parent as Daldevel.RemoteDesktopManager.Business.DataSources.RDMOConnectionDataSource;
            if (rdmoDataSource == null || security == null)
            {
                return false;
            }

            try
            {
                // When nothing is stored yet, a fresh settings object is used so the provider
                // fields below can still be filled in.
                var settings = rdmoDataSource.LoadDataSourceSettings();
                if (settings == null)
                { settings = new Daldevel.RemoteDesktopManager.Business.DataSourceSettings(); }

                var applied = serializer.ApplySecurity((DataSourceNode)this.Parent, security);
                // The provider name and configuration are recorded in settings, and the
                // connections are converted with the same serializer, so that the settings and the
                // connections go to the server in a single ChangeSecurityProvider call.
                settings.SecurityProviderName = serializer.ProviderName;
                settings.SecurityProviderSettings = security.Configuration;
                var connectionInfos = Daldevel.RemoteDesktopManager.Business.DataSources.RDMOConnectionDataSource.ConvertToConnectionInfos(this.Parent, connections, serializer);
                var saveInfo = rdmoDataSource.Client.ChangeSecurityProvider(connectionInfos, Daldevel.RemoteDesktopManager.Business.DataSources.RDMOConnectionDataSource.ConvertToSettingsEntity(settings));

                var result = saveInfo.Result;
                var success = (result == Daldevel.RemoteDesktopManager.SaveResult.Success);

                return success;
            }
            catch (System.Exception ex)
            {
                AppServices.Dialogs.ShowError(ex.ToString(), false);
            }

            return false;
        }

        public override bool DeleteGroup(System.Guid groupId)
        {
            var result = this.RdmoDataSource.Client.DeleteGroupInfo(groupId);
            var success = (result == Daldevel.RemoteDesktopManager.SaveResult.Success);

            return success;
        }

        public override bool DeleteUser(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user)
        {
            // The server key for the user is UserSecurity.ID.
            var userId = user.UserSecurity.ID;
            var result = this.RdmoDataSource.Client.DeleteUserInfo(userId);
            var success = (result == Daldevel.RemoteDesktopManager.SaveResult.Success);

            return success;
        }

        public override string GetOverridesHash()
        {
            // Once the server call has failed, it is not tried again; the base hash is returned
            // directly.
            var hashSupported = this.overridesHashSupported;
            if (!hashSupported)
            {
                var defaultHash = base.GetOverridesHash();

                return defaultHash;
            }

            try
            {
                var hash = this.RdmoDataSource.Client.GetConnectionOverridesHash();

                return hash;
            }
            catch
            {
                // The failure is remembered before falling back so that later calls skip the
                // server entirely.
                this.overridesHashSupported = false;
                var baseHash = base.GetOverridesHash();
                return baseHash;
            }
        }

        public override System.Data.DataTable GetGroupsForUser(System.Guid userId)
        {
            // Group infos are returned as a DataTable built by DataTableConverter; GetGroups below
            // does the same for all groups.
            var groupInfos = this.RdmoDataSource.Client.GetGroupInfosByUserInfoId(userId);

            var table = DataTableConverter.ToDataTable(groupInfos);

            return table;
        }

        public override System.Data.DataTable GetGroups()
        {
            var groupInfos = this.RdmoDataSource.Client.GetGroupInfos();

            var table = DataTableConverter.ToDataTable(groupInfos);

            return table;
        }

        public override Daldevel.RemoteDesktopManager.Business.Entities.UserEntity GetCurrentUser()
        {
            // The result is null whenever LoginInfo is null: the inner check returns early when
            // the client is also missing, and the second check covers the case where a client
            // exists; otherwise the logged-in UserInfo is converted to a UserEntity.
            var hasNoLoginInfo = (this.RdmoDataSource.LoginInfo == null);
            if (hasNoLoginInfo)
            {
                var hasNoClient = (this.RdmoDataSource.Client == null);
                if (hasNoClient)
                {
                    return null;
                }
            }

            if (this.RdmoDataSource.LoginInfo == null)
            {
                return null;
            }

            var userInfo = this.RdmoDataSource.LoginInfo.UserInfo;
            var user = DataTableConverter.ToUserEntity(userInfo);

            return user;
        }

        public override Daldevel.RemoteDesktopManager.Business.Entities.UserEntity GetUser(System.Guid userId)
        {
            // The client returns UserEntity objects directly, so this and the next two methods
            // pass its results through unchanged.
            var user = this.RdmoDataSource.Client.GetUser(userId);

            return user;
        }

        public override System.Guid[] GetUserGroupIds(System.Guid userId)
        {
            var groupIds = this.RdmoDataSource.Client.GetUserGroupInfos(userId);

            return groupIds;
        }

        public override Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] GetUsers()
        {
            var users = this.RdmoDataSource.Client.GetUsers();

            return users;
        }

        public override Daldevel.RemoteDesktopManager.SaveDataRowResult SaveGroup(ConnectionInfo2 group)
        {
            // Whether the group already has a record is captured before saving; on success an
            // existing group yields SavedInDataSource and a new one Success, while any other
            // server result yields Failed.
            var hasRecord = SecurityContext.HasRecord(group);
            var groupId = group.Id;
            var groupInfo = DataTableConverter.ToRdmoGroupInfo(group);
            var result = this.RdmoDataSource.Client.SaveGroupInfo(groupId.ToString(), groupInfo);
            var success = (result == Daldevel.RemoteDesktopManager.SaveResult.Success);
            if (success)
            {
                if (hasRecord)
                {
                    return Daldevel.RemoteDesktopManager.SaveDataRowResult.SavedInDataSource;
                }

                return Daldevel.RemoteDesktopManager.SaveDataRowResult.Success;
            }

            return Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed;
        }

        public override Daldevel.RemoteDesktopManager.SaveDataRowResult SaveUser(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user, bool isExisting, string password, ConnectionDataSourceBase.SharingMode sharingMode, System.Guid[] groupIds)
        {
            // The group GUIDs are turned into their default string form and replace user.Groups
            // before the save; groupIds must not be null, because Enumerable.Select throws on a
            // null source.
            var groupNames = System.Linq.Enumerable.Select<System.Guid, string>(groupIds, id => id.ToString());

            var groups = System.Linq.Enumerable.ToArray<string>(groupNames);
            user.Groups = groups;

            var result = this.RdmoDataSource.Client.SaveUser(user);
            var success = (result == Daldevel.RemoteDesktopManager.SaveResult.Success);
            if (success)
            {
                // On success, isExisting picks SavedInDataSource and a new user gets Success, the
                // same mapping SaveGroup uses.
                if (isExisting)
                {
                    return Daldevel.RemoteDesktopManager.SaveDataRowResult.SavedInDataSource;
                }

                return Daldevel.RemoteDesktopManager.SaveDataRowResult.Success;
            }

            var message = ErrorMessages.UnableToSaveTheUser;
            // The server's result value is appended to the message text, so the dialog shows which
            // non-success result came back.
            AppServices.Dialogs.ShowError(message + result, false);

            return Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed;
        }

        public override void SaveSettings()
        {
            var customSecurity = SecurityContext.CustomSecurity;
            // Requires SecurityContext.CustomSecurity to be a CustomSecurityBase; any other type
            // makes the cast throw before anything is sent.
            var userSettings = ((CustomSecurityBase)customSecurity).UserSettingsValue;
            this.RdmoDataSource.Client.SaveUserSettings(userSettings);
        }

        public override void SetConnectionOverrides(string connectionOverrides)
        {
            // Only the cached UserInfo is updated and no client call is made; when there is no
            // LoginInfo the value is dropped.
            var hasNoLoginInfo = (this.RdmoDataSource.LoginInfo == null);
            if (hasNoLoginInfo)
            {
                return;
            }

            this.RdmoDataSource.LoginInfo.UserInfo.ConnectionOverrides = connectionOverrides;
        }

        public override Daldevel.RemoteDesktopManager.ServerUserType[] GetServerUserTypes()
        {
            // Only the DataSource user type is offered for this kind of connection.
            var userTypes = new Daldevel.RemoteDesktopManager.ServerUserType[] { Daldevel.RemoteDesktopManager.ServerUserType.DataSource };
            return userTypes;
        }

        public override bool ValidateOfflinePassword(Daldevel.RemoteDesktopManager.Business.SecurityInfo securityInfo)
        {
            var settings = ConnectionHelper.Settings;
            var promptMode = settings.PromptForOfflinePassword;
            // Any prompt mode other than Always skips validation and accepts the caller.
            if (promptMode != Daldevel.RemoteDesktopManager.PromptForOfflinePassword.Always)
            {
                return true;
            }

            if (securityInfo == null)
            {
                return false;
            }

            // Allows up to three attempts: a wrong, wrong, right sequence returns true on the
            // third prompt, three wrong entries return false, and cancelling at any prompt returns
            // false at once.
            for (var i = 0; i < 3; i++)
            {
                var promptResult = AppServices.Dialogs.PromptForPassword(securityInfo.OfflineUser, string.Empty, true);
                if (promptResult.Canceled)
                {
                    return false;
                }

                // The typed password is hashed and compared as a string against the stored offline
                // hash, so the stored value must use the same hashing as
                // SecurityContext.HashString.
                var passwordHash = SecurityContext.HashString(promptResult.Password);

                var offlineHash = securityInfo.OfflineHash;
                if (offlineHash == passwordHash)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool ValidateUserName(string userName, bool isNew, bool showMessage)
        {
            // A null or empty name is rejected without a message, while a name that fails the
            // email check shows an error dialog each time before returning false.
            var isEmpty = string.IsNullOrEmpty(userName);
            if (isEmpty)
            {
                return false;
            }

            var isValidEmail = EmailValidator.IsValid(userName);
            if (!isValidEmail)
            {
                AppServices.Dialogs.ShowError(ErrorMessages.TheUserNameMustBeAValidEmail, false);

                return false;
            }

            return true;
        }
    }
}

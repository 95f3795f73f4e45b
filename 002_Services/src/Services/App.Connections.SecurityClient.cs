/*
 * Wraps one connection data source, built from a ServerConfiguration, behind the security,
 * data-source and provider interfaces. The constructor gives the configuration's connection string
 * to the data source, puts it in RDMS mode and registers this object as its security manager, so
 * every later call goes through that single data source. Most members forward straight to its
 * Security or Log parts. Authentication flags are read from the configuration, and feature flags
 * compare the configured server version with minimum versions read from the string table. The
 * logging methods build a LogMessage tagged with the host application name, write it through the
 * data source log and return silently on null input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	public class SecurityClient : ISecurityManager, DataSourceSecurity, IDataSourceProvider, IDisposable
	{
		/// <summary>
		/// The single data source that every member forwards to; created with this object, owned by
		/// it, and disposed and set to null in Dispose, so the object must not be used after
		/// Dispose.
		/// </summary>
		private SQLServerConnectionDataSource mConnectionDataSource = new SQLServerConnectionDataSource();

		/// <summary>
		/// The configuration must not be null: its ConnectionString is read here, and its
		/// authentication flags, limits and Version are read later by many members through
		/// Instance.
		/// </summary>
		public SecurityClient ( ServerConfiguration instance )
		{
			Instance = instance;
			mConnectionDataSource.ForceConnectionString = instance.ConnectionString;
			mConnectionDataSource.IsRDMSMode = true;
			mConnectionDataSource.SetSecurityManager(this);
		}

		public DataSourceType DataSourceType
		{
			get
			{
				return mConnectionDataSource.DataSourceType;
			}
		}

		/// <summary>
		/// Get the stored authentication type
		/// </summary>
		public TwoFactorAuthenticationType DefaultTwoFactorAuthentication
		{
			get
			{
				// Settings are fetched from the data source on every access, with no caching; when
				// none come back, the property falls back to None.
				DataSourceSettings settings = GetDataSourceSettings();

				if (settings != null)
				{
					return settings.DefaultTwoFactorAuthentication;
				}

				return TwoFactorAuthenticationType.None;
			}
		}

		public bool IsDomainAuthenticationEnabled
		{
			// Returns the same value as IsDomainAuthenticationActive, since both read
			// AuthenticationWithDomain from the configuration.
			get { return this.Instance.AuthenticationWithDomain;}
		}

		public ServerConfiguration Instance { get; private set; }


		public bool HasLegacyFeature
		{
			get
			{
				// Like the other feature flags below, this compares the configured server version
				// with a minimum read from the string table and reports false when either version
				// string is missing.
				return IsVersionCompatible(StringTable.ReadString(527176), false);
			}
		}
        /// <summary>
        /// These members return fixed values: this client is always available, never in legacy or
        /// read-only mode, and always supports import and export.
        /// </summary>
        public Boolean IsAlwaysAvailable
        {
            get
            {
                return true;
            }
        }
		public bool IsLegacyModeEnabled
		{ 
			get {return false;}
		}
        public bool IsReadOnlyMode
        {
            get { return false;}
        }
        public bool SupportsExport
		{
			get { return true; }
		}
        public bool SupportsImport
        {
            get { return true; }
        }
        public bool IsLoginEmailAllowed
        {
            get { return Instance.AllowLoginEmail; }
        }
		
		public bool IsUserLimitReached
		{
			get
			{
				// A negative MaxUserCount means no limit, and in that case the users are never
				// loaded. For example, a limit of 10 with 10 users loaded gives true and 9 users
				// gives false; a limit of 0 is always reached because any count is at least 0.
				if (Instance.MaxUserCount < 0)
				{
					return false;
				}
				else
				{
					return GetUserCount() >= Instance.MaxUserCount;
				}
			}
		}

		public bool HasAdvancedReporting
		{
			get { return IsVersionCompatible(StringTable.ReadString(573878), false); }
		}

		public bool HasAuditTrail
		{
			get { return IsVersionCompatible(StringTable.ReadString(527260), false); }
		}

		public bool IsMembershipOrDatabaseAuthentication
		{
			get
			{
				return (Instance.AuthenticationWithMembership || Instance.AuthenticationWithDatabase);
			}
		}

		public bool IsDomainAuthenticationActive
		{
			get { return Instance.AuthenticationWithDomain; }
		}

		public bool IsExternalLoginDisabled
		{
			get { return false; }
		}

		public bool HasSingleSignOn
		{
			get { return IsVersionCompatible(StringTable.ReadString(573893), false); }
		}

		public bool HasPasswordPolicy
		{
			get { return IsVersionCompatible(StringTable.ReadString(573908), false); }
		}

		public bool HasMultiTenancy
		{
			// Unlike the other feature flags, this one defaults to true when either version string
			// is missing, so a configuration without a version still reports the feature.
			get { return IsVersionCompatible(StringTable.ReadString(527218), true); }
		}

		public bool HasCustomBranding
		{
			get { return IsVersionCompatible(StringTable.ReadString(573923), false); }
		}

		public bool IsSecurityFeatureActive
		{
			// Mirrors HasDirectoryIntegration. HasSingleSignOn, HasDirectoryIntegration,
			// HasSecureSessions and GetServerUserTypes all check the same minimum string, so they
			// switch on and off together.
			get { return HasDirectoryIntegration; }
		}

		public bool HasDirectoryIntegration
		{
			get { return IsVersionCompatible(StringTable.ReadString(573893), false); }
		}

		public bool HasSecureSessions
		{
			get { return IsVersionCompatible(StringTable.ReadString(573893), false); }
		}

		public bool HasApiAccess
		{
		get	{ return IsVersionCompatible(StringTable.ReadString(573938), false); }
		}

		public bool IsLocalMachineAuthenticationEnabled
		{
			get
			{
				// True when either domain or local machine authentication is configured;
				// membership and database authentication have no effect here.
				return (Instance.AuthenticationWithDomain || Instance.AuthenticationWithLocalMachine);
			}
		}

        public bool CheckPermission(Guid id)
        {
			return mConnectionDataSource.Security.HasUserId(id);
        }

        public bool CheckPermissionForOwner(Guid dataSourceKey, Guid? repositoryKey)
        {
			return mConnectionDataSource.Security.IsUserInRepository(dataSourceKey, repositoryKey);
        }

		public bool DeleteRole(RoleEntity role)
		{
			return mConnectionDataSource.Security.DeleteRole(role);
		}

		public bool DeleteUser(UserEntity user)
		{
			return mConnectionDataSource.Security.DeleteUser(user);
		}

		public void Dispose()
		{
			// The null check makes a second call a no-op, because the first call clears the field.
			if (mConnectionDataSource != null)
			{
				mConnectionDataSource.Dispose();
				mConnectionDataSource = null;
			}
		}

		public bool UpdateUser(UserEntity user)
		{
			return mConnectionDataSource.Security.UpdateUser(user);
		}

		public DataTable GetCurrentUserTable()
		{
			return mConnectionDataSource.Security.GetGroupTable();
		}

		public RoleEntity[] GetRoles()
		{
			return mConnectionDataSource.Security.LoadRoles();
		}

		public UserEntity[] GetUsers(bool filterOutShadow = true)
		{
			// Loads the users from the data source on every call; GetUserCount relies on the same
			// load.
			return mConnectionDataSource.Security.LoadUsers();
		}

		public DataSourceSettings GetDataSourceSettings()
		{
			return mConnectionDataSource.GetDataSourceSettings();
		}

		public RepositoryEntity[] LoadRepositories(bool includeShared = false)
        {
			return mConnectionDataSource.Security.GetRepositories(includeShared);
        }

		public DataTable GetLogMessages(LogMessageCategory? category, LogMessageType? type, DateTime? dateTime1, DateTime? dateTime2, string userName, string owner)
		{
			return mConnectionDataSource.Log.GetLogs(category, type, dateTime1, dateTime2, userName, owner);
        }
		
		public SubscriptionEntity[] GetSubscriptions(Guid ownerId)
		{
			return mConnectionDataSource.Security.GetSubscriptions(ownerId);
        }

		public TwoFactorInfo GetTwoFactorInfo(Guid userKey)
        {
			// Stored info is marked as configured and returned as is. When nothing is stored, a
			// new unconfigured record with type None and the descriptor's default account name is
			// returned instead, so callers always receive an object.
			TwoFactorInfo _result = mConnectionDataSource.Security.GetTwoFactorInfo(userKey);

			if (_result != null)
			{
				_result.IsConfigured = true;
                return _result;
			}
			_result = new TwoFactorInfo();
			_result.AccountName = GoogleAuthenticatorDescriptor.DefaultAccountName;
			_result.AuthenticationType = TwoFactorAuthenticationType.None;
			_result.IsConfigured = false;
			return _result;
		}

		public Guid[] GetLinkedIds(Guid userKey)
		{
			return mConnectionDataSource.Security.GetUserGroupIds(userKey);
		}

		public string[] GetUserNames()
		{
			return mConnectionDataSource.Security.GetUserNames();
		}

		public bool CanManageGuid(Guid roleKey)
		{
			return mConnectionDataSource.Security.IsRepositoryAllowed(roleKey);
		}

		public void LogConnectionStarted(ConnectionInfo2 log)
		{
			// A null entry is dropped silently. Only the connection name is recorded, with no
			// extra detail; the ended and failed variants follow the same pattern.
			if (log == null)
			{
				return;
			}

			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.ConnectionStarted, log.Name, null);
			
			mConnectionDataSource.Log.Write(_log);
		}

		public void LogConnectionEnded(ConnectionInfo2 log)
		{
			if (log == null)
			{
				return;
			}

			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.ConnectionEnded, log.Name, null);
			mConnectionDataSource.Log.Write(_log);
		}

		public void LogConnectionFailed(ConnectionInfo2 log)
		{
			if (log == null)
			{
				return;
			}

			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.ConnectionFailed, log.Name, null);

			mConnectionDataSource.Log.Write(_log);
		}

		public void LogRepositoryOpened(RepositoryEntity dataSource)
		{
			LogRepository(dataSource, ConnectionLogMessage.RepositoryOpened);
		}

		public void LogRepositoryUpdated(RepositoryEntity dataSource)
		{
            LogRepository(dataSource, ConnectionLogMessage.RepositoryUpdated);
        }

		public void LogRepositoryDeleted(RepositoryEntity dataSource, ConnectionLogMessage logMessage)
		{
			LogRepository(dataSource, ConnectionLogMessage.RepositoryDeleted);
		}

		public void LogRepositoryDeleted(RepositoryEntity dataSource)
		{
			this.LogRepositoryDeleted(dataSource, ConnectionLogMessage.RepositoryOpened);
		}

		public void LogRoleCreated(RoleEntity roleEntity)
		{
			if (roleEntity == null)
			{
				return;
			}
			// Role and user log entries record the name taken from the entity's UserSecurity, and
			// a null entity is ignored.
			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.RoleCreated, roleEntity.UserSecurity.Name, null);
			mConnectionDataSource.Log.Write(_log);
		}

		public void LogRoleUpdated(RoleEntity roleEntity)
		{
			if (roleEntity == null)
			{
				return;
			}

			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.RoleUpdated, roleEntity.UserSecurity.Name, null);
			mConnectionDataSource.Log.Write(_log);
		}

		public void LogRoleDeleted(RoleEntity roleEntity)
		{
			if (roleEntity == null)
			{
				return;
			}

			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.RoleDeleted, roleEntity.UserSecurity.Name, null);
			mConnectionDataSource.Log.Write(_log);
		}

		public void LogUserCreated(UserEntity user, string info = null)
		{
			if (user == null)
			{
				return;
			}

			// Only the user-created entry passes the optional info text into the log message; the
			// other log methods pass null.
			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.UserCreated, user.UserSecurity.Name, info);
			mConnectionDataSource.Log.Write(_log);
		}

		public void LogUserUpdated(UserEntity user)
		{
			if (user == null)
			{
				return;
			}

			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.UserUpdated, user.UserSecurity.Name, null);
			mConnectionDataSource.Log.Write(_log);
		}

		public void LogUserDeleted(UserEntity user)
		{
			if (user == null)
			{
				return;
			}

			LogMessage _log = new LogMessage(HostUtilities.ApplicationName, ConnectionLogMessage.UserDeleted, user.UserSecurity.Name, null);
			mConnectionDataSource.Log.Write(_log);
		}

		public bool CheckUserPassword(UserEntity user, string password)
		{
			return mConnectionDataSource.Security.CheckUserSecurity(user, password);
		}

		public SaveDataRowResult SaveSecurityRow(ConnectionInfo2 info)
		{
			return mConnectionDataSource.Security.SaveRecord(info);
		}

        public SaveDataRowResult SaveRepository(RepositoryEntity dataSource)
        {
			return mConnectionDataSource.Security.SaveRepository(dataSource);
		}

		
		public SaveDataRowResult SaveRole(RoleEntity role, Guid[] userKeys)
		{
			return mConnectionDataSource.Security.SaveRole(role, userKeys);
        }

		public SaveInfoItem[] SaveSubscriptions(SubscriptionEntity[] subscriptions)
		{
			return mConnectionDataSource.Security.SaveSubscriptions(subscriptions);
		}

        public Boolean SaveTwoFactorInfo(Guid userKey, TwoFactorInfo twoFactorInformation)
		{
			// The user key is stored in its string form. Guid.ToString with no format gives the
			// 36-character hyphenated lowercase form.
			return mConnectionDataSource.Security.SaveTwoFactorInfo(userKey.ToString(), twoFactorInformation);
		}
		
		public SaveDataRowResult SaveUser(UserEntity user, bool addToRole, string sPassword, ConnectionDataSourceBase.SharingMode passwordEncoding, Guid[] roles)
        {
			return mConnectionDataSource.Security.SaveUser(user, addToRole, sPassword, passwordEncoding, roles);
		}

		public void SetUserFlag(string roleKey, bool addToRole)
		{
			mConnectionDataSource.Security.SetUserOverride(roleKey, addToRole);
		}

		public ServerUserType[] GetServerUserTypes()
		{
			// When the version check fails, the result is a single NotSupported entry rather than
			// an empty array.
			if (!IsVersionCompatible(StringTable.ReadString(573893), false))
			{
				return new ServerUserType[] {ServerUserType.NotSupported};
			}

			// Adds one entry per enabled authentication method, always in the order domain,
			// membership, local machine, database. For example, domain plus database gives
			// ActiveDirectory, then DataSource. If no method is enabled, the array is empty.
			var enumUsetType = new List<ServerUserType>();
            if (Instance.AuthenticationWithDomain)
            {
	            enumUsetType.Add(ServerUserType.ActiveDirectory);
            }
            if (Instance.AuthenticationWithMembership)
            {
	            enumUsetType.Add(ServerUserType.User);
            }
            if (Instance.AuthenticationWithLocalMachine)
            {
                enumUsetType.Add(ServerUserType.Local);
            }
            if (Instance.AuthenticationWithDatabase)
            {
                enumUsetType.Add(ServerUserType.DataSource);
            }
            return enumUsetType.ToArray();
        }

        public SaveDataRowResult SaveUserNames(string[] users)
		{
			return mConnectionDataSource.Security.SaveUserNames(users);
		}

        public SaveDataRowResult SaveUserNamesBatch(string[] sUserKeys)
		{
			// Makes the same data source call as SaveUserNames, passing the array through
			// unchanged.
			return mConnectionDataSource.Security.SaveUserNames(sUserKeys);
		}

		public Boolean IsUserActive(UserEntity user)
		{
			return mConnectionDataSource.Security.IsUserValid(user);
		}

		public Boolean ValidateLicense(string userName, bool useDomainUsage, bool isAdmin)
		{
			// Delegates to a static license check that does not touch this instance's data source
			// or configuration.
			return RdmsConnectionSecurity.CheckLicense(userName, useDomainUsage, isAdmin);
		}

		private int GetUserCount()
		{
			// Loads every user just to count them, so each read of IsUserLimitReached with a
			// non-negative limit costs a full user load.
			return mConnectionDataSource.Security.LoadUsers().Length;
		}

		private void LogRepository(RepositoryEntity dataSource, ConnectionLogMessage conMessage)
		{
			// Shared by the repository logging methods, which record the repository name; a null
			// repository is ignored.
			if (dataSource == null)
			{
				return;
			}

			var _log = new LogMessage(HostUtilities.ApplicationName, conMessage, dataSource.Name, null);
            mConnectionDataSource.Log.Write(_log);
		}

		private bool IsVersionCompatible(string siMinimumCompatible, bool siDefaultValueIfFails = false)
		{
			// Returns the supplied default when either string is null or empty. Otherwise both
			// strings are parsed with System.Version, which throws on a malformed string instead
			// of returning the default.
			if (string.IsNullOrEmpty(siMinimumCompatible))
			{
				return siDefaultValueIfFails;
			}

			if (string.IsNullOrEmpty(Instance.Version))
			{
				return siDefaultValueIfFails;
			}

			// The first parsed value holds the configured server version and the second holds the
			// required minimum.
			Version minVersion = new Version(Instance.Version);
			Version _version = new Version(siMinimumCompatible);

			// True when the server version is at or above the minimum. For example, server 2.1
			// against a minimum of 2.0.5 compares minor 1 with 0 and gives true. A version with
			// fewer parts compares lower, so 2.0 is below 2.0.0 because its missing build number
			// counts as -1.
			return minVersion >= _version;
		}
	}
}

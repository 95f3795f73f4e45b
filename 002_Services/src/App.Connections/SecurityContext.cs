/*
 * Holds the security state of the signed-in user for the current data source and answers
 * permission questions from it. That state covers the add, edit and delete flags, administrator
 * status, the custom security object, group ids and allowed repositories. The login paths
 * LoadIntegratedUser, ResetToOffline and ApplySecurityInfo write these shared static fields, and
 * every property and validation method afterwards reads them together with ConnectionHelper's
 * current data source, its settings, admin overrides and offline state. Per-connection checks go
 * from the CanXConnection wrappers through the ValidateCanX methods into ConnectionValidator and
 * ConnectionPermissions. User, role, repository and group lists are cached in static fields, keyed
 * by the data source's CacheKey, and handed out as copies. Symmetric encryption and hashing
 * helpers write and read salted, encrypted serialized data in files or keychain entries.
 */
using System.Linq;

namespace App.Connections
{
    /// <summary>
    /// All members are static, so every caller in the process shares one security state. That state
    /// belongs to whichever login path ran last.
    /// </summary>
    internal static class SecurityContext
    {
        /// <summary>
        /// Created once in the static constructor and exposed read-only through DefaultDataSource.
        /// </summary>
        private static readonly DataSourceSecurity defaultDataSource;
        /// <summary>
        /// Raw add right as stored by the login paths. The public CanAdd getter never returns it
        /// alone; it also applies availability, admin overrides and offline state.
        /// </summary>
        private static bool canAdd;
        private static bool canDelete;
        private static bool canEdit;
        /// <summary>
        /// Group id strings of the current non-administrator user. A null value means no group list
        /// applies, and GetUserTableFor then skips its filtering. An empty array makes
        /// GetUserTableFor return an empty group table for that user. Written by LoadIntegratedUser
        /// and ApplySecurityInfo.
        /// </summary>
        private static string[] groupInfos;
        /// <summary>
        /// Created on first use by Md5Provider and reused by every later ComputeHash3 call.
        /// </summary>
        private static System.Security.Cryptography.MD5CryptoServiceProvider md5Provider;
        /// <summary>
        /// Backing field for CustomRoles. The setter turns null into an empty array, so after any
        /// assignment this field is never null.
        /// </summary>
        private static string[] customRoles;
        /// <summary>
        /// Filled on the first WindowsUserName read and never refreshed afterwards.
        /// </summary>
        private static string windowsUserName;
        /// <summary>
        /// Each cached value below has a matching key field holding the data source CacheKey it was
        /// loaded under. A getter reuses the value only when that key equals the current non-empty
        /// CacheKey; otherwise it reloads.
        /// </summary>
        private static System.Data.DataTable cachedUserTable;
        private static string cachedUserTableKey;
        /// <summary>
        /// Besides GetCurrentUserTable, ApplySecurityInfo also fills this field and sets its key to
        /// null. A null key never matches a current CacheKey, so that table is reused only on the
        /// online-requested branch of GetCurrentUserTable.
        /// </summary>
        private static System.Data.DataTable cachedGroupTable;
        private static string cachedGroupTableKey;
        private static Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[] cachedRepositories;
        private static string cachedRepositoriesKey;
        private static Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] cachedRoles;
        private static string cachedRolesKey;
        private static Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] cachedUsers;
        private static string cachedUsersKey;

        /// <summary>
        /// Puts the session in its pre-login defaults. CustomSecurity is built with true and
        /// Repositories holds a single repository with the empty Guid. The add, edit and delete
        /// flags and IsAdministrator keep their default false until a login path runs.
        /// </summary>
        static SecurityContext()
        {
            defaultDataSource = new DefaultDataSourceSecurity();
            CustomSecurity = new Daldevel.RemoteDesktopManager.Business.CustomSecurity(true);
            Repositories = new Daldevel.RemoteDesktopManager.Business.Repository[] {new Daldevel.RemoteDesktopManager.Business.Repository(System.Guid.Empty)};
        }

        /// <summary>
        /// The checks run in a fixed order. An unavailable connection always denies. An active
        /// admin override grants unless the session is offline-only. Otherwise both the stored flag
        /// and the online state are needed. Example: canAdd true with IsOfflineOnly true gives
        /// false.
        /// </summary>
        public static bool CanAdd
        {
            get
            {
                if (!ConnectionHelper.IsAvailable2)
                {
                    return false;
                }

                if (AdminOverrides.IsActive)
                {
                    return !IsOfflineOnly;
                }

                return canAdd && !IsOfflineOnly;
            }

            // Only the login paths in this class assign it, so outside code cannot raise the right
            // directly.
            private set
            {
                canAdd = value;
            }
        }

        /// <summary>
        /// Non-advanced data sources always allow clipboard use. Advanced ones defer to the data
        /// source setting, and missing settings count as denied.
        /// </summary>
        public static bool IsClipboardAllowed
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }

                if (ConnectionHelper.CurrentDataSource.IsAdvancedDataSource)
                {
                    if (ConnectionHelper.Settings == null)
                    {
                        return false;
                    }

                    return ConnectionHelper.Settings.AllowClipboardPassword;
                }

                return true;
            }
        }

        /// <summary>
        /// Unlike CanAdd, an active admin override here returns true without looking at
        /// IsOfflineOnly. Only the path without an override requires the session to be online.
        /// </summary>
        public static bool CanDelete
        {
            get
            {
                if (!ConnectionHelper.IsAvailable2)
                {
                    return false;
                }

                if (AdminOverrides.IsActive)
                {
                    return true;
                }

                return canDelete && !IsOfflineOnly;
            }

            private set
            {
                canDelete = value;
            }
        }

        /// <summary>
        /// Needs a current data source. Administrators are always allowed; other users depend on
        /// the AllowDragAndDrop flag of their custom security object.
        /// </summary>
        public static bool CanDragAndDrop
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }

                return IsAdministrator || ((CustomSecurityBase)CustomSecurity).AllowDragAndDrop;
            }
        }

        /// <summary>
        /// Same order as CanDelete: availability, then admin override (which grants without an
        /// offline check), then the stored flag combined with the online state.
        /// </summary>
        public static bool CanEdit
        {
            get
            {
                if (!ConnectionHelper.IsAvailable2)
                {
                    return false;
                }

                if (AdminOverrides.IsActive)
                {
                    return true;
                }

                return canEdit && !IsOfflineOnly;
            }

            private set
            {
                canEdit = value;
            }
        }

        /// <summary>
        /// Needs a current data source, its settings and a custom security object. The result is
        /// true only if both the data source settings and the user's custom security allow offline
        /// mode.
        /// </summary>
        public static bool IsOfflineModeAllowed
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }

                if (ConnectionHelper.Settings == null || CustomSecurity == null)
                {
                    return false;
                }

                return ConnectionHelper.Settings.AllowOfflineMode && ((CustomSecurityBase)CustomSecurity).AllowOfflineMode;
            }
        }

        /// <summary>
        /// DisableRevealPassword vetoes revealing on any data source. Advanced sources also require
        /// that IsRevealPasswordDenied is false and that the user is an administrator or has
        /// AllowRevealPassword. All other sources allow it.
        /// </summary>
        public static bool CanRevealPassword
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }

                if (ConnectionHelper.CurrentDataSource.DisableRevealPassword)
                {
                    return false;
                }

                if (ConnectionHelper.CurrentDataSource.IsAdvancedDataSource)
                {
                    return !IsRevealPasswordDenied && (IsAdministrator || ((CustomSecurityBase)CustomSecurity).AllowRevealPassword);
                }

                return true;
            }
        }

        /// <summary>
        /// Non-advanced sources always allow it. Advanced sources without settings deny it.
        /// Advanced sources that do not support data source settings allow it, and only sources
        /// that support them consult AllowSendKeyPassword.
        /// </summary>
        public static bool CanSendKeyPassword
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return false;
                }

                if (ConnectionHelper.CurrentDataSource.IsAdvancedDataSource)
                {
                    if (ConnectionHelper.Settings == null)
                    {
                        return false;
                    }

                    if (ConnectionHelper.CurrentDataSource.IsDataSourceSettingsSupported)
                    {
                        return ConnectionHelper.Settings.AllowSendKeyPassword;
                    }

                    return true;
                }

                return true;
            }
        }

        /// <summary>
        /// Passes both the role-level data source right and the user's custom CanExport flag to
        /// ConnectionPermissions.HasDataSourceRight, which decides how the two combine.
        /// </summary>
        public static bool CanExport
        {
            get { return ConnectionPermissions.HasDataSourceRight(Daldevel.RemoteDesktopManager.SecurityRoleDataSourceRight.ExportData, ((CustomSecurityBase)CustomSecurity).CanExport); }
        }

        /// <summary>
        /// Same combination as CanExport, using the ImportData right and the custom CanImport flag.
        /// </summary>
        public static bool CanImport
        {
            get { return ConnectionPermissions.HasDataSourceRight(Daldevel.RemoteDesktopManager.SecurityRoleDataSourceRight.ImportData, ((CustomSecurityBase)CustomSecurity).CanImport); }
        }

        /// <summary>
        /// An administrator always passes; any other user depends on the custom security flag.
        /// </summary>
        public static bool CanViewDetails
        {
            get { return IsAdministrator || ((CustomSecurityBase)CustomSecurity).CanViewDetails; }
        }

        public static bool CanViewInformations
        {
            get { return IsAdministrator || ((CustomSecurityBase)CustomSecurity).CanViewInformations; }
        }

        /// <summary>
        /// Checks AppSettings.CurrentDataSource, not ConnectionHelper's, before reading
        /// ConnectionHelper.Settings. It returns an empty string when either is missing.
        /// </summary>
        public static string CurrentConnectionPassword
        {
            get
            {
                if (AppSettings.CurrentDataSource == null || ConnectionHelper.Settings == null)
                {
                    return string.Empty;
                }

                return ConnectionHelper.Settings.ConnectionUnsafePassword;
            }
        }

        /// <summary>
        /// Returns the user name stored in the current data source's security object, or an empty
        /// string when there is no current data source.
        /// </summary>
        public static string CurrentDataSourceName
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return string.Empty;
                }

                return ConnectionHelper.CurrentDataSource.Security.UserName;
            }
        }

        /// <summary>
        /// Callers always receive an array, never null; the getter covers the time before the first
        /// assignment.
        /// </summary>
        public static string[] CustomRoles
        {
            get
            {
                if (customRoles == null)
                {
                    return new string[0];
                }

                return customRoles;
            }

            private set
            {
                if (value == null)
                {
                    value = new string[0];
                }

                customRoles = value;
            }
        }

        /// <summary>
        /// Prefers the name of the current Windows identity and falls back to Environment.UserName
        /// when no identity is returned. The first result is kept for the rest of the process.
        /// </summary>
        public static string WindowsUserName
        {
            get
            {
                if (windowsUserName == null)
                {
                    System.Security.Principal.WindowsIdentity identity = GetCurrentWindowsIdentity();
                    if (identity != null)
                    {
                        windowsUserName = identity.Name;
                    }
                    else
                    {
                        windowsUserName = System.Environment.UserName;
                    }
                }

                return windowsUserName;
            }
        }

        /// <summary>
        /// Replaced as a whole by each login path and by ApplySecurityInfo. Many permission getters
        /// cast it to CustomSecurityBase to read individual flags.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.CustomSecurity CustomSecurity { get; private set; }

        public static DataSourceSecurity DefaultDataSource
        {
            get { return defaultDataSource; }
        }

        /// <summary>
        /// This and the CanManage properties below read the current data source's security object
        /// with no null check. They therefore need ConnectionHelper.CurrentDataSource to be set, or
        /// the member access throws.
        /// </summary>
        public static bool CanAccessAll
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanAccessAll; }
        }

        /// <summary>
        /// Set only by the login paths and ApplySecurityInfo. Many getters use it to bypass custom
        /// security flags.
        /// </summary>
        public static bool IsAdministrator { get; private set; }

        /// <summary>
        /// Taken from the user account when an integrated user is found. LoadIntegratedUser sets it
        /// to false when the user is missing and no auto-create option applies.
        /// </summary>
        public static bool IsChangePasswordAllowed { get; private set; }

        public static bool CanCreateRepositories
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanCreateRepositories; }
        }

        public static bool CanManageGroups
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageGroups; }
        }

        public static bool IsDataSourceExpired
        {
            get { return ConnectionHelper.CurrentDataSource.IsExpired; }
        }

        public static bool CanManageUsers
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageUsers; }
        }

        public static bool CanManageRoles
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageRoles; }
        }

        public static bool CanManageSubscriptions
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageSubscriptions; }
        }

        public static bool CanManageTwoFactor
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageTwoFactor; }
        }

        public static bool CanManageRepositoryAccess
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageRepositoryAccess; }
        }

        public static bool CanManageFolders
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageFolders; }
        }

        /// <summary>
        /// True if the user may manage groups or can access everything.
        /// </summary>
        public static bool CanManageCurrentGroups
        {
            get { return CanManageGroups || CanAccessAll; }
        }

        public static bool CanManageCredentials
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageCredentials; }
        }

        public static bool CanManageScripts
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageScripts; }
        }

        public static bool CanManageMacros
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageMacros; }
        }

        public static bool CanManageVaults
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageVaults; }
        }

        public static bool CanManageTemplates
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageTemplates; }
        }

        public static bool CanManageReports
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageReports; }
        }

        public static bool CanManageLogs
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageLogs; }
        }

        public static bool CanManageSettings
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageSettings; }
        }

        public static bool CanManageIntegration
        {
            get { return ConnectionHelper.CurrentDataSource.Security.CanManageIntegration; }
        }

        /// <summary>
        /// Holds a hash produced by HashString. IsOfflineLoginValid compares the hash of a typed
        /// password against it. Copied in and out through SecurityInfo.
        /// </summary>
        public static string OfflineHash { get; set; }

        public static string OfflineUserName { get; set; }

        /// <summary>
        /// Repositories the current user may open. HasRepositoryAccess searches it by ID. The
        /// defaults contain only the repository with the empty Guid.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Repository[] Repositories { get; private set; }

        /// <summary>
        /// Denied when there is no data source, when the data source disables revealing, or when
        /// its settings are missing or do not allow revealing. Both CanRevealPassword and
        /// CanRevealConnectionPassword check this first.
        /// </summary>
        public static bool IsRevealPasswordDenied
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return true;
                }

                if (ConnectionHelper.CurrentDataSource.DisableRevealPassword)
                {
                    return true;
                }

                return ConnectionHelper.Settings == null || !ConnectionHelper.Settings.AllowRevealPassword;
            }
        }

        /// <summary>
        /// Null-safe access to the current data source's security object. Most delegating methods
        /// below return false, null or an empty result when this is null.
        /// </summary>
        public static ConnectionDataSourceBase CurrentUserSecurity
        {
            get
            {
                if (ConnectionHelper.CurrentDataSource == null)
                {
                    return null;
                }

                return ConnectionHelper.CurrentDataSource.Security;
            }
        }

        /// <summary>
        /// Null when no user record backs the session, for example after ResetToOffline or when
        /// LoadIntegratedUser returns early. IsInGroup treats null as unrestricted.
        /// </summary>
        public static System.Nullable<System.Guid> UserInfoID { get; private set; }

        /// <summary>
        /// Gives an empty string for a missing id; otherwise the Guid's default text form.
        /// </summary>
        public static string UserInfoIdText
        {
            get
            {
                if (UserInfoID == null)
                {
                    return string.Empty;
                }

                return UserInfoID.ToString();
            }
        }

        /// <summary>
        /// An application-wide offline-only setting always wins. When offline writes are allowed,
        /// the session is offline-only only if an admin override is active and marks it
        /// offline-only. When offline writes are not allowed, it is always treated as offline-only.
        /// </summary>
        internal static bool IsOfflineOnly
        {
            get
            {
                if (AppSettings.IsOfflineOnly)
                {
                    return true;
                }

                if (OfflineManager.IsOfflineWriteAllowed)
                {
                    return AdminOverrides.IsActive && AdminOverrides.IsOfflineOnly;
                }

                return true;
            }
        }

        /// <summary>
        /// Creates the provider on first access and keeps it in md5Provider for reuse.
        /// </summary>
        private static System.Security.Cryptography.MD5CryptoServiceProvider Md5Provider
        {
            get
            {
                if (md5Provider == null)
                {
                    md5Provider = new System.Security.Cryptography.MD5CryptoServiceProvider();
                }

                return md5Provider;
            }
        }

        public static void Reset()
        {
        }

        /// <summary>
        /// A null or empty input gives an empty string without hashing. Otherwise the MD5 digest,
        /// which is always 16 bytes, is turned into text by ArrayUtils.BytesToString.
        /// </summary>
        public static string ComputeHash3(byte[] data)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            data = Md5Provider.ComputeHash(data);
            return Daldevel.Utils.ArrayUtils.BytesToString(data);
        }

        /// <summary>
        /// Encodes the text as UTF-8 and hashes it through ComputeHash3. A null or empty string
        /// gives an empty string.
        /// </summary>
        public static string ComputeHash2(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return ComputeHash3(System.Text.Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// Checks whether a connection may be created, always tagging the result with
        /// SaveMode.Create. A null connection tests only the general CanAdd right. A private
        /// connection is allowed unless the session is offline-only, skipping CanAdd and the
        /// permission checks. Otherwise CanAdd, then ConnectionValidator.ValidateAdd, then
        /// ConnectionPermissions.CanConnect must all pass in that order.
        /// </summary>
        public static AccessResult ValidateCanSave(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            const Daldevel.RemoteDesktopManager.SaveMode saveMode = Daldevel.RemoteDesktopManager.SaveMode.Create;
            if (connection == null)
            {
                if (CanAdd)
                {
                    return CreateAllowedResult(saveMode);
                }

                return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityPrevent);
            }

            if (connection.IsPrivate)
            {
                if (IsOfflineOnly)
                {
                    return CreateDeniedResult(saveMode, AccessResult.ValidationError.PrivateConnection);
                }

                return CreateAllowedResult(saveMode);
            }

            if (!CanAdd)
            {
                return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityPrevent);
            }

            // A failing validator result is returned unchanged, so its own error code reaches the
            // caller instead of a security error.
            AccessResult result = ConnectionValidator.ValidateAdd(connection);
            if (!result.Result)
            {
                return result;
            }

            if (ConnectionPermissions.CanConnect(connection))
            {
                return CreateAllowedResult(saveMode);
            }

            return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityDeny);
        }

        /// <summary>
        /// Same structure as ValidateCanSave but for deletion. It uses SaveMode.Delete, the
        /// CanDelete right, ConnectionValidator.ValidateDelete and ConnectionPermissions.CanDelete.
        /// </summary>
        public static AccessResult ValidateCanSaveStrict(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            const Daldevel.RemoteDesktopManager.SaveMode saveMode = Daldevel.RemoteDesktopManager.SaveMode.Delete;
            if (connection == null)
            {
                if (CanDelete)
                {
                    return CreateAllowedResult(saveMode);
                }

                return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityPrevent);
            }

            if (connection.IsPrivate)
            {
                if (IsOfflineOnly)
                {
                    return CreateDeniedResult(saveMode, AccessResult.ValidationError.PrivateConnection);
                }

                return CreateAllowedResult(saveMode);
            }

            if (!CanDelete)
            {
                return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityPrevent);
            }

            AccessResult result = ConnectionValidator.ValidateDelete(connection);
            if (!result.Result)
            {
                return result;
            }

            if (ConnectionPermissions.CanDelete(connection))
            {
                return CreateAllowedResult(saveMode);
            }

            return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityDeny);
        }

        /// <summary>
        /// A null or empty array counts as allowed. Otherwise every connection must pass
        /// CanDeleteConnection and ValidateDelete, and the first failure stops the loop. For a
        /// private connection ValidateCanSaveStrict skips the validator, so the second call here
        /// still applies it.
        /// </summary>
        public static bool CanSaveAll(Daldevel.RemoteDesktopManager.Business.Connection[] connections)
        {
            if (connections == null || !connections.Any())
            {
                return true;
            }

            foreach (Daldevel.RemoteDesktopManager.Business.Connection connection in connections)
            {
                if (!CanDeleteConnection(connection) || !ConnectionValidator.ValidateDelete(connection).Result)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether a connection may be edited, following the same shape as ValidateCanSave.
        /// It uses SaveMode.Edit, the CanEdit right, ConnectionValidator.ValidateEdit and
        /// ConnectionPermissions.CanEdit.
        /// </summary>
        public static AccessResult ValidateCanEdit(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            const Daldevel.RemoteDesktopManager.SaveMode saveMode = Daldevel.RemoteDesktopManager.SaveMode.Edit;
            if (connection == null)
            {
                if (CanEdit)
                {
                    return CreateAllowedResult(saveMode);
                }

                return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityPrevent);
            }

            if (connection.IsPrivate)
            {
                if (IsOfflineOnly)
                {
                    return CreateDeniedResult(saveMode, AccessResult.ValidationError.PrivateConnection);
                }

                return CreateAllowedResult(saveMode);
            }

            if (IsPrivateWhileOffline(connection))
            {
                return CreateDeniedResult(saveMode, AccessResult.ValidationError.PrivateConnection);
            }

            if (!CanEdit)
            {
                return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityPrevent);
            }

            AccessResult result = ConnectionValidator.ValidateEdit(connection);
            if (!result.Result)
            {
                return result;
            }

            if (ConnectionPermissions.CanEdit(connection))
            {
                return CreateAllowedResult(saveMode);
            }

            return CreateDeniedResult(saveMode, AccessResult.ValidationError.SecurityDeny);
        }

        /// <summary>
        /// A null or empty array counts as allowed. Otherwise each connection must pass
        /// CanEditConnection and ValidateEdit, and the first failure returns false.
        /// </summary>
        public static bool CanEditAll(Daldevel.RemoteDesktopManager.Business.Connection[] connections)
        {
            if (connections == null || !connections.Any())
            {
                return true;
            }

            foreach (Daldevel.RemoteDesktopManager.Business.Connection connection in connections)
            {
                if (!CanEditConnection(connection) || !ConnectionValidator.ValidateEdit(connection).Result)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks adding inside a folder given by group name. Only denials from the validator or
        /// from the group permissions set IsDeniedInGroup. A denial caused by the global CanAdd
        /// right does not set it.
        /// </summary>
        public static AccessResult ValidateCanAdd(string groupName)
        {
            if (!CanAdd)
            {
                return CreateDeniedResult(Daldevel.RemoteDesktopManager.SaveMode.Create, AccessResult.ValidationError.SecurityPrevent);
            }

            AccessResult result = ConnectionValidator.ValidateCanAdd(groupName);
            if (!result.Result)
            {
                result.IsDeniedInGroup = true;
                return result;
            }

            if (!ConnectionPermissions.CanConnectByName(groupName))
            {
                result = CreateDeniedResult(Daldevel.RemoteDesktopManager.SaveMode.Create, AccessResult.ValidationError.SecurityDeny);
                result.IsDeniedInGroup = true;
                return result;
            }

            return CreateAllowedResult(Daldevel.RemoteDesktopManager.SaveMode.Create);
        }

        /// <summary>
        /// Folder-level counterpart for deletion. It follows the same order and IsDeniedInGroup
        /// rules as ValidateCanAdd, using CanDelete, ValidateCanDelete and CanDeleteByName.
        /// </summary>
        public static AccessResult ValidateCanDelete(string groupName)
        {
            if (!CanDelete)
            {
                return CreateDeniedResult(Daldevel.RemoteDesktopManager.SaveMode.Delete, AccessResult.ValidationError.SecurityPrevent);
            }

            AccessResult result = ConnectionValidator.ValidateCanDelete(groupName);
            if (!result.Result)
            {
                result.IsDeniedInGroup = true;
                return result;
            }

            if (!ConnectionPermissions.CanDeleteByName(groupName))
            {
                result = CreateDeniedResult(Daldevel.RemoteDesktopManager.SaveMode.Delete, AccessResult.ValidationError.SecurityDeny);
                result.IsDeniedInGroup = true;
                return result;
            }

            return CreateAllowedResult(Daldevel.RemoteDesktopManager.SaveMode.Delete);
        }

        /// <summary>
        /// Folder-level counterpart for editing. It follows the same order and IsDeniedInGroup
        /// rules as ValidateCanAdd, using CanEdit, ValidateCanEditFolder and CanEditByName.
        /// </summary>
        public static AccessResult ValidateCanEditFolder(string groupName)
        {
            if (!CanEdit)
            {
                return CreateDeniedResult(Daldevel.RemoteDesktopManager.SaveMode.Edit, AccessResult.ValidationError.SecurityPrevent);
            }

            AccessResult result = ConnectionValidator.ValidateCanEditFolder(groupName);
            if (!result.Result)
            {
                result.IsDeniedInGroup = true;
                return result;
            }

            if (!ConnectionPermissions.CanEditByName(groupName))
            {
                result = CreateDeniedResult(Daldevel.RemoteDesktopManager.SaveMode.Edit, AccessResult.ValidationError.SecurityDeny);
                result.IsDeniedInGroup = true;
                return result;
            }

            return CreateAllowedResult(Daldevel.RemoteDesktopManager.SaveMode.Edit);
        }

        /// <summary>
        /// After the data source and IsRevealPasswordDenied checks, the answer always comes from
        /// ConnectionPermissions.CanCopy. The second argument is true only when the user is an
        /// administrator or holds the global reveal right; CanCopy decides what that flag changes.
        /// </summary>
        public static bool CanRevealConnectionPassword(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (ConnectionHelper.CurrentDataSource == null)
            {
                return false;
            }

            if (IsRevealPasswordDenied)
            {
                return false;
            }

            if (IsAdministrator || ((CustomSecurityBase)CustomSecurity).AllowRevealPassword)
            {
                return ConnectionPermissions.CanCopy(connection, true);
            }

            return ConnectionPermissions.CanCopy(connection, false);
        }

        /// <summary>
        /// Delegates to the current security object and returns false when there is none.
        /// </summary>
        public static bool HasAccessToRepository(string repositoryId, string userName)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.HasAccessToRepository(repositoryId, userName);
        }

        /// <summary>
        /// Builds a table with a Guid id column and two string columns. The id and name column
        /// names come from the same string-table keys that the lookups below read, so those lookups
        /// work on this table too.
        /// </summary>
        public static System.Data.DataTable CreateEmptyGroupTable()
        {
            System.Data.DataTable table = new System.Data.DataTable(StringTable.ReadString(231544));
            System.Data.DataColumn idColumn = table.Columns.Add(StringTable.ReadString(7052), typeof(System.Guid));
            System.Data.DataColumn descriptionColumn = table.Columns.Add(StringTable.ReadString(31109), typeof(string));
            System.Data.DataColumn nameColumn = table.Columns.Add(StringTable.ReadString(31100), typeof(string));
            return table;
        }

        /// <summary>
        /// Turns the secure string into plain text and hashes it through HashString.
        /// </summary>
        public static string HashSecureString(System.Security.SecureString value)
        {
            return HashString(Daldevel.Utils.StringUtils.FromSecureString(value));
        }

        /// <summary>
        /// The SHA hash produced here is the form stored in OfflineHash, so both sides of the
        /// offline login check must use this method.
        /// </summary>
        public static string HashString(string value)
        {
            return Daldevel.Utils.EncryptionUtils.CreateSHAHash(value);
        }

        /// <summary>
        /// Always returns a new empty table with the user-table columns; it never returns cached or
        /// loaded data.
        /// </summary>
        public static System.Data.DataTable GetUserTable()
        {
            return CreateUserTable();
        }

        /// <summary>
        /// Builds a table with eleven columns: a Guid id, five boolean columns and five string
        /// columns, one of which is the name column.
        /// </summary>
        public static System.Data.DataTable CreateUserTable()
        {
            System.Data.DataTable table = new System.Data.DataTable(StringTable.ReadString(231544));
            System.Data.DataColumn idColumn = table.Columns.Add(StringTable.ReadString(7052), typeof(System.Guid));
            System.Data.DataColumn firstFlagColumn = table.Columns.Add(StringTable.ReadString(540953), typeof(bool));
            System.Data.DataColumn secondFlagColumn = table.Columns.Add(StringTable.ReadString(540966), typeof(bool));
            System.Data.DataColumn thirdFlagColumn = table.Columns.Add(StringTable.ReadString(540985), typeof(bool));
            System.Data.DataColumn fourthFlagColumn = table.Columns.Add(StringTable.ReadString(541000), typeof(bool));
            System.Data.DataColumn firstTextColumn = table.Columns.Add(StringTable.ReadString(541031), typeof(string));
            System.Data.DataColumn secondTextColumn = table.Columns.Add(StringTable.ReadString(541070), typeof(string));
            System.Data.DataColumn thirdTextColumn = table.Columns.Add(StringTable.ReadString(541099), typeof(string));
            System.Data.DataColumn nameColumn = table.Columns.Add(StringTable.ReadString(31100), typeof(string));
            System.Data.DataColumn fourthTextColumn = table.Columns.Add(StringTable.ReadString(48797), typeof(string));
            System.Data.DataColumn fifthFlagColumn = table.Columns.Add(StringTable.ReadString(541116), typeof(bool));
            return table;
        }

        public static byte[] DecryptBytes(byte[] data, string password)
        {
            return Daldevel.Utils.EncryptionUtils.Decrypt(data, password);
        }

        public static string DecryptString(string cipherText, string password)
        {
            return Daldevel.Utils.EncryptionUtils.Decrypt(cipherText, password);
        }

        /// <summary>
        /// Derives the key with PasswordDeriveBytes from the password, the ASCII salt bytes and the
        /// shared hash name and iteration count. It takes GetKeySize() / 8 = 32 key bytes and
        /// decrypts in CBC mode with the shared initialization vector. These parameters must match
        /// EncryptBytesWithKey exactly, or decryption fails or returns garbage.
        /// </summary>
        public static byte[] DecryptBytesWithKey(byte[] cipherData, string password, string salt)
        {
            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(GetInitVector());
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(salt);
            byte[] cipherBytes = cipherData;
            System.Security.Cryptography.PasswordDeriveBytes derivedPassword = new System.Security.Cryptography.PasswordDeriveBytes(password, saltBytes, GetHashAlgorithmName(), GetIterations());
            byte[] keyBytes = derivedPassword.GetBytes(GetKeySize() / 8);
            System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged();
            rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
            using (System.Security.Cryptography.ICryptoTransform decryptor = rijndael.CreateDecryptor(keyBytes, initVectorBytes))
            {
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(cipherBytes))
                {
                    System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
                    try
                    {
                        // With CBC and padding the plaintext is never longer than the ciphertext,
                        // so the ciphertext length is enough for the buffer. The bytes actually
                        // read are then copied into an array of that exact size.
                        var buffer = new byte[cipherBytes.Length];
                        int readCount = cryptoStream.Read(buffer, 0, buffer.Length);
                        byte[] plainBytes = new byte[readCount];
                        System.Array.Copy(buffer, plainBytes, readCount);
                        return plainBytes;
                    }
                    finally
                    {
                        if (cryptoStream != null)
                        {
                            cryptoStream.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors EncryptToBase64String. A null or empty input is returned unchanged. Otherwise
        /// the Base64 text is decoded, decrypted with the same derived key and vector, and the
        /// plaintext bytes are read as UTF-8. Invalid Base64 makes Convert.FromBase64String throw a
        /// FormatException.
        /// </summary>
        public static string DecryptBase64String(string cipherText, string password, string salt)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(GetInitVector());
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(salt);
            byte[] cipherBytes = System.Convert.FromBase64String(cipherText);
            System.Security.Cryptography.PasswordDeriveBytes derivedPassword = new System.Security.Cryptography.PasswordDeriveBytes(password, saltBytes, GetHashAlgorithmName(), GetIterations());
            byte[] keyBytes = derivedPassword.GetBytes(GetKeySize() / 8);
            using (System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged())
            {
                rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
                using (System.Security.Cryptography.ICryptoTransform decryptor = rijndael.CreateDecryptor(keyBytes, initVectorBytes))
                {
                    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(cipherBytes))
                    {
                        using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                        {
                            var buffer = new byte[cipherBytes.Length];
                            int readCount = cryptoStream.Read(buffer, 0, buffer.Length);
                            var plainText = System.Text.Encoding.UTF8.GetString(buffer, 0, readCount);
                            return plainText;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the current security object and returns false when there is none.
        /// </summary>
        public static bool HasUserId(System.Guid userId)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.HasUserId(userId);
        }

        /// <summary>
        /// Delegates to the current security object and returns false when there is none.
        /// </summary>
        public static bool IsUserInRepository(System.Guid repositoryId, System.Nullable<System.Guid> userId)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.IsUserInRepository(repositoryId, userId);
        }

        public static bool DeleteRole(Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity role)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.DeleteRole(role);
        }

        public static bool DeleteUser(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.DeleteUser(user);
        }

        /// <summary>
        /// Returns false at once when the connection is unavailable; otherwise returns the Result
        /// of ValidateCanSave.
        /// </summary>
        public static bool CanAddConnection(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (!ConnectionHelper.IsAvailable2)
            {
                return false;
            }

            AccessResult result = ValidateCanSave(connection);
            return result.Result;
        }

        /// <summary>
        /// Returns false at once when the connection is unavailable; otherwise returns the Result
        /// of ValidateCanSaveStrict.
        /// </summary>
        public static bool CanDeleteConnection(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (!ConnectionHelper.IsAvailable2)
            {
                return false;
            }

            AccessResult result = ValidateCanSaveStrict(connection);
            return result.Result;
        }

        /// <summary>
        /// Returns false at once when the connection is unavailable; otherwise returns the Result
        /// of ValidateCanEdit.
        /// </summary>
        public static bool CanEditConnection(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (!ConnectionHelper.IsAvailable2)
            {
                return false;
            }

            AccessResult result = ValidateCanEdit(connection);
            return result.Result;
        }

        public static string EncryptString(string plainText, string password)
        {
            return Daldevel.Utils.EncryptionUtils.Encrypt(plainText, password);
        }

        public static System.IO.Stream EncryptStream(System.IO.Stream plainStream, string password)
        {
            return Daldevel.Utils.EncryptionUtils.Encrypt(plainStream, password);
        }

        /// <summary>
        /// Uses the same key derivation, key size, vector and CBC mode as DecryptBytesWithKey, so
        /// data encrypted here can be read back only with the same password and salt.
        /// </summary>
        public static byte[] EncryptBytesWithKey(byte[] plainData, string password, string salt)
        {
            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(GetInitVector());
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(salt);
            byte[] plainBytes = plainData;
            System.Security.Cryptography.PasswordDeriveBytes derivedPassword = new System.Security.Cryptography.PasswordDeriveBytes(password, saltBytes, GetHashAlgorithmName(), GetIterations());
            byte[] keyBytes = derivedPassword.GetBytes(GetKeySize() / 8);
            using (System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged())
            {
                rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
                using (System.Security.Cryptography.ICryptoTransform encryptor = rijndael.CreateEncryptor(keyBytes, initVectorBytes))
                {
                    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                    {
                        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);
                        try
                        {
                            cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                            // The final padded block is written only by FlushFinalBlock. It must
                            // run before ToArray, or the last block would be missing from the
                            // output.
                            cryptoStream.FlushFinalBlock();
                            byte[] cipherBytes = memoryStream.ToArray();
                            return cipherBytes;
                        }
                        finally
                        {
                            if (cryptoStream != null)
                            {
                                cryptoStream.Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty input is returned unchanged. Otherwise the UTF-8 bytes are encrypted and
        /// the ciphertext is returned as Base64 text that DecryptBase64String reverses.
        /// </summary>
        public static string EncryptToBase64String(string plainText, string password, string salt)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(GetInitVector());
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(salt);
            byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            System.Security.Cryptography.PasswordDeriveBytes derivedPassword = new System.Security.Cryptography.PasswordDeriveBytes(password, saltBytes, GetHashAlgorithmName(), GetIterations());
            byte[] keyBytes = derivedPassword.GetBytes(GetKeySize() / 8);
            using (System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged())
            {
                rijndael.Mode = System.Security.Cryptography.CipherMode.CBC;
                using (System.Security.Cryptography.ICryptoTransform encryptor = rijndael.CreateEncryptor(keyBytes, initVectorBytes))
                {
                    using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                    {
                        using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                            cryptoStream.FlushFinalBlock();
                            byte[] cipherBytes = memoryStream.ToArray();
                            return System.Convert.ToBase64String(cipherBytes);
                        }
                    }
                }
            }
        }

        public static bool UpdateUser(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.UpdateUser(user);
        }

        /// <summary>
        /// Fills GetKeySize() / 8 = 32 bytes from the cryptographic random number generator, the
        /// same length as the derived keys above.
        /// </summary>
        public static byte[] CreateRandomKey()
        {
            System.Security.Cryptography.RNGCryptoServiceProvider randomProvider = new System.Security.Cryptography.RNGCryptoServiceProvider();
            byte[] key = new byte[GetKeySize() / 8];
            randomProvider.GetBytes(key);
            return key;
        }

        /// <summary>
        /// Returns a copy of the current user's group table, or null when security is off or no
        /// table can be loaded. A cached table is reused only when its key equals the current
        /// non-empty CacheKey. Callers get copies, so they may delete rows, as GetUserTableFor
        /// does, without changing the cache. Any exception is logged and turned into null.
        /// </summary>
        public static System.Data.DataTable GetCurrentUserTable()
        {
            try
            {
                if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSecurityEnabled)
                {
                    return null;
                }

                if (cachedGroupTable != null)
                {
                    if (!string.IsNullOrEmpty(ConnectionHelper.CurrentDataSource.CacheKey))
                    {
                        if (cachedGroupTableKey == ConnectionHelper.CurrentDataSource.CacheKey)
                        {
                            return cachedGroupTable.Copy();
                        }
                    }
                }

                // While online access is requested, the data source is not queried. The cached
                // table is returned even if its key does not match, or null if nothing is cached.
                if (OfflineManager.IsOnlineRequested)
                {
                    if (cachedGroupTable == null)
                    {
                        return null;
                    }

                    return cachedGroupTable.Copy();
                }

                cachedGroupTable = CurrentUserSecurity.GetGroupTable();
                if (cachedGroupTable == null)
                {
                    return null;
                }

                cachedGroupTableKey = ConnectionHelper.CurrentDataSource.CacheKey;
                return cachedGroupTable.Copy();
            }
            catch (System.Exception exception)
            {
                ConnectionLogHelper.LogError(exception, true);
                return null;
            }
        }

        /// <summary>
        /// Returns an empty array unless the security object exists, is connected and the helper is
        /// ready. The cache stores the full list loaded with LoadRepositories(true), and
        /// FilterRepositories removes the empty-Guid default entry afterwards unless includeDefault
        /// is set, so one cache serves both kinds of call.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[] GetRepositories(bool includeDefault = false)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsConnected || !ConnectionHelper.IsReady)
            {
                return new Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[0];
            }

            if (cachedRepositories != null)
            {
                if (!string.IsNullOrEmpty(ConnectionHelper.CurrentDataSource.CacheKey))
                {
                    if (cachedRepositoriesKey == ConnectionHelper.CurrentDataSource.CacheKey)
                    {
                        return FilterRepositories(includeDefault);
                    }
                }
            }

            cachedRepositories = CurrentUserSecurity.LoadRepositories(true);
            if (cachedRepositories == null)
            {
                return new Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[0];
            }

            cachedRepositoriesKey = ConnectionHelper.CurrentDataSource.CacheKey;
            return FilterRepositories(includeDefault);
        }

        /// <summary>
        /// Projects GetRoles into the role names in the same order, so the array is empty whenever
        /// GetRoles is empty.
        /// </summary>
        public static string[] GetRoleNames()
        {
            Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] roles = GetRoles();
            return roles.Select(role => role.UserSecurity.Name).ToArray();
        }

        /// <summary>
        /// Returns an empty array when security is disabled. Array.Clone copies only the array, so
        /// callers share the cached RoleEntity objects; changes to an entity show up in the cache.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] GetRoles()
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSecurityEnabled)
            {
                return new Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[0];
            }

            if (cachedRoles != null)
            {
                if (!string.IsNullOrEmpty(ConnectionHelper.CurrentDataSource.CacheKey))
                {
                    if (cachedRolesKey == ConnectionHelper.CurrentDataSource.CacheKey)
                    {
                        return (Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[]) cachedRoles.Clone();
                    }
                }
            }

            cachedRoles = CurrentUserSecurity.LoadRoles();
            if (cachedRoles == null)
            {
                return new Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[0];
            }

            cachedRolesKey = ConnectionHelper.CurrentDataSource.CacheKey;
            return (Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[]) cachedRoles.Clone();
        }

        /// <summary>
        /// Converts each row of the current group table into a GroupInfoEntity through FromDataRow.
        /// A null table gives an empty array.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity[] GetGroupInfos()
        {
            System.Data.DataTable table = GetCurrentUserTable();
            if (table == null)
            {
                return new Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity[0];
            }

            System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity> groupInfoList = new System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity>();
            foreach (System.Data.DataRow row in table.Rows)
            {
                Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity groupInfo = new Daldevel.RemoteDesktopManager.Business.Entities.GroupInfoEntity();
                groupInfo.FromDataRow(row);

                groupInfoList.Add(groupInfo);
            }

            return groupInfoList.ToArray();
        }

        /// <summary>
        /// Reads through the user cache and returns the names in the order of the cached user
        /// array.
        /// </summary>
        public static System.Collections.Generic.List<string> GetUserNames()
        {
            Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] users = GetUsers(true);
            return users.Select(user => user.UserSecurity.Name).ToList();
        }

        /// <summary>
        /// With useCache false the list is loaded fresh and the cache is neither read nor updated.
        /// That branch returns LoadUsers' result directly, without turning null into an empty array
        /// as the cached path does.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] GetUsers(bool useCache = true)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsConnected || !ConnectionHelper.IsReady)
            {
                return new Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[0];
            }

            if (!useCache)
            {
                return CurrentUserSecurity.LoadUsers();
            }

            if (cachedUsers != null)
            {
                if (!string.IsNullOrEmpty(ConnectionHelper.CurrentDataSource.CacheKey))
                {
                    if (cachedUsersKey == ConnectionHelper.CurrentDataSource.CacheKey)
                    {
                        return (Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[]) cachedUsers.Clone();
                    }
                }
            }

            cachedUsers = CurrentUserSecurity.LoadUsers();
            if (cachedUsers == null)
            {
                return new Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[0];
            }

            cachedUsersKey = ConnectionHelper.CurrentDataSource.CacheKey;
            return (Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[]) cachedUsers.Clone();
        }

        /// <summary>
        /// Returns an empty string when security is disabled; otherwise the current security object
        /// resolves the index.
        /// </summary>
        public static string GetRoleName(int index)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSecurityEnabled)
            {
                return string.Empty;
            }

            return CurrentUserSecurity.GetRoleName(index);
        }

        /// <summary>
        /// For any user other than the current one, the table is loaded directly and never cached.
        /// For the current non-administrator user with a known group list, a copy of the group
        /// table is reduced to that user's groups. All other cases, such as administrators, use the
        /// keyed user-table cache.
        /// </summary>
        public static System.Data.DataTable GetUserTableFor(System.Guid userId)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSecurityEnabled)
            {
                return null;
            }

            if (UserInfoID == null || UserInfoID != userId)
            {
                return CurrentUserSecurity.GetUserTableFor(userId);
            }

            // At this point UserInfoID equals userId, since the branch above returned for every
            // other case.
            if (groupInfos != null && UserInfoID == userId)
            {
                if (!IsAdministrator)
                {
                    if (groupInfos.Length == 0)
                    {
                        return CreateEmptyGroupTable();
                    }

                    System.Data.DataTable table = GetCurrentUserTable();
                    if (table == null)
                    {
                        return CreateEmptyGroupTable();
                    }

                    // Runs backwards so that rows removed at once do not shift the rows still to
                    // be visited. AcceptChanges then commits the deletions. Example: with
                    // groupInfos holding two ids and a table of five rows, the three rows without
                    // a match are removed, case-insensitively.
                    for (int index = table.Rows.Count - 1; index > -1; index--)
                    {
                        string groupId = table.Rows[index][StringTable.ReadString(7052)].ToString().ToUpper();
                        if (!ContainsId(groupInfos, groupId))
                        {
                            table.Rows[index].Delete();
                        }
                    }

                    table.AcceptChanges();
                    return table;
                }
            }

            if (cachedUserTable != null)
            {
                if (!string.IsNullOrEmpty(ConnectionHelper.CurrentDataSource.CacheKey))
                {
                    if (cachedUserTableKey == ConnectionHelper.CurrentDataSource.CacheKey)
                    {
                        return cachedUserTable.Copy();
                    }
                }
            }

            cachedUserTable = CurrentUserSecurity.GetUserTableFor(userId);
            if (cachedUserTable == null)
            {
                return null;
            }

            cachedUserTableKey = ConnectionHelper.CurrentDataSource.CacheKey;
            return cachedUserTable.Copy();
        }

        /// <summary>
        /// A child connection is resolved through its parent, passing the same groupName along. The
        /// method collects, in the order met and without duplicates, every non-empty SecurityGroup
        /// of the connections in the group whose SecurityGroupInherited flag is set. Null entries
        /// are skipped.
        /// </summary>
        public static System.Collections.Generic.List<System.Guid> GetGroupIds(Daldevel.RemoteDesktopManager.Business.Connection connection, string groupName = null)
        {
            if (connection == null)
            {
                return new System.Collections.Generic.List<System.Guid>();
            }

            if (connection.IsChild)
            {
                return GetGroupIds(connection.Parent, groupName);
            }

            // An explicit groupName wins; otherwise the connection's main group is used.
            groupName = groupName ?? connection.GroupMain;

            Daldevel.RemoteDesktopManager.Business.Connection[] groupConnections = ConnectionTree.GetConnectionsByGroup(groupName);

            System.Collections.Generic.List<System.Guid> groupIds = new System.Collections.Generic.List<System.Guid>();

            foreach (Daldevel.RemoteDesktopManager.Business.Connection groupConnection in groupConnections)
            {
                if (groupConnection == null)
                {
                    continue;
                }

                if (groupConnection.SecurityGroup != System.Guid.Empty && groupConnection.SecurityGroupInherited)
                {
                    if (!groupIds.Contains(groupConnection.SecurityGroup))
                    {
                        groupIds.Add(groupConnection.SecurityGroup);
                    }
                }
            }

            return groupIds;
        }

        public static string Identity(string value)
        {
            return value;
        }

        /// <summary>
        /// Takes a snapshot of the whole security state, including a copy of the group table and
        /// the data source security values, in the form ApplySecurityInfo restores. It needs
        /// AppSettings.CurrentDataSource to be set. A null UserInfoID is logged as an empty string,
        /// since ToString on an empty nullable returns that.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.SecurityInfo CreateSecurityInfo()
        {
            ConnectionLogHelper.WriteDebugLog(Profiler.FormatMessage(UserInfoID.ToString()), Daldevel.RemoteDesktopManager.DebugLevel.Verbose, false);
            return new Daldevel.RemoteDesktopManager.Business.SecurityInfo(UserInfoID, CanAdd, CanDelete, CanEdit, IsAdministrator, CustomSecurity, groupInfos, GetCurrentUserTable(), AppSettings.CurrentDataSource.GetSecurityValues(), OfflineHash, OfflineUserName, Repositories);
        }

        /// <summary>
        /// Turns the stored group id strings into Guids. Empty arrays come back when security is
        /// disabled or no groups are known. A stored id that is not valid Guid text makes the Guid
        /// constructor throw a FormatException.
        /// </summary>
        public static System.Guid[] GetGroupIdArray()
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSecurityEnabled)
            {
                return new System.Guid[0];
            }

            if (groupInfos == null || groupInfos.Length == 0)
            {
                return new System.Guid[0];
            }

            return groupInfos.Select(groupId => new System.Guid(groupId)).ToArray();
        }

        /// <summary>
        /// Each entry may be a role Guid or a role name; FindRoleById decides which. Unresolved
        /// entries are skipped, the output follows the input order, and repeated ids produce
        /// repeated names.
        /// </summary>
        public static string[] GetUserNamesForRoles(string[] roleIds)
        {
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(roleIds))
            {
                return Daldevel.Utils.ArrayUtils.Empty;
            }

            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] roles = GetRoles();
            foreach (string roleId in roleIds)
            {
                Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity role = FindRoleById(roleId, roles);
                if (role != null)
                {
                    names.Add(role.UserSecurity.Name);
                }
            }

            return names.ToArray();
        }

        /// <summary>
        /// Searches the current group table for an exact, case-sensitive name match. The first
        /// matching row decides the result: its id if that cell holds a Guid, otherwise Guid.Empty
        /// without looking at later rows.
        /// </summary>
        public static System.Guid GetUserIdByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return System.Guid.Empty;
            }

            System.Data.DataTable table = GetCurrentUserTable();
            if (table == null)
            {
                return System.Guid.Empty;
            }

            foreach (System.Data.DataRow row in table.Rows)
            {
                if (row[StringTable.ReadString(31100)].ToString() != name)
                {
                    continue;
                }

                object idValue = row[StringTable.ReadString(7052)];
                if (idValue is System.Guid)
                {
                    return (System.Guid) idValue;
                }

                return System.Guid.Empty;
            }

            return System.Guid.Empty;
        }

        /// <summary>
        /// An empty or null id gives an empty string. Non-Guid text makes the Guid constructor
        /// throw a FormatException.
        /// </summary>
        public static string GetUserNameByIdText(string id, System.Data.DataTable table)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            return GetUserNameById(new System.Guid(id), table);
        }

        /// <summary>
        /// Compares upper-cased text forms, so differences in letter case in the stored id do not
        /// matter. A null table or the empty Guid gives an empty string, and the first matching
        /// row's name is returned.
        /// </summary>
        public static string GetUserNameById(System.Guid id, System.Data.DataTable table)
        {
            if (table == null || id == System.Guid.Empty)
            {
                return string.Empty;
            }

            foreach (System.Data.DataRow row in table.Rows)
            {
                string idText = id.ToString().ToUpperInvariant();
                if (row[StringTable.ReadString(7052)].ToString().ToUpperInvariant() == idText)
                {
                    return row[StringTable.ReadString(31100)].ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for a null connection and also when no group id resolves to a name. Names
        /// are sorted and then folded pairwise through a format string, with the separator as the
        /// middle argument. Example: names b and a are sorted to a, b, and the result is the format
        /// applied to a, the separator and b.
        /// </summary>
        public static string GetConnectionUserNames(Daldevel.RemoteDesktopManager.Business.Connection connection, string separator = ", ")
        {
            if (connection == null)
            {
                return null;
            }

            System.Collections.Generic.List<System.Guid> groupIds = GetAllGroupIds(connection);
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            System.Data.DataTable table = GetCurrentUserTable();
            foreach (System.Guid groupId in groupIds)
            {
                string name = GetUserNameById(groupId, table);
                if (string.IsNullOrEmpty(name))
                {
                    name = GetUserNameById(groupId, table);
                }

                if (!string.IsNullOrEmpty(name))
                {
                    names.Add(name);
                }
            }

            string result = null;
            if (names.Any())
            {
                result = names.OrderBy(name => name).Aggregate((first, second) => string.Format(StringTable.ReadString(593912), first, separator, second));
            }

            return result;
        }

        /// <summary>
        /// Combines GetGroupIds for the connection, the connection's own SecurityGroup and, for a
        /// child, everything found recursively on its parent, with no duplicates. Example: a child
        /// with group X whose parent list gives Y and X ends with X and Y, each once.
        /// </summary>
        public static System.Collections.Generic.List<System.Guid> GetAllGroupIds(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
            {
                return new System.Collections.Generic.List<System.Guid>();
            }

            System.Collections.Generic.List<System.Guid> groupIds = GetGroupIds(connection);
            if (connection.SecurityGroup != System.Guid.Empty && !groupIds.Contains(connection.SecurityGroup))
            {
                groupIds.Add(connection.SecurityGroup);
            }

            if (connection.IsChild)
            {
                System.Collections.Generic.List<System.Guid> parentGroupIds = GetAllGroupIds(connection.Parent);
                if (parentGroupIds != null)
                {
                    foreach (System.Guid parentGroupId in parentGroupIds)
                    {
                        if (!groupIds.Contains(parentGroupId))
                        {
                            groupIds.Add(parentGroupId);
                        }
                    }
                }
            }

            return groupIds;
        }

        /// <summary>
        /// Returns null, not an empty array, when subscriptions are disabled, no security object
        /// exists or the helper is not ready.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Entities.SubscriptionEntity[] GetSubscriptions(System.Guid subscriptionId)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSubscriptionEnabled || !ConnectionHelper.IsReady)
            {
                return null;
            }

            return CurrentUserSecurity.GetSubscriptions(subscriptionId);
        }

        /// <summary>
        /// Needs a current data source. A stored entry with no authentication type is marked as
        /// neither configured nor pre-configured. When nothing is stored, a new unconfigured entry
        /// with the default account name is returned, so the result is never null.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.TwoFactorInfo GetTwoFactorInfo(System.Guid userId)
        {
            Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactorInfo = ConnectionHelper.CurrentDataSource.Security.GetTwoFactorInfo(userId);
            if (twoFactorInfo != null)
            {
                if (twoFactorInfo.AuthenticationType == Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.None)
                {
                    twoFactorInfo.IsConfigured = false;
                    twoFactorInfo.IsPreConfigured = false;
                }

                return twoFactorInfo;
            }

            twoFactorInfo = new Daldevel.RemoteDesktopManager.Business.TwoFactorInfo();
            twoFactorInfo.AccountName = GoogleAuthenticatorDescriptor.DefaultAccountName;
            twoFactorInfo.AuthenticationType = Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.None;
            twoFactorInfo.IsConfigured = false;
            return twoFactorInfo;
        }

        /// <summary>
        /// Same normalization and default as GetTwoFactorInfo, but the lookup is by account name.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.TwoFactorInfo GetTwoFactorInfoByAccount(string userName)
        {
            Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactorInfo = ConnectionHelper.CurrentDataSource.Security.GetTwoFactorInfoByAccount(userName);
            if (twoFactorInfo != null)
            {
                if (twoFactorInfo.AuthenticationType == Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.None)
                {
                    twoFactorInfo.IsConfigured = false;
                    twoFactorInfo.IsPreConfigured = false;
                }

                return twoFactorInfo;
            }

            twoFactorInfo = new Daldevel.RemoteDesktopManager.Business.TwoFactorInfo();
            twoFactorInfo.AccountName = GoogleAuthenticatorDescriptor.DefaultAccountName;
            twoFactorInfo.AuthenticationType = Daldevel.RemoteDesktopManager.TwoFactorAuthenticationType.None;
            twoFactorInfo.IsConfigured = false;
            return twoFactorInfo;
        }

        /// <summary>
        /// Reads the id column of the user's table from GetUserTableFor as Guids. Disabled
        /// security, the empty Guid or a missing table give an empty array. Cell text that is not a
        /// Guid makes the constructor throw a FormatException.
        /// </summary>
        public static System.Guid[] GetUserGroupIds(System.Guid userId)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSecurityEnabled)
            {
                return new System.Guid[0];
            }

            if (userId == System.Guid.Empty)
            {
                return new System.Guid[0];
            }

            System.Data.DataTable table = GetUserTableFor(userId);
            if (table == null)
            {
                return new System.Guid[0];
            }

            return table.Rows.Cast<System.Data.DataRow>().Select(row => new System.Guid(row[StringTable.ReadString(7052)].ToString())).ToArray();
        }

        /// <summary>
        /// Delegates to the current security object and returns null when there is none.
        /// </summary>
        public static System.Data.DataTable GetUserInfoTable()
        {
            if (CurrentUserSecurity == null)
            {
                return null;
            }

            return CurrentUserSecurity.GetUserInfoTable();
        }

        /// <summary>
        /// Returns an empty string when security is disabled; otherwise the current security object
        /// resolves the index.
        /// </summary>
        public static string GetRoleDisplayName(int index)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSecurityEnabled)
            {
                return string.Empty;
            }

            return CurrentUserSecurity.GetRoleDisplayName(index);
        }

        /// <summary>
        /// Matches names exactly and case-sensitively against the cached users. Both no match and
        /// more than one match are logged and give null, so only a unique name yields an id.
        /// </summary>
        public static System.Nullable<System.Guid> GetUserIdByNameOrNull(string userName)
        {
            Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] users = GetUsers().Where(user => user.UserSecurity.Name == userName).ToArray();
            if (!users.Any())
            {
                ConnectionLogHelper.LogError(StringTable.ReadString(541135));
                return null;
            }

            if (users.Length > 1)
            {
                ConnectionLogHelper.LogError(StringTable.ReadString(541194));
                return null;
            }

            return users.First().UserSecurity.ID;
        }

        /// <summary>
        /// No match gives null without logging; several matches are logged and also give null.
        /// </summary>
        public static string GetUserNameByIdOrNull(System.Guid userId)
        {
            Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] users = GetUsers().Where(user => user.UserSecurity.ID == userId).ToArray();
            if (!users.Any())
            {
                return null;
            }

            if (users.Length > 1)
            {
                ConnectionLogHelper.LogError(StringTable.ReadString(541194));
                return null;
            }

            return users.First().UserSecurity.Name;
        }

        /// <summary>
        /// Returns an empty list while online access is requested, so no user list is loaded in
        /// that state.
        /// </summary>
        public static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Guid>> GetUserNameIdPairs()
        {
            if (OfflineManager.IsOnlineRequested)
            {
                return new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Guid>>();
            }

            Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] users = GetUsers();
            return users.Select(user => new System.Collections.Generic.KeyValuePair<string, System.Guid>(user.UserSecurity.Name, user.UserSecurity.ID)).ToList();
        }

        /// <summary>
        /// Returns an empty array unless the security object exists, is connected and the helper is
        /// ready.
        /// </summary>
        public static string[] GetRepositoryNames()
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsConnected || !ConnectionHelper.IsReady)
            {
                return new string[0];
            }

            return CurrentUserSecurity.GetRepositoryNames();
        }

        /// <summary>
        /// Checks for a name clash in the given security object's table. The row whose id equals
        /// the given id is skipped, so a record can keep its own name. Names are compared
        /// upper-cased. Both name and id must be non-null, and the table must exist.
        /// </summary>
        public static bool HasUserNamed(string name, string id, DataSourceSecurity dataSourceSecurity)
        {
            if (dataSourceSecurity == null)
            {
                return false;
            }

            System.Data.DataTable table = dataSourceSecurity.GetCurrentUserTable();
            foreach (System.Data.DataRow row in table.Rows)
            {
                if (row[StringTable.ReadString(7052)].ToString().ToUpper() == id.ToUpper())
                {
                    continue;
                }

                if (row[StringTable.ReadString(31100)].ToString().ToUpper() == name.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the group's id appears in the current group table, comparing upper-cased
        /// text. A null group or missing table gives false.
        /// </summary>
        public static bool HasRecord(ConnectionInfo2 groupInfo)
        {
            if (groupInfo == null)
            {
                return false;
            }

            System.Data.DataTable table = GetCurrentUserTable();
            if (table == null)
            {
                return false;
            }

            foreach (System.Data.DataRow row in table.Rows)
            {
                if (row[StringTable.ReadString(7052)].ToString().ToUpper() == groupInfo.Id.ToString().ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The empty group, an administrator or a session without UserInfoID always count as
        /// members. Callers checking many groups can pass groupIds once to avoid reloading the
        /// user's groups on each call.
        /// </summary>
        public static bool IsInGroup(System.Guid groupId, System.Collections.Generic.IEnumerable<System.Guid> groupIds = null)
        {
            if (groupId == System.Guid.Empty || IsAdministrator || UserInfoID == null)
            {
                return true;
            }

            if (groupIds == null)
            {
                groupIds = GetUserGroupIds(UserInfoID.Value);
            }

            foreach (System.Guid currentGroupId in groupIds)
            {
                if (currentGroupId == groupId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Administrators pass, and so does everyone when the data source does not manage
        /// repository access. A null or empty id maps to the empty Guid, which the default
        /// Repositories array contains, and text that is not a Guid is denied. Example: with the
        /// defaults, an empty id returns true.
        /// </summary>
        public static bool HasRepositoryAccess(string repositoryIdText)
        {
            if (IsAdministrator)
            {
                return true;
            }

            if (!CanManageRepositoryAccess)
            {
                return true;
            }

            if (Repositories == null)
            {
                return false;
            }

            System.Guid repositoryId;
            if (string.IsNullOrEmpty(repositoryIdText))
            {
                repositoryId = System.Guid.Empty;
            }
            else
            {
                if (!System.Guid.TryParse(repositoryIdText, out repositoryId))
                {
                    return false;
                }
            }

            return Repositories.Any(repository => repository.ID == repositoryId);
        }

        /// <summary>
        /// Builds the Base64 salt bytes followed by the UTF-16 password bytes. Example: a 16-byte
        /// salt and the password ab, which is 4 bytes, give a 20-byte input. That input is hashed
        /// with the named algorithm and returned as Base64. An empty password is returned
        /// unchanged, and an unknown algorithm name gives null.
        /// </summary>
        public static string ComputeSaltedHash(string password, string salt, string hashAlgorithmName)
        {
            if (string.IsNullOrEmpty(password))
            {
                return password;
            }

            byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(password);
            byte[] saltBytes = System.Convert.FromBase64String(salt);
            byte[] combinedBytes = new byte[saltBytes.Length + passwordBytes.Length];
            System.Buffer.BlockCopy(saltBytes, 0, combinedBytes, 0, saltBytes.Length);
            System.Buffer.BlockCopy(passwordBytes, 0, combinedBytes, saltBytes.Length, passwordBytes.Length);
            System.Security.Cryptography.HashAlgorithm hashAlgorithm = System.Security.Cryptography.HashAlgorithm.Create(hashAlgorithmName);
            if (hashAlgorithm == null)
            {
                return null;
            }

            byte[] hashBytes = hashAlgorithm.ComputeHash(combinedBytes);
            return System.Convert.ToBase64String(hashBytes);
        }

        /// <summary>
        /// Editions without security management fail silently. Otherwise a warning dialog is shown
        /// when there is no current data source or it is not an advanced one.
        /// </summary>
        public static bool CheckSqlServerOnly()
        {
            if (!Edition.HasSecurityManagement())
            {
                return false;
            }

            if (ConnectionHelper.CurrentDataSource == null || !ConnectionHelper.CurrentDataSource.IsAdvancedDataSource)
            {
                AppServices.Dialogs.ShowWarning(ErrorMessages.SecurityManagementSqlServerOnly);
                return false;
            }

            return true;
        }

        /// <summary>
        /// With skip set, the answer is false before values is enumerated. Otherwise values must be
        /// non-null, and items are compared case-insensitively.
        /// </summary>
        public static bool ContainsCaseInsensitive(string value, bool skip, System.Collections.Generic.IEnumerable<string> values)
        {
            if (skip)
            {
                return false;
            }

            foreach (string item in values)
            {
                if (Daldevel.Utils.StringUtils.AreCaseInsensitiveEquals(item, value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both the user name and the password must be non-empty. The password's HashString value
        /// must equal OfflineHash, and the user name must equal OfflineUserName exactly, including
        /// letter case.
        /// </summary>
        public static bool IsOfflineLoginValid(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            if (HashString(password) != OfflineHash)
            {
                return false;
            }

            return userName == OfflineUserName;
        }

        /// <summary>
        /// Delegates to the current security object and returns false when there is none.
        /// </summary>
        public static bool IsRepositoryAllowed(System.Guid repositoryId)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.IsRepositoryAllowed(repositoryId);
        }

        /// <summary>
        /// Reads the layout SaveEncryptedFile writes: the encrypted salt, the separator, then the
        /// encrypted content. A missing file gives a new instance, which needs a parameterless
        /// constructor, or default(T). machineName lets a file written on another machine be read,
        /// since that machine name encrypted the salt.
        /// </summary>
        public static T LoadEncrypted<T>(string fileName, bool createIfMissing, string machineName = null)
        {
            if (!System.IO.File.Exists(fileName))
            {
                if (createIfMissing)
                {
                    return (T)System.Activator.CreateInstance(typeof(T));
                }

                return default(T);
            }

            System.Xml.Serialization.XmlSerializer serializer = Serializer.GetXmlSerializer(typeof(T));
            string content = Daldevel.Utils.FileUtils.ReadAllText(fileName);
            int separatorIndex = content.IndexOf(StringTable.ReadString(68089), System.StringComparison.Ordinal);
            string salt = string.Empty;
            if (separatorIndex > -1)
            {
                if (string.IsNullOrEmpty(machineName))
                {
                    machineName = System.Environment.MachineName;
                }

                // The salt was encrypted with the machine name as its own salt, so the same name
                // is needed here to recover it.
                salt = DecryptBase64String(content.Substring(0, separatorIndex), GetPassPhrase(), machineName);
            }

            // With no separator the index is -1, so this keeps the whole text and the salt stays
            // empty. Otherwise it skips one character past the separator's start, which fits only
            // a one-character separator.
            content = content.Substring(separatorIndex + 1);
            content = DecryptBase64String(content, GetPassPhrase(), salt);
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
            {
                T result = (T)serializer.Deserialize(stream);
                // Results that implement IPostDeserializeHandler get OnDeserialized called once
                // deserialization is complete.
                NotifyDeserialized(result as IPostDeserializeHandler);
                return result;
            }
        }

        /// <summary>
        /// Same decryption and layout as LoadEncrypted, but the text comes from a keychain entry. A
        /// missing entry gives default(T).
        /// </summary>
        public static T LoadEncryptedFromText<T>(string service, string account, string machineName = null)
        {
            System.Xml.Serialization.XmlSerializer serializer = Serializer.GetXmlSerializer(typeof(T));
            string content;
            if (!KeychainStore.TryGetPassword(service, account, out content))
            {
                return default(T);
            }

            int separatorIndex = content.IndexOf(StringTable.ReadString(68089), System.StringComparison.Ordinal);
            string salt = string.Empty;
            if (separatorIndex > -1)
            {
                if (string.IsNullOrEmpty(machineName))
                {
                    machineName = System.Environment.MachineName;
                }

                salt = DecryptBase64String(content.Substring(0, separatorIndex), GetPassPhrase(), machineName);
            }

            content = content.Substring(separatorIndex + 1);
            content = DecryptBase64String(content, GetPassPhrase(), salt);
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
            {
                T result = (T)serializer.Deserialize(stream);
                NotifyDeserialized(result as IPostDeserializeHandler);
                return result;
            }
        }

        /// <summary>
        /// Used for offline sessions: the add, edit and delete rights follow the data source's
        /// AllowOfflineEdit setting. The user becomes a non-administrator without UserInfoID, with
        /// restricted custom security and only the default repository. The return value says
        /// whether the stored offline data is valid. AppSettings.CurrentDataSource must be set.
        /// </summary>
        public static bool ResetToOffline()
        {
            bool allowOfflineEdit = AppSettings.CurrentDataSource.AllowOfflineEdit;
            CanAdd = allowOfflineEdit;
            CanDelete = allowOfflineEdit;
            CanEdit = allowOfflineEdit;

            IsAdministrator = false;
            UserInfoID = null;
            CustomSecurity = new Daldevel.RemoteDesktopManager.Business.CustomSecurity(false);
            Repositories = new Daldevel.RemoteDesktopManager.Business.Repository[] {new Daldevel.RemoteDesktopManager.Business.Repository(System.Guid.Empty)};
            return OfflineManager.IsOfflineDataValid(AppSettings.CurrentDataSource);
        }

        /// <summary>
        /// First sets full administrator rights. It keeps them for non-advanced sources or sources
        /// with security off. Otherwise it finds the integrated user, possibly creates it, and
        /// replaces the defaults with that user's rights, groups, roles and repositories. A false
        /// return means registration or user creation failed.
        /// </summary>
        public static bool LoadIntegratedUser(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return false;
            }

            // When registration fails, the method returns before touching any state, so the
            // previous session's rights stay in force.
            if (!ConnectionIdRegistry.Register(dataSource))
            {
                return false;
            }

            CustomRoles = new string[0];

            CanAdd = true;
            CanDelete = true;
            CanEdit = true;

            IsAdministrator = true;
            UserInfoID = null;
            CustomSecurity = new Daldevel.RemoteDesktopManager.Business.CustomSecurity(true);
            Repositories = new Daldevel.RemoteDesktopManager.Business.Repository[] {new Daldevel.RemoteDesktopManager.Business.Repository(System.Guid.Empty)};
            OverrideApplier.UserOverrides = null;

            ConnectionDataSourceBase security = dataSource.Security;

            if (!dataSource.IsAdvancedDataSource || security == null)
            {
                ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(541295), Daldevel.RemoteDesktopManager.DebugLevel.Minimum, false);
                return true;
            }

            if (!security.IsSecurityEnabled)
            {
                ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(541352) + security.GetType(), Daldevel.RemoteDesktopManager.DebugLevel.Minimum, false);
                return true;
            }

            ConnectionLogHelper.WriteDebugLog(Profiler.FormatMessage(StringTable.ReadString(541451) + security.UserName), Daldevel.RemoteDesktopManager.DebugLevel.Minimum, false);
            Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user = security.FindIntegratedUser();
            // Without a user record, the error dialog appears only when the minimum debug level is
            // enabled. The two auto-create branches return while the full-rights defaults set
            // above are still in place. The last path first drops every right and then creates a
            // non-administrator user.
            if (user == null)
            {
                if (AppConfig.ActionQueueSettings.IsLevelEnabled(Daldevel.RemoteDesktopManager.DebugLevel.Minimum))
                {
                    AppServices.Dialogs.ShowError(string.Format(ErrorMessages.UnableToFindIntegratedUserWithDefault, security.UserName));
                }

                ConnectionLogHelper.WriteDebugLog(Profiler.FormatMessage(StringTable.ReadString(541488) + security.UserName), Daldevel.RemoteDesktopManager.DebugLevel.Minimum, false);

                if (security.AutoCreateAdministrator)
                {
                    if (!CreateIntegratedUser(security.UserName, true, false))
                    {
                        return false;
                    }

                    ConnectionLogHelper.WriteDebugLog(Profiler.FormatMessage(StringTable.ReadString(541535)), Daldevel.RemoteDesktopManager.DebugLevel.Minimum, false);
                    return true;
                }

                if (security.AutoCreateDomainAdministrator)
                {
                    if (!CreateIntegratedUser(security.UserName, false, true))
                    {
                        return false;
                    }

                    ConnectionLogHelper.WriteDebugLog(Profiler.FormatMessage(StringTable.ReadString(541594)), Daldevel.RemoteDesktopManager.DebugLevel.Minimum, false);
                    return true;
                }

                CanAdd = false;
                CanDelete = false;
                CanEdit = false;

                IsAdministrator = false;
                CustomSecurity = new Daldevel.RemoteDesktopManager.Business.CustomSecurity(false);
                Repositories = new Daldevel.RemoteDesktopManager.Business.Repository[] {new Daldevel.RemoteDesktopManager.Business.Repository(System.Guid.Empty)};
                IsChangePasswordAllowed = false;

                return CreateIntegratedUser(security.UserName, false, false);
            }

            // Reset so that administrators keep a null group list, which tells GetUserTableFor not
            // to filter.
            groupInfos = null;

            if (!user.UserSecurity.IsAdministrator)
            {
                // MergeRoles changes user in place: its rights, Groups, custom security and
                // repositories. It must run before the flags are read below, and groupInfos is
                // taken from the Groups it wrote.
                if (security.CanManageGroups)
                {
                    string[] groups = user.GetGroups();
                    MergeRoles(user, GetRoles());

                    groupInfos = user.Groups;
                }
                else
                {
                    groupInfos = GetUserGroupIds(user.UserSecurity.ID).Select(groupId => groupId.ToString()).ToArray();
                }
            }

            ConnectionLogHelper.WriteDebugLog(Profiler.FormatMessage(StringTable.ReadString(541657) + user.UserSecurity.IsAdministrator), Daldevel.RemoteDesktopManager.DebugLevel.Minimum, false);
            IsAdministrator = user.UserSecurity.IsAdministrator;
            CanAdd = user.UserSecurity.CanAdd || IsAdministrator;
            CanDelete = user.UserSecurity.CanDelete || IsAdministrator;
            CanEdit = user.UserSecurity.CanEdit || IsAdministrator;
            IsChangePasswordAllowed = user.UserAccount.IsChangePasswordAllowed;
            // Default custom security follows the administrator flag. A non-empty serialized value
            // replaces it, and administrators then get the listed flags forced on even if the
            // stored value turned them off.
            CustomSecurity = new Daldevel.RemoteDesktopManager.Business.CustomSecurity(IsAdministrator);
            UserInfoID = user.UserSecurity.ID;
            OverrideApplier.UserOverrides = user.UserAccount.ConnectionOverrides;

            if (user.UserSecurity.CustomSecurity != null)
            {
                string customSecurityText = user.UserSecurity.CustomSecurity;
                if (!string.IsNullOrEmpty(customSecurityText))
                {
                    CustomSecurity = Serializer.Deserialize<Daldevel.RemoteDesktopManager.Business.CustomSecurity>(customSecurityText);
                }

                if (IsAdministrator)
                {
                    CustomSecurity.CanExport = true;
                    CustomSecurity.CanImport = true;
                    CustomSecurity.CanViewDetails = true;
                    CustomSecurity.CanViewInformations = true;
                    CustomSecurity.AllowDragAndDrop = true;
                }
            }

            // The user's direct roles plus the names of the roles listed in the custom security
            // object, resolved by GetUserNamesForRoles.
            CustomRoles = Daldevel.Utils.ArrayUtils.Concat(user.Roles, GetUserNamesForRoles(CustomSecurity.CustomRoles));

            Repositories = user.UserSecurity.GetRepositories();
            return true;
        }

        /// <summary>
        /// Looks for another repository with the same name, compared case-insensitively, ignoring
        /// repositoryId so a repository can keep its own name. An empty name returns true. The list
        /// is loaded between BeginUpdate and EndUpdate on the current data source.
        /// </summary>
        public static bool HasRepositoryForUser(string name, System.Guid repositoryId, DataSourceSecurity dataSourceSecurity)
        {
            if (dataSourceSecurity == null)
            {
                return false;
            }

            AppSettings.CurrentDataSource.BeginUpdate();

            Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[] repositories = dataSourceSecurity.LoadRepositories(true);
            AppSettings.CurrentDataSource.EndUpdate();

            if (string.IsNullOrEmpty(name))
            {
                return true;
            }

            return repositories.Any(repository => repository.ID != repositoryId && string.Compare(repository.Name, name, System.StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        /// <summary>
        /// Loads the full list, including the default entry, and checks whether any repository has
        /// the given ID.
        /// </summary>
        public static bool HasRepositoryById(System.Guid repositoryId, DataSourceSecurity dataSourceSecurity)
        {
            if (dataSourceSecurity == null)
            {
                return false;
            }

            AppSettings.CurrentDataSource.BeginUpdate();

            Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[] repositories = dataSourceSecurity.LoadRepositories(true);
            AppSettings.CurrentDataSource.EndUpdate();

            return repositories.Any(repository => repository.ID == repositoryId);
        }

        /// <summary>
        /// Forces the next GetCurrentUserTable and GetUserTableFor calls to reload from the data
        /// source.
        /// </summary>
        public static void ClearCachedTables()
        {
            cachedUserTable = null;
            cachedUserTableKey = null;

            cachedGroupTable = null;
            cachedGroupTableKey = null;
        }

        /// <summary>
        /// Needs a current data source; its security object does the check.
        /// </summary>
        public static bool CheckUserSecurity(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user, string value)
        {
            return ConnectionHelper.CurrentDataSource.Security.CheckUserSecurity(user, value);
        }

        /// <summary>
        /// Clears the group and user tables and the role and user lists between BeginUpdate and
        /// EndUpdate. The repository cache is not cleared here; it reloads only when the CacheKey
        /// changes.
        /// </summary>
        public static void ClearCachedLists()
        {
            AppSettings.CurrentDataSource.BeginUpdate();
            ClearCachedTables();

            cachedRoles = null;
            cachedRolesKey = null;

            cachedUsers = null;
            cachedUsersKey = null;
            AppSettings.CurrentDataSource.EndUpdate();
        }

        /// <summary>
        /// A null role gives false. Names are compared after lower-casing, so a role named Admin
        /// matches a stored admin.
        /// </summary>
        public static bool HasRole(Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity role)
        {
            if (role == null)
            {
                return false;
            }

            Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] roles = GetRoles();
            return roles.Any(existingRole => existingRole.UserSecurity.Name.ToLower() == role.UserSecurity.Name.ToLower());
        }

        /// <summary>
        /// Excludes the role with the given id so an edited role can keep its name, and compares
        /// names upper-cased. The id must be valid Guid text, or the constructor inside the
        /// predicate throws a FormatException.
        /// </summary>
        public static bool HasRoleForUser(string name, string id, DataSourceSecurity dataSourceSecurity)
        {
            if (dataSourceSecurity == null)
            {
                return false;
            }

            Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] roles = dataSourceSecurity.GetRoles();

            return roles.Any(role => role.UserSecurity.ID != new System.Guid(id) && role.UserSecurity.Name.ToUpper() == name.ToUpper());
        }

        /// <summary>
        /// Returns Failed without a security object; otherwise the security object saves the
        /// record.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.SaveDataRowResult SaveRecord(ConnectionInfo2 groupInfo)
        {
            if (CurrentUserSecurity == null)
            {
                return Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed;
            }

            Daldevel.RemoteDesktopManager.SaveDataRowResult result = CurrentUserSecurity.SaveRecord(groupInfo);
            return result;
        }

        /// <summary>
        /// CreateSalt makes every write use a new salt. The content is encrypted with that salt,
        /// and the salt itself is encrypted with the machine name so LoadEncrypted can recover it.
        /// The file is overwritten as UTF-8. An empty serialization writes nothing. A failure of
        /// the optional file-system encryption is only logged.
        /// </summary>
        public static void SaveEncryptedFile(string fileName, object value, string salt, bool encryptFile)
        {
            salt = CreateSalt(salt);
            if (value == null)
            {
                throw new System.ArgumentNullException(StringTable.ReadString(529367));
            }

            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentNullException(StringTable.ReadString(541728));
            }

            string content = Serializer.Serialize(value);
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            content = EncryptToBase64String(content, GetPassPhrase(), salt);
            string encryptedSalt = EncryptToBase64String(salt, GetPassPhrase(), System.Environment.MachineName);

            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.UTF8))
            {
                writer.Write(encryptedSalt);
                writer.Write(StringTable.ReadString(68089));
                writer.Write(content);
            }

            try
            {
                if (encryptFile)
                {
                    System.IO.File.Encrypt(fileName);
                }
            }
            catch (System.Exception exception)
            {
                ConnectionLogHelper.LogError(exception, true);
            }
        }

        /// <summary>
        /// Builds the same salt, separator and content text as SaveEncryptedFile and stores it in
        /// the keychain. If saving a new entry fails, it tries updating an existing one. False
        /// means empty serialized content or both calls failing.
        /// </summary>
        public static bool SaveEncryptedFileWithHash(string service, string account, object value, string salt)
        {
            salt = CreateSalt(salt);
            if (value == null)
            {
                throw new System.ArgumentNullException(StringTable.ReadString(529367));
            }

            if (string.IsNullOrEmpty(service))
            {
                throw new System.ArgumentNullException(StringTable.ReadString(541745));
            }

            if (string.IsNullOrEmpty(account))
            {
                throw new System.ArgumentNullException(StringTable.ReadString(541768));
            }

            string content = Serializer.Serialize(value);
            if (string.IsNullOrEmpty(content))
            {
                return false;
            }

            content = EncryptToBase64String(content, GetPassPhrase(), salt);
            string encryptedSalt = EncryptToBase64String(salt, GetPassPhrase(), System.Environment.MachineName);
            string entry = encryptedSalt + StringTable.ReadString(68089) + content;

            if (!KeychainStore.SavePassword(service, account, entry))
            {
                if (!KeychainStore.UpdatePassword(service, account, entry))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns Failed without a security object; otherwise the security object saves the
        /// repository.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.SaveDataRowResult SaveRepository(Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity repository)
        {
            if (CurrentUserSecurity == null)
            {
                return Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed;
            }

            return CurrentUserSecurity.SaveRepository(repository);
        }

        /// <summary>
        /// Returns Failed without a security object; otherwise the security object saves the role
        /// and its groups.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.SaveDataRowResult SaveRole(Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity role, System.Guid[] groupIds)
        {
            if (CurrentUserSecurity == null)
            {
                return Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed;
            }

            return CurrentUserSecurity.SaveRole(role, groupIds);
        }

        /// <summary>
        /// Returns null under the same conditions as GetSubscriptions; otherwise the security
        /// object saves the subscriptions.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Entities.SaveInfoItem[] SaveSubscriptions(Daldevel.RemoteDesktopManager.Business.Entities.SubscriptionEntity[] subscriptions)
        {
            if (CurrentUserSecurity == null || !CurrentUserSecurity.IsSubscriptionEnabled || !ConnectionHelper.IsReady)
            {
                return null;
            }

            return CurrentUserSecurity.SaveSubscriptions(subscriptions);
        }

        /// <summary>
        /// Needs a current data source; its security object stores the entry.
        /// </summary>
        public static bool SaveTwoFactorInfo(string userName, Daldevel.RemoteDesktopManager.Business.TwoFactorInfo twoFactorInfo)
        {
            return ConnectionHelper.CurrentDataSource.Security.SaveTwoFactorInfo(userName, twoFactorInfo);
        }

        /// <summary>
        /// Returns Failed without a security object; otherwise all arguments go to its SaveUser.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.SaveDataRowResult SaveUser(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user, bool isNew, string password, ConnectionDataSourceBase.SharingMode sharingMode, System.Guid[] groupIds)
        {
            if (CurrentUserSecurity == null)
            {
                return Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed;
            }

            return CurrentUserSecurity.SaveUser(user, isNew, password, sharingMode, groupIds);
        }

        /// <summary>
        /// Restores the state captured by CreateSecurityInfo, and a null input changes nothing. The
        /// group table is installed with a null key, so GetCurrentUserTable reuses it only while
        /// online access is requested and otherwise reloads. AppSettings.CurrentDataSource must be
        /// set to receive the security values.
        /// </summary>
        public static void ApplySecurityInfo(Daldevel.RemoteDesktopManager.Business.SecurityInfo securityInfo)
        {
            if (securityInfo == null)
            {
                return;
            }

            CanAdd = securityInfo.CanAdd;
            CanDelete = securityInfo.CanDelete;
            CanEdit = securityInfo.CanEdit;

            IsAdministrator = securityInfo.IsAdministrator;
            CustomSecurity = securityInfo.CustomSecurity;
            Repositories = securityInfo.Repositories;
            OverrideApplier.UserOverrides = securityInfo.UserOverrideString;

            UserInfoID = securityInfo.UserInfoID;

            groupInfos = securityInfo.GroupInfos;
            cachedGroupTable = securityInfo.GroupInfosTable;
            cachedGroupTableKey = null;

            AppSettings.CurrentDataSource.SetSecurityValues(securityInfo.SecurityValues);

            OfflineHash = securityInfo.OfflineHash;
            OfflineUserName = securityInfo.OfflineUser;
        }

        /// <summary>
        /// Needs a current data source; its security object applies the override.
        /// </summary>
        public static void SetUserOverride(string userId, bool value)
        {
            ConnectionHelper.CurrentDataSource.Security.SetUserOverride(userId, value);
        }

        /// <summary>
        /// Without a security object the result is a one-element array holding None, not an empty
        /// array.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.ServerUserType[] GetServerUserTypes()
        {
            if (CurrentUserSecurity == null)
            {
                return new Daldevel.RemoteDesktopManager.ServerUserType[] {Daldevel.RemoteDesktopManager.ServerUserType.None};
            }

            return CurrentUserSecurity.GetServerUserTypes();
        }

        /// <summary>
        /// Returns Failed without a security object; otherwise the security object saves the names.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.SaveDataRowResult SaveUserNames(string[] userNames)
        {
            if (CurrentUserSecurity == null)
            {
                return Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed;
            }

            return CurrentUserSecurity.SaveUserNames(userNames);
        }

        /// <summary>
        /// Delegates to the current security object and returns false when there is none.
        /// </summary>
        public static bool IsUserValid(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user)
        {
            if (CurrentUserSecurity == null)
            {
                return false;
            }

            return CurrentUserSecurity.IsUserValid(user);
        }

        /// <summary>
        /// Null or empty name or id, a missing security object or a null user list all give false.
        /// Users are loaded without the cache, the user with the given id is excluded, and names
        /// are compared upper-cased.
        /// </summary>
        public static bool HasUserWithName(string name, string id, DataSourceSecurity dataSourceSecurity)
        {
            if (dataSourceSecurity == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] users = dataSourceSecurity.GetUsers(false);
            if (users == null)
            {
                return false;
            }

            return users.Any(user => user.UserSecurity.ID != new System.Guid(id) && user.UserSecurity.Name.ToUpper() == name.ToUpper());
        }

        /// <summary>
        /// Needs a current data source; its security object performs the check.
        /// </summary>
        public static bool CheckTwoFactor(string userName, bool firstOption, bool secondOption)
        {
            return ConnectionHelper.CurrentDataSource.Security.CheckTwoFactor(userName, firstOption, secondOption);
        }

        static System.Security.Principal.WindowsIdentity GetCurrentWindowsIdentity()
        {
            return System.Security.Principal.WindowsIdentity.GetCurrent();
        }

        /// <summary>
        /// Does nothing for a null handler, so results that do not implement the interface are
        /// accepted.
        /// </summary>
        static void NotifyDeserialized(IPostDeserializeHandler handler)
        {
            if (handler == null)
            {
                return;
            }

            handler.OnDeserialized();
        }

        /// <summary>
        /// Used for granted outcomes; the result carries only the operation mode.
        /// </summary>
        static AccessResult CreateAllowedResult(Daldevel.RemoteDesktopManager.SaveMode saveMode)
        {
            return new AccessResult(saveMode);
        }

        /// <summary>
        /// Used for denials; the result carries the mode and the error that explains the denial.
        /// </summary>
        static AccessResult CreateDeniedResult(Daldevel.RemoteDesktopManager.SaveMode saveMode, AccessResult.ValidationError error)
        {
            return new AccessResult(saveMode, error);
        }

        /// <summary>
        /// Returns true without creating anything when the data source is not connected or cannot
        /// manage integration. Otherwise it saves an enabled user whose administrator flag is set
        /// if either argument asks for it, with serialized custom security to match. A Failed save
        /// or any exception gives false. On success an identification entry is written to the data
        /// source log.
        /// </summary>
        static bool CreateIntegratedUser(string userName, bool isAdministrator, bool isDomainAdministrator)
        {
            if (!ConnectionHelper.CurrentDataSource.Security.IsConnected || !ConnectionHelper.CurrentDataSource.Security.CanManageIntegration)
            {
                return true;
            }

            try
            {
                Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user = Daldevel.RemoteDesktopManager.Business.Entities.UserEntity.Create();
                user.UserSecurity.Name = userName;
                user.UserSecurity.IsAdministrator = isAdministrator || isDomainAdministrator;
                user.UserSecurity.IsEnabled = true;

                Daldevel.RemoteDesktopManager.Business.CustomSecurity customSecurity = new Daldevel.RemoteDesktopManager.Business.CustomSecurity(user.UserSecurity.IsAdministrator);
                ConnectionDataSourceBase.UserSharingMode sharingMode = new ConnectionDataSourceBase.UserSharingMode(false, true);
                user.UserSecurity.CustomSecurity = Serializer.Serialize(customSecurity);

                Daldevel.RemoteDesktopManager.SaveDataRowResult result = ConnectionHelper.CurrentDataSource.Security.SaveUser(user, false, null, sharingMode);
                if (result == Daldevel.RemoteDesktopManager.SaveDataRowResult.Failed)
                {
                    return false;
                }

                string detail = string.Empty;
                if (isAdministrator)
                {
                    detail = StringTable.ReadString(541791);
                }
                else if (isDomainAdministrator)
                {
                    detail = StringTable.ReadString(541808);
                }

                ConnectionHelper.CurrentDataSource.Log.Write(new LogMessage(ConnectionHelper.CurrentDataSource.ID.ToString(), Daldevel.RemoteDesktopManager.ConnectionLogMessage.IdentificationSuccessful, userName, StringTable.ReadString(541827) + detail));
                return true;
            }
            catch (System.Exception exception)
            {
                ConnectionLogHelper.HandleThreadAbort(exception);
                return false;
            }
        }

        /// <summary>
        /// Null or empty input gives false. Ids are compared upper-cased, so the letter case of
        /// Guid text does not matter.
        /// </summary>
        static bool ContainsId(string[] ids, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(ids))
            {
                return false;
            }

            foreach (string currentId in ids)
            {
                if (currentId.ToUpper() == id.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Text that parses as a Guid matches only role IDs. Any other text matches role names
        /// ignoring case. Without a match the result is null.
        /// </summary>
        static Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity FindRoleById(string id, Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] roles)
        {
            System.Guid roleId;
            if (!System.Guid.TryParse(id, out roleId))
            {
                return roles.FirstOrDefault(role => string.Equals(role.UserSecurity.Name, id, System.StringComparison.OrdinalIgnoreCase));
            }

            return roles.FirstOrDefault(role => role.UserSecurity.ID == roleId);
        }

        /// <summary>
        /// A fresh Guid, formatted with a string-table format specifier, plus the machine name and
        /// the caller's salt makes every saved file or entry use a different salt. That is why the
        /// salt is stored encrypted next to the content.
        /// </summary>
        static string CreateSalt(string salt)
        {
            System.Guid guid = System.Guid.NewGuid();
            return guid.ToString(StringTable.ReadString(541880)) + System.Environment.MachineName + salt;
        }

        /// <summary>
        /// Needs cachedRepositories to be non-null, which both callers ensure. The clone is
        /// shallow, so the entities are shared with the cache.
        /// </summary>
        static Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[] FilterRepositories(bool includeDefault)
        {
            Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[] repositories = (Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity[]) cachedRepositories.Clone();
            if (includeDefault)
            {
                return repositories;
            }

            return repositories.Where(repository => repository.ID != System.Guid.Empty).ToArray();
        }

        /// <summary>
        /// This method and the three below return the fixed parameters every encryption and
        /// decryption helper shares. Changing any of them makes data written earlier undecryptable.
        /// </summary>
        static string GetHashAlgorithmName()
        {
            return StringTable.ReadString(541883);
        }

        static string GetInitVector()
        {
            return StringTable.ReadString(541892);
        }

        static string GetPassPhrase()
        {
            return StringTable.ReadString(541925);
        }

        /// <summary>
        /// Given in bits. The key-using helpers divide it by 8, so keys are 32 bytes long.
        /// </summary>
        static int GetKeySize()
        {
            return 256;
        }

        /// <summary>
        /// Passed to PasswordDeriveBytes as the number of hash iterations for key derivation.
        /// </summary>
        static int GetIterations()
        {
            return 2;
        }

        /// <summary>
        /// Folds the rights of every enabled role the user belongs to into the user object.
        /// Membership matches the role's ID or its domain-stripped name against the user's
        /// upper-cased role list. An administrator role grants everything; otherwise the add, edit
        /// and delete rights are OR-ed. Example: a user without CanAdd in a role with CanAdd ends
        /// with CanAdd. Administrators and empty role lists are left unchanged.
        /// </summary>
        static void MergeRoles(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user, Daldevel.RemoteDesktopManager.Business.Entities.RoleEntity[] roles)
        {
            if (roles == null || roles.Length == 0 || user.UserSecurity.IsAdministrator)
            {
                return;
            }

            Daldevel.RemoteDesktopManager.Business.RoleSecurityGroupDetails groupDetails = new Daldevel.RemoteDesktopManager.Business.RoleSecurityGroupDetails(user);
            Daldevel.RemoteDesktopManager.Business.CustomSecurity customSecurity = user.UserSecurity.GetCustomSecurityObject();

            // The user's direct roles win; the custom security roles are used only when those are
            // null.
            string[] userRoles = user.Roles ?? customSecurity.CustomRoles ?? new string[0];
            string[] upperRoles = userRoles.Select(roleName => roleName.ToUpperInvariant()).ToArray();

            System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Repository> repositories = user.UserSecurity.GetRepositories().ToList();

            foreach (Daldevel.RemoteDesktopManager.Business.Entities.UserEntity role in roles)
            {
                string roleName = role.UserSecurity.Name.ToUpperInvariant();
                roleName = UserNameHelper.StripDomainFromUserName(roleName);
                if (!Daldevel.Utils.ArrayUtils.Exists(upperRoles, role.UserSecurity.ID.ToString().ToUpperInvariant()) && !Daldevel.Utils.ArrayUtils.Exists(upperRoles, roleName))
                {
                    continue;
                }

                if (!role.UserSecurity.IsEnabled)
                {
                    continue;
                }

                if (role.UserSecurity.IsAdministrator)
                {
                    user.UserSecurity.IsAdministrator = true;
                    user.UserSecurity.CanDelete = true;
                    user.UserSecurity.CanEdit = true;
                    user.UserSecurity.CanAdd = true;
                    customSecurity.GrantAll();
                }
                else
                {
                    user.UserSecurity.CanAdd |= role.UserSecurity.CanAdd;
                    user.UserSecurity.CanEdit |= role.UserSecurity.CanEdit;
                    user.UserSecurity.CanDelete |= role.UserSecurity.CanDelete;
                }

                Daldevel.RemoteDesktopManager.Business.CustomSecurity roleSecurity = role.UserSecurity.GetCustomSecurityObject();
                if (roleSecurity.AllowDragAndDrop)
                {
                    customSecurity.AllowDragAndDrop = true;
                }

                // Offline mode keeps the highest level found among the user and its roles, instead
                // of OR-ing a flag.
                if (roleSecurity.OfflineMode > customSecurity.OfflineMode)
                {
                    customSecurity.OfflineMode = roleSecurity.OfflineMode;
                }

                if (roleSecurity.AllowRevealPassword)
                {
                    customSecurity.AllowRevealPassword = true;
                }

                if (roleSecurity.CanExport)
                {
                    customSecurity.CanExport = true;
                }

                if (roleSecurity.CanImport)
                {
                    customSecurity.CanImport = true;
                }

                if (roleSecurity.CanViewDetails)
                {
                    customSecurity.CanViewDetails = true;
                }

                if (roleSecurity.CanViewInformations)
                {
                    customSecurity.CanViewInformations = true;
                }

                if (roleSecurity.DenyAddInRoot)
                {
                    customSecurity.DenyAddInRoot = true;
                }

                string[] roleGroups = role.GetGroups();
                if (roleGroups != null)
                {
                    foreach (string roleGroup in roleGroups)
                    {
                        // Group-level denials are gathered per group in groupDetails. The
                        // aggregated add, edit and delete denials are then copied back after each
                        // role, so the last copy reflects every role seen so far.
                        groupDetails.AddGroup(roleGroup, roleSecurity.DenyAdd, roleSecurity.DenyEdit, roleSecurity.DenyDelete);
                    }
                }

                customSecurity.DenyAdd = groupDetails.DenyAdd;
                customSecurity.DenyEdit = groupDetails.DenyEdit;
                customSecurity.DenyDelete = groupDetails.DenyDelete;

                repositories.AddRange(role.UserSecurity.GetRepositories());
            }

            // Writes the merged groups, custom security XML and repository list back into the
            // user. Repositories are kept unique by ID.
            user.Groups = groupDetails.Groups;
            user.UserSecurity.CustomSecurity = customSecurity.ToXml();
            user.UserSecurity.SaveRepositories(Daldevel.Utils.ExtensionUtils.DistinctBy(repositories, repository => repository.ID).ToArray());
        }

        /// <summary>
        /// True only for a private connection while online access is requested.
        /// </summary>
        static bool IsPrivateWhileOffline(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            return connection.IsPrivate && OfflineManager.IsOnlineRequested;
        }
    }
}

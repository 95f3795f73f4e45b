/*
 * Gives the rest of the program one object for user security, connection permissions, encryption
 * and per-user data. Nearly every member passes its arguments straight to SecurityContext and
 * returns the answer unchanged. The class has no fields, so nothing is cached and every call reads
 * the security context as it is at that moment. The string encryption helpers near the end fill in
 * a salt and then call the salted EncryptWithKey and DecryptWithKey overloads. SaveUserData and
 * LoadUserData store objects as XML files and build their paths with the same GetUserDataPath and
 * SafeName helpers, so a file written by one is found by the other for equal id and category.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
    /// <summary>
    /// The program's manager service (AppServices.Manager): security of the current user, encryption of entry data
    /// with a passphrase, and the user's own data (XML files per category in the user folder of the application folder).
    /// </summary>
    public class ManagerFacade2 : IManagerService, INamed
    {
        /// <summary>
        /// Sets nothing up, because the class keeps no state of its own; separate instances all
        /// read and write the same security context.
        /// </summary>
        public ManagerFacade2()
        {
        }

        /// <summary>
        /// The boolean properties from here to AllowCustomFields each read one SecurityContext
        /// member on every get. The member read is often not the one its property name suggests, so
        /// when changing a caller, check which context flag it actually gets rather than going by
        /// the property name.
        /// </summary>
        public bool HasFullAccess
        {
            get
            {
                return SecurityContext.CanAdd;
            }
        }

        public bool CanManageUsers
        {
            get
            {
                return SecurityContext.CanDelete;
            }
        }

        public bool CanManageRoles
        {
            get
            {
                return SecurityContext.CanDragAndDrop;
            }
        }

        public bool CanManageRepositories
        {
            get
            {
                return SecurityContext.CanEdit;
            }
        }

        public bool CanManageSubscriptions
        {
            get
            {
                return SecurityContext.IsOfflineModeAllowed;
            }
        }

        public bool CanImportData
        {
            get
            {
                return SecurityContext.CanRevealPassword;
            }
        }

        public bool CanExportData
        {
            get
            {
                return SecurityContext.CanSendKeyPassword;
            }
        }

        public bool CanUseSingleSignOn
        {
            get
            {
                return SecurityContext.CanExport;
            }
        }

        public bool CanChangePassword
        {
            get
            {
                return SecurityContext.CanImport;
            }
        }

        public bool CanLockAccount
        {
            get
            {
                return SecurityContext.CanViewDetails;
            }
        }

        public bool IsTrialLicense
        {
            get
            {
                return SecurityContext.CanViewInformations;
            }
        }

        /// <summary>
        /// Returns the security key of the data source that is current when the property is read,
        /// so the value can change whenever ConnectionHelper switches data sources.
        /// </summary>
        public string CurrentSecurityKey
        {
            get
            {
                // When no data source is current, the getter returns an empty string instead of
                // failing on the null. Callers therefore see "" and never null in that case.
                if (null == ConnectionHelper.CurrentDataSource)
                {
                    return string.Empty;
                }
                return ConnectionHelper.CurrentDataSource.Security.CurrentSecurityKey;
            }
        }

        public string ConnectionString
        {
            get
            {
                return SecurityContext.WindowsUserName;
            }
        }

        public CustomSecurity SecuritySettings
        {
            get
            {
                return SecurityContext.CustomSecurity;
            }
        }

        public DataSourceSecurity AuthenticationMode
        {
            get
            {
                return SecurityContext.DefaultDataSource;
            }
        }

        public bool IsOfflineModeEnabled
        {
            get
            {
                return SecurityContext.CanAccessAll;
            }
        }

        public bool IsCurrentUserAdministrator
        {
            get
            {
                return SecurityContext.IsAdministrator;
            }
        }

        public bool IsSingleUserMode
        {
            get
            {
                return SecurityContext.CanCreateRepositories;
            }
        }

        public bool IsReadOnlyMode
        {
            get
            {
                return SecurityContext.CanManageGroups;
            }
        }

        public bool AllowRemoteSessions
        {
            get
            {
                return SecurityContext.IsDataSourceExpired;
            }
        }

        public bool AllowFileTransfer
        {
            get
            {
                return SecurityContext.CanManageUsers;
            }
        }

        public bool AllowClipboardSharing
        {
            get
            {
                return SecurityContext.CanManageRoles;
            }
        }

        public bool AllowPrinterRedirection
        {
            get
            {
                return SecurityContext.CanManageSubscriptions;
            }
        }

        public bool AllowAudioRedirection
        {
            get
            {
                return SecurityContext.CanManageTwoFactor;
            }
        }

        public bool AllowDriveRedirection
        {
            get
            {
                return SecurityContext.IsOfflineOnly;
            }
        }

        public bool AllowSmartCardRedirection
        {
            get
            {
                return SecurityContext.CanManageRepositoryAccess;
            }
        }

        public bool AllowVaultAccess
        {
            get
            {
                return SecurityContext.CanManageFolders;
            }
        }

        public bool AllowScripting
        {
            get
            {
                return SecurityContext.CanManageCurrentGroups;
            }
        }

        public bool AllowMacros
        {
            get
            {
                return SecurityContext.CanManageScripts;
            }
        }

        public bool AllowOfflineEdits
        {
            get
            {
                return SecurityContext.CanManageCredentials;
            }
        }

        public bool AllowSynchronization
        {
            get
            {
                return SecurityContext.CanManageMacros;
            }
        }

        public bool AllowBackup
        {
            get
            {
                return SecurityContext.CanManageVaults;
            }
        }

        public bool AllowRestore
        {
            get
            {
                return SecurityContext.CanManageReports;
            }
        }

        public bool AllowAuditLog
        {
            get
            {
                return SecurityContext.CanManageLogs;
            }
        }

        public bool AllowReporting
        {
            get
            {
                return SecurityContext.CanManageSettings;
            }
        }

        public bool AllowCustomFields
        {
            get
            {
                return SecurityContext.CanManageIntegration;
            }
        }

        /// <summary>
        /// The setter writes straight into the security context, so an assignment here changes what
        /// every other reader of SecurityContext.OfflineHash sees; the same holds for
        /// OfflineUserName below.
        /// </summary>
        public string OfflineHash
        {
            get
            {
                return SecurityContext.OfflineHash;
            }
            set
            {
                SecurityContext.OfflineHash = value;
            }
        }

        public string OfflineUserName
        {
            get
            {
                return SecurityContext.OfflineUserName;
            }
            set
            {
                SecurityContext.OfflineUserName = value;
            }
        }

        public bool HasPendingChanges
        {
            get
            {
                return SecurityContext.IsRevealPasswordDenied;
            }
        }

        public ConnectionDataSourceBase ApplicationPreferences
        {
            get
            {
                return SecurityContext.CurrentUserSecurity;
            }
        }

        /// <summary>
        /// The text is looked up by its numeric id in StringTable on every get; nothing is kept in
        /// this class.
        /// </summary>
        public string ResourceText
        {
            get
            {
                return StringTable.ReadString(542002);
            }
        }

        /// <summary>
        /// The id is nullable and a null from the security context reaches the caller unchanged, so
        /// callers must handle the case where no id is present.
        /// </summary>
        public Guid? CurrentUserId
        {
            get
            {
                return SecurityContext.UserInfoID;
            }
        }

        /// <summary>
        /// The byte and string overloads go to different hashing methods in the security context.
        /// Overload resolution picks one by the argument's static type, so a string that has
        /// already been turned into bytes takes the byte path.
        /// </summary>
        public string ComputeHash(byte[] data)
        {
            return SecurityContext.ComputeHash3(data);
        }

        public string ComputeHash(string value)
        {
            return SecurityContext.ComputeHash2(value);
        }

        /// <summary>
        /// The single-connection and by-name checks return an AccessResult from the security
        /// context. The array checks below return a single bool for the whole set.
        /// </summary>
        public AccessResult GetConnectionDetails(Connection connection)
        {
            return SecurityContext.ValidateCanSave(connection);
        }

        public AccessResult GetConnectionDetailsByName(string connectionName)
        {
            return SecurityContext.ValidateCanAdd(connectionName);
        }

        public AccessResult GetConnectionPermission(Connection connection)
        {
            return SecurityContext.ValidateCanSaveStrict(connection);
        }

        /// <summary>
        /// Takes the whole array in one call and returns the context's single verdict for it, with
        /// no per-connection detail.
        /// </summary>
        public bool CanAccessConnections(Connection[] connections)
        {
            return SecurityContext.CanSaveAll(connections);
        }

        public AccessResult GetConnectionPermissionByName(string connectionName)
        {
            return SecurityContext.ValidateCanEditFolder(connectionName);
        }

        public AccessResult GetConnectionPolicy(Connection connection)
        {
            return SecurityContext.ValidateCanEdit(connection);
        }

        public bool CheckConnectionPolicies(Connection[] connections)
        {
            return SecurityContext.CanEditAll(connections);
        }

        public AccessResult GetConnectionPolicyByName(string connectionName)
        {
            return SecurityContext.ValidateCanDelete(connectionName);
        }

        public bool IsConnectionLocked(Connection connection)
        {
            return SecurityContext.CanRevealConnectionPassword(connection);
        }

        public bool VerifyCredentials(string userName, string password)
        {
            return SecurityContext.HasAccessToRepository(userName, password);
        }

        public DataTable GetUserTable()
        {
            return SecurityContext.CreateEmptyGroupTable();
        }

        public string EncodeValue(string value)
        {
            return SecurityContext.HashString(value);
        }

        public DataTable GetRoleTable()
        {
            return SecurityContext.CreateUserTable();
        }

        /// <summary>
        /// The two-argument Decrypt and Encrypt overloads take no salt. The salted forms are the
        /// DecryptWithKey and EncryptWithKey overloads, and the string helpers further down build
        /// on the string versions of those.
        /// </summary>
        public byte[] Decrypt(byte[] data, string key)
        {
            return SecurityContext.DecryptBytes(data, key);
        }

        public string Decrypt(string text, string key)
        {
            return SecurityContext.DecryptString(text, key);
        }

        public string DecryptWithKey(string text, string key, string salt)
        {
            return SecurityContext.DecryptBase64String(text, key, salt);
        }

        public byte[] DecryptWithKey(byte[] text, string key, string salt)
        {
            return SecurityContext.DecryptBytesWithKey(text, key, salt);
        }

        public bool HasUserAccess(Guid id)
        {
            return SecurityContext.HasUserId(id);
        }

        public bool CanAssignUserToRole(Guid userId, Guid? roleId)
        {
            return SecurityContext.IsUserInRepository(userId, roleId);
        }

        public bool CanDeleteRole(RoleEntity role)
        {
            return SecurityContext.DeleteRole(role);
        }

        public bool CanDeleteUser(UserEntity user)
        {
            return SecurityContext.DeleteUser(user);
        }

        public bool CanDuplicateConnection(Connection connection)
        {
            return SecurityContext.CanAddConnection(connection);
        }

        public bool CanRelocateConnection(Connection connection)
        {
            return SecurityContext.CanDeleteConnection(connection);
        }

        public bool CanRemoveConnectionRecord(Connection connection)
        {
            return SecurityContext.CanEditConnection(connection);
        }

        public string Encrypt(string source, string key)
        {
            return SecurityContext.EncryptString(source, key);
        }

        public Stream Encrypt(Stream source, string key)
        {
            return SecurityContext.EncryptStream(source, key);
        }

        public string EncryptWithKey(string source, string key, string salt)
        {
            return SecurityContext.EncryptToBase64String(source, key, salt);
        }

        public byte[] EncryptWithKey(byte[] source, string key, string salt)
        {
            return SecurityContext.EncryptBytesWithKey(source, key, salt);
        }

        public bool CanImpersonateUser(UserEntity user)
        {
            return SecurityContext.UpdateUser(user);
        }

        /// <summary>
        /// Each call asks the security context again; the returned bytes are not stored here.
        /// </summary>
        public byte[] GetLicenseKey()
        {
            return SecurityContext.CreateRandomKey();
        }

        public DataTable GetAuditTable()
        {
            return SecurityContext.GetCurrentUserTable();
        }

        public RepositoryEntity[] GetRepositories(bool includeAll = false)
        {
            return SecurityContext.GetRepositories(includeAll);
        }

        public string[] GetRepositoryNames()
        {
            return SecurityContext.GetRoleNames();
        }

        public RoleEntity[] GetRoles()
        {
            return SecurityContext.GetRoles();
        }

        public UserEntity[] GetUsers(bool includeDisabled = true)
        {
            return SecurityContext.GetUsers(includeDisabled);
        }

        public DataTable GetUserPermissionsTable(Guid userId)
        {
            return SecurityContext.GetUserTableFor(userId);
        }

        public string[] NormalizeNames(string[] names)
        {
            return SecurityContext.GetUserNamesForRoles(names);
        }

        public string GetUserName(string id, DataTable table)
        {
            return SecurityContext.GetUserNameByIdText(id, table);
        }

        public string GetUserName(Guid id, DataTable table)
        {
            return SecurityContext.GetUserNameById(id, table);
        }

        public SubscriptionEntity[] GetSubscriptions(Guid id)
        {
            return SecurityContext.GetSubscriptions(id);
        }

        public TwoFactorInfo GetTwoFactorInfo(Guid userId)
        {
            return SecurityContext.GetTwoFactorInfo(userId);
        }

        public TwoFactorInfo GetTwoFactorInfo(string account)
        {
            return SecurityContext.GetTwoFactorInfoByAccount(account);
        }

        public Guid[] GetSubscriptionIds(Guid userId)
        {
            return SecurityContext.GetUserGroupIds(userId);
        }

        public DataTable GetConnectionTable()
        {
            return SecurityContext.GetUserInfoTable();
        }

        public List<KeyValuePair<string, Guid>> GetNameToIdPairs()
        {
            return SecurityContext.GetUserNameIdPairs();
        }

        public string GetNameById(Guid userId)
        {
            return SecurityContext.GetUserNameByIdOrNull(userId);
        }

        public string[] GetTagNames()
        {
            return SecurityContext.GetRepositoryNames();
        }

        public bool AuthenticateUser(string userName, string password, DataSourceSecurity mode)
        {
            return SecurityContext.HasUserNamed(userName, password, mode);
        }

        public bool IsLicenseValid()
        {
            return SecurityContext.CheckSqlServerOnly();
        }

        public bool HasRequiredFeatures(string value, bool ignoreCase, IEnumerable<string> values)
        {
            return SecurityContext.ContainsCaseInsensitive(value, ignoreCase, values);
        }

        public bool IsUserActive(Guid userId)
        {
            return SecurityContext.IsRepositoryAllowed(userId);
        }

        /// <summary>
        /// The optional key defaults to null and is handed on together with the decrypt flag, so
        /// how a missing key is treated is decided entirely by SecurityContext.LoadEncrypted.
        /// </summary>
        public T LoadEntity<T>(string name, bool decrypt, string key = null)
        {
            return SecurityContext.LoadEncrypted<T>(name, decrypt, key);
        }

        public T LoadEntityByName<T>(string fileName, string hash, string key = null)
        {
            string @as = fileName;
            string by = hash;
            key = null;
            return SecurityContext.LoadEncryptedFromText<T>(@as, by, key);
        }

        public bool VerifyUserPassword(UserEntity user, string password)
        {
            return SecurityContext.CheckUserSecurity(user, password);
        }

        public SaveDataRowResult SaveRow(ConnectionInfo2 info)
        {
            return SecurityContext.SaveRecord(info);
        }

        public void SetConfigurationValue(string name, object value, string key, bool overwrite)
        {
            SecurityContext.SaveEncryptedFile(name, value, key, overwrite);
        }

        public bool ValidateConfigurationValue(string fileName, string hash, object value, string key)
        {
            return SecurityContext.SaveEncryptedFileWithHash(fileName, hash, value, key);
        }

        public SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            return SecurityContext.SaveRepository(repository);
        }

        public SaveDataRowResult SaveRoleAssignments(RoleEntity role, Guid[] ids)
        {
            return SecurityContext.SaveRole(role, ids);
        }

        public SaveInfoItem[] BuildSaveInfoItems(SubscriptionEntity[] subscriptions)
        {
            return SecurityContext.SaveSubscriptions(subscriptions);
        }

        public bool VerifyTwoFactorCode(string account, TwoFactorInfo twoFactorInfo)
        {
            return SecurityContext.SaveTwoFactorInfo(account, twoFactorInfo);
        }

        public SaveDataRowResult SaveUser(UserEntity user, bool isNew, string password, ConnectionDataSourceBase.SharingMode sharingMode, Guid[] ids)
        {
            return SecurityContext.SaveUser(user, isNew, password, sharingMode, ids);
        }

        public void SetAccountLock(string id, bool value)
        {
            SecurityContext.SetUserOverride(id, value);
        }

        public ServerUserType[] GetServerUserTypes()
        {
            return SecurityContext.GetServerUserTypes();
        }

        public SaveDataRowResult SaveTags(string[] names)
        {
            return SecurityContext.SaveUserNames(names);
        }

        public bool IsUserAdministrator(UserEntity user)
        {
            return SecurityContext.IsUserValid(user);
        }

        public bool AuthenticateUserByMode(string userName, string password, DataSourceSecurity mode)
        {
            return SecurityContext.HasUserWithName(userName, password, mode);
        }

        public bool ValidateSession(string account, bool silent, bool force)
        {
            return SecurityContext.CheckTwoFactor(account, silent, force);
        }

        /// <summary>
        /// A null salt is replaced with string.Empty, so EncryptString(v, k, null) and
        /// EncryptString(v, k, "") make the same call. Because value is a string, the call binds to
        /// the string overload of EncryptWithKey and not the byte[] one.
        /// </summary>
        public string EncryptString(string value, string key, string salt)
        {
            return EncryptWithKey(value, key, salt ?? string.Empty);
        }

        /// <summary>
        /// This is the counterpart of EncryptString and applies the same null-to-empty salt rule. A
        /// value encrypted with a null salt can therefore be decrypted with either a null or an
        /// empty salt.
        /// </summary>
        public string DecryptString(string value, string key, string salt)
        {
            return DecryptWithKey(value, key, salt ?? string.Empty);
        }

        /// <summary>
        /// Deterministic: the same text and key give the same cipher text on every machine (shared passphrase stamps rely on it).
        /// </summary>
        public string EncryptWithKey(string value, string key)
        {
            // The salt is the text form of Guid.Empty, fixed for every call, and it is handed to
            // the three-argument string overload.
            return EncryptWithKey(value, key, Guid.Empty.ToString());
        }

        public string DecryptWithKey(string value, string key)
        {
            // This passes the same fixed salt as the two-argument EncryptWithKey. Keep the two in
            // step, or text written by one will not be read back by the other.
            return DecryptWithKey(value, key, Guid.Empty.ToString());
        }

        /// <summary>
        /// Writes data as XML under the user folder, or removes the stored file when data is null.
        /// It returns true on success and false after logging any exception, so callers get a
        /// result and never an exception from here. ownerId is not used in building the path.
        /// </summary>
        public bool SaveUserData(string id, string category, object data, string ownerId)
        {
            try
            {
                // The path comes from the shared helper that LoadUserData also uses, so equal id
                // and category always point to the same file.
                string path = GetUserDataPath(id, category);
                // The category folder is created before anything else, so the writer below never
                // fails on a missing directory; the delete path creates it as well.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // A null object means "clear": an existing file is deleted, and a missing file
                // still counts as success.
                if (data == null)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }

                    return true;
                }

                // The serializer is built from the object's runtime type, not a declared type. The
                // XML root element is therefore named after that runtime type, and LoadUserData
                // must ask for the same type to read it back.
                XmlSerializer serializer = new XmlSerializer(data.GetType());
                // Passing append as false truncates any earlier file, so each save replaces the
                // whole content rather than adding to it.
                using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                {
                    serializer.Serialize(writer, data);
                }

                return true;
            }
            catch (Exception ex)
            {
                // The second argument is passed as false. The exception is recorded and then
                // absorbed, and the method reports false.
                ConnectionLogHelper.LogError(ex, false);
                return false;
            }
        }

        /// <summary>
        /// Reads back what SaveUserData wrote for the same id and category. A missing file gives
        /// null, which is why T is limited to reference types. Unlike SaveUserData, read and
        /// deserialization errors are not caught and reach the caller. The name argument is not
        /// used to find the file.
        /// </summary>
        public T LoadUserData<T>(string id, string category, string name) where T : class
        {
            string path = GetUserDataPath(id, category);
            if (!File.Exists(path))
            {
                return null;
            }

            // typeof(T) has to match the runtime type that was serialized. XmlSerializer checks
            // the root element against it and throws InvalidOperationException on a mismatch, for
            // example when a derived object was saved and the base type is requested.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Example: id "x/y" and category null give UserFolderPath/default/x_y.xml, because
        /// SafeName turns the null category into "default" and the slash into an underscore before
        /// ".xml" is added.
        /// </summary>
        private static string GetUserDataPath(string id, string category)
        {
            return Path.Combine(Path.Combine(AppPaths.UserFolderPath, SafeName(category)), SafeName(id) + ".xml");
        }

        /// <summary>
        /// Makes one path segment from a caller-supplied name. Empty or null input becomes
        /// "default", and each character the platform forbids in file names becomes '_'. Different
        /// inputs can therefore share a file: "a/b" and "a_b" both become "a_b".
        /// </summary>
        private static string SafeName(string name)
        {
            // Both a null name and an empty name map to "default". A null id or category therefore
            // reads and writes the same file as an empty one.
            if (string.IsNullOrEmpty(name))
            {
                return "default";
            }

            // The set of forbidden characters comes from the running platform, so a name can map
            // to different files on different operating systems: ':' is replaced on Windows but
            // left as it is on Unix.
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }

            return name;
        }
    }
}

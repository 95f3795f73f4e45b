/*
 * Converts connection, settings, log, group, role and user objects between the
 * RemoteDesktopManager business types and the RDMO transfer types, in both directions. Connections
 * are serialized through a caller-supplied IConnectionSerializer, and their metadata is copied by
 * CopyMetaData. Group, role and user arrays become DataTables from SecurityContext: for each item,
 * an Add*Row helper appends a new row to the table and wraps it, a Fill*Row helper writes the
 * fields, and AcceptChanges runs once at the end. The reverse direction rebuilds RoleEntity and
 * UserEntity instances from the RDMO info objects. No state is kept between calls.
 */
namespace App.Connections
{
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.Utils;
    using System;
    using System.Data;
    using System.Linq;

    public static class RdmoMapper
    {
        /// <summary>
        /// Copies the descriptive fields of a connection onto a metadata entity. If either argument
        /// is null, it returns silently and leaves the target unchanged.
        /// </summary>
        public static void CopyMetaData(Daldevel.RemoteDesktopManager.Business.Connection connection, ConnectionMetaDataEntity metaData)
        {
            if (connection == null)
            {
                return;
            }
            if (metaData == null)
            {
                return;
            }
            metaData.ConnectionType = connection.ConnectionType;
            metaData.ConnectionSubType = connection.ConnectionSubType;
            metaData.Description = connection.Description;
            metaData.Group = connection.Group;
            // Shared templates are listed by their template name. For example, with SharedTemplate
            // true, TemplateName "Base RDP" and Name "Server01", the metadata Name becomes "Base
            // RDP".
            metaData.Name = connection.SharedTemplate ? connection.TemplateName : connection.Name;
            metaData.Image = connection.Image;
            metaData.SecurityGroupInherited = connection.SecurityGroupInherited;
            metaData.SharedTemplate = connection.SharedTemplate;
        }

        /// <summary>
        /// Same field mapping as the entity overload, but it fills the RDMO transfer metadata.
        /// CreateConnectionInfo uses this overload. The two overloads must be changed together, or
        /// entities and transfer objects will disagree.
        /// </summary>
        public static void CopyMetaData(Daldevel.RemoteDesktopManager.Business.Connection connection, RDMOConnectionMetaData metaData)
        {
            if (connection == null)
            {
                return;
            }
            if (metaData == null)
            {
                return;
            }
            metaData.ConnectionType = connection.ConnectionType;
            metaData.ConnectionSubType = connection.ConnectionSubType;
            metaData.Description = connection.Description;
            metaData.Group = connection.Group;
            metaData.Name = connection.SharedTemplate ? connection.TemplateName : connection.Name;
            metaData.Image = connection.Image;
            metaData.SecurityGroupInherited = connection.SecurityGroupInherited;
            metaData.SharedTemplate = connection.SharedTemplate;
        }

        /// <summary>
        /// Builds the group table from SecurityContext. A null array gives an empty table that
        /// still has the table's columns.
        /// </summary>
        public static DataTable ToDataTable(RDMOGroupInfo[] groupInfos)
        {
            DataTable dataTable = SecurityContext.CreateEmptyGroupTable();
            if (groupInfos != null)
            {
                // Each row is appended to the table before it is filled, so the wrapper writes
                // straight into a row that is already in the table.
                foreach (RDMOGroupInfo groupInfo in groupInfos)
                {
                    ConnectionInfo2 row = AddGroupRow(dataTable);
                    FillGroupRow(row, groupInfo);
                }
            }
            // Marks every added row as Unchanged. Without this, GetChanges or an adapter update
            // would treat the whole table as newly inserted rows.
            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Role rows go into the table returned by SecurityContext.GetUserTable and are wrapped as
        /// RoleInfoRow. As with groups, a null array gives an empty table, and AcceptChanges runs
        /// once after all rows are added.
        /// </summary>
        public static DataTable ToDataTable(RDMORoleInfo[] roleInfos)
        {
            DataTable dataTable = SecurityContext.GetUserTable();
            if (roleInfos != null)
            {
                foreach (RDMORoleInfo roleInfo in roleInfos)
                {
                    RoleInfoRow row = AddRoleRow(dataTable);
                    FillRoleRow(row, roleInfo);
                }
            }
            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// User rows go into a table from SecurityContext.CreateUserTable and are wrapped as
        /// SecurityGroupRow. A null array gives an empty table, and all rows end up Unchanged.
        /// </summary>
        public static DataTable ToDataTable(RDMOUserInfo[] userInfos)
        {
            DataTable dataTable = SecurityContext.CreateUserTable();
            if (userInfos != null)
            {
                foreach (RDMOUserInfo userInfo in userInfos)
                {
                    SecurityGroupRow row = AddUserRow(dataTable);
                    FillUserRow(row, userInfo);
                }
            }
            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Returns null for a null connection. Otherwise it sets the ID, stores the serializer's
        /// output for the data source and connection as Data, then copies the metadata and the
        /// security group.
        /// </summary>
        public static RDMOConnectionInfo CreateConnectionInfo(DataSource2 dataSource, Daldevel.RemoteDesktopManager.Business.Connection connection, IConnectionSerializer serializer)
        {
            if (connection == null)
            {
                return null;
            }
            RDMOConnectionInfo rdmoconnectionInfo = new RDMOConnectionInfo();
            rdmoconnectionInfo.ID = connection.ID;
            string data = serializer.Serialize(dataSource, connection);
            rdmoconnectionInfo.Data = data;
            // Makes sure a metadata object exists before CopyMetaData runs. That method returns
            // silently on a null target, so without this step the metadata would never be written.
            if (rdmoconnectionInfo.MetaData == null)
            {
                rdmoconnectionInfo.MetaData = new RDMOConnectionMetaData();
            }
            CopyMetaData(connection, rdmoconnectionInfo.MetaData);
            rdmoconnectionInfo.SecurityGroup = connection.SecurityGroup;
            return rdmoconnectionInfo;
        }

        /// <summary>
        /// A null connections array throws ArgumentNullException from the LINQ Select. A null
        /// element yields a null entry at the same index, so the result always has the same length
        /// as the input.
        /// </summary>
        public static RDMOConnectionInfo[] CreateConnectionInfos(DataSource2 dataSource, Daldevel.RemoteDesktopManager.Business.Connection[] connections, IConnectionSerializer serializer)
        {
            return (from connection in connections
                    select CreateConnectionInfo(dataSource, connection, serializer)).ToArray<RDMOConnectionInfo>();
        }

        /// <summary>
        /// A null settings object returns a new, default RDMODataSourceSettings instead of null, so
        /// callers always receive an object.
        /// </summary>
        public static RDMODataSourceSettings ToDataSourceSettings(Daldevel.RemoteDesktopManager.Business.DataSourceSettings settings)
        {
            RDMODataSourceSettings rdmodataSourceSettings = new RDMODataSourceSettings();
            if (settings == null)
            {
                return rdmodataSourceSettings;
            }
            rdmodataSourceSettings.DBID = settings.DBID;
            rdmodataSourceSettings.AllowLogCommentsEditing = settings.AllowLogCommentsEditing;
            rdmodataSourceSettings.AutoLockOnIdle = settings.AutoLockOnIdle;
            rdmodataSourceSettings.AutoLockOnMinimize = settings.AutoLockOnMinimize;
            rdmodataSourceSettings.AutoLockTimeOut = settings.AutoLockTimeOut;
            rdmodataSourceSettings.ConnectionUnsafePassword = settings.ConnectionUnsafePassword;
            rdmodataSourceSettings.DisableDragAndDrop = settings.DisableDragAndDrop;
            rdmodataSourceSettings.DisableToolPassword = settings.DisableToolPassword;
            rdmodataSourceSettings.DisablePrivateVault = settings.DisablePrivateVault;
            rdmodataSourceSettings.DisableDataSourcePassword = settings.DisableDataSourcePassword;
            rdmodataSourceSettings.DisableUserSpecificSettingsPassword = settings.DisableUserSpecificSettingsPassword;
            rdmodataSourceSettings.ExcludedTypes = settings.ExcludedTypes;
            rdmodataSourceSettings.HideRegistration = settings.HideRegistration;
            rdmodataSourceSettings.CheckMinimalVersion = settings.CheckMinimalVersion;
            rdmodataSourceSettings.Serial = settings.Serial;
            rdmodataSourceSettings.SystemMessage = settings.SystemMessage;
            rdmodataSourceSettings.RDMInstallerPath = settings.RDMInstallerPath;
            rdmodataSourceSettings.RDMMinimalVersion = settings.RDMMinimalVersion;
            rdmodataSourceSettings.PVMInstallerPath = settings.PVMInstallerPath;
            rdmodataSourceSettings.PVMMinimalVersion = settings.PVMMinimalVersion;
            rdmodataSourceSettings.AllowOfflineCaching = settings.AllowOfflineCaching;
            rdmodataSourceSettings.AllowOfflineMode = settings.AllowOfflineMode;
            rdmodataSourceSettings.AllowOfflineEdit = settings.AllowOfflineEdit;
            rdmodataSourceSettings.SecurityProviderName = settings.SecurityProviderName;
            rdmodataSourceSettings.SecurityProviderSettings = settings.SecurityProviderSettings;
            rdmodataSourceSettings.AllowAttachments = settings.AllowAttachments;
            rdmodataSourceSettings.AllowClipboardPassword = settings.AllowClipboardPassword;
            rdmodataSourceSettings.AllowConnectionLogs = settings.AllowConnectionLogs;
            rdmodataSourceSettings.AllowLocalSpecificSettings = settings.AllowLocalSpecificSettings;
            rdmodataSourceSettings.AllowRevealPassword = settings.AllowRevealPassword;
            rdmodataSourceSettings.AllowSendKeyPassword = settings.AllowSendKeyPassword;
            rdmodataSourceSettings.AllowUserSpecificSettings = settings.AllowUserSpecificSettings;
            rdmodataSourceSettings.ForceApplicationPasswordWindows = settings.ForceApplicationPasswordWindows;
            rdmodataSourceSettings.DisableAutoUpdate = settings.DisableAutoUpdate;
            rdmodataSourceSettings.DisableSharedFavorites = settings.DisableSharedFavorites;
            rdmodataSourceSettings.PromptForOfflinePassword = settings.PromptForOfflinePassword;
            rdmodataSourceSettings.DisableLocalPassword = settings.DisableLocalPassword;
            rdmodataSourceSettings.DisablePasswordVariable = settings.DisablePasswordVariable;
            rdmodataSourceSettings.DisableSharedPassword = settings.DisableSharedPassword;
            rdmodataSourceSettings.OfflineModeExpiration = settings.OfflineModeExpiration;
            rdmodataSourceSettings.PasswordClipboard = settings.PasswordClipboard;
            rdmodataSourceSettings.PasswordHistory = settings.PasswordHistory;
            // Besides the individual fields copied above, the complete settings object is also
            // stored in serialized form. Any field missing from the list above can still be
            // recovered from this value.
            rdmodataSourceSettings.Settings = Serializer.Serialize(settings);
            return rdmodataSourceSettings;
        }

        /// <summary>
        /// Copies only the ID, the name and the description. A null row throws
        /// NullReferenceException.
        /// </summary>
        public static RDMOGroupInfo ToGroupInfo(ConnectionInfo2 groupRow)
        {
            return new RDMOGroupInfo
            {
                ID = groupRow.ID,
                Name = groupRow.Name,
                Description = groupRow.Description
            };
        }

        /// <summary>
        /// Returns null for a null entry. Nullable source values are flattened as follows: a
        /// missing ConnectionID becomes Guid.Empty, a missing MessageType becomes the enum value 0,
        /// and a missing StartDateTime becomes DateTime.MinValue. EndDateTime is passed through
        /// unchanged.
        /// </summary>
        public static RDMOLogEntry ToLogEntry(ILogEntryData logEntry)
        {
            if (logEntry == null)
            {
                return null;
            }
            return new RDMOLogEntry
            {
                Prompt = logEntry.Prompt,
                Data = logEntry.Data,
                ID = logEntry.ID,
                ConnectionID = logEntry.ConnectionID != null ? logEntry.ConnectionID.GetValueOrDefault() : Guid.Empty,
                MessageType = (ConnectionLogMessage)logEntry.MessageType.GetValueOrDefault(),
                OpenMode = logEntry.OpenMode,
                CloseMode = logEntry.CloseMode,
                Cost = logEntry.Cost,
                StartDateTime = logEntry.StartDateTime.GetValueOrDefault(),
                EndDateTime = logEntry.EndDateTime,
                SupportClose = logEntry.SupportClose,
                IsEmbedded = logEntry.IsEmbedded,
                MachineName = logEntry.MachineName,
                Message = logEntry.Message,
                ConnectionName = logEntry.ConnectionName,
                ConnectionTypeName = logEntry.ConnectionTypeName,
                GroupName = logEntry.GroupName,
                HostName = logEntry.HostName,
                ActivityDuration = logEntry.ActivityDuration,
                Comment = logEntry.Comment,
                ClosePrompt = logEntry.ClosePrompt,
                Status = logEntry.Status
            };
        }

        /// <summary>
        /// Most fields come from UserSecurity, but Description is taken from UserAccount.FullName.
        /// The groupInfos array is stored by reference, not copied.
        /// </summary>
        public static RDMORoleInfo ToRoleInfo(RoleEntity role, Guid[] groupInfos)
        {
            return new RDMORoleInfo
            {
                ID = role.UserSecurity.ID,
                Name = role.UserSecurity.Name,
                Description = role.UserAccount.FullName,
                CanAdd = role.UserSecurity.CanAdd,
                CanDelete = role.UserSecurity.CanDelete,
                CanEdit = role.UserSecurity.CanEdit,
                IsAdministrator = role.UserSecurity.IsAdministrator,
                CustomSecurity = role.UserSecurity.CustomSecurity,
                GroupInfos = groupInfos
            };
        }

        /// <summary>
        /// Combines the security fields (ID, name, enabled state, permissions) and the account
        /// fields (full name, owner flag, overrides, email) into a single transfer object.
        /// groupInfos is assigned as given.
        /// </summary>
        public static RDMOUserInfo ToUserInfo(UserEntity user, Guid[] groupInfos)
        {
            return new RDMOUserInfo
            {
                ID = user.UserSecurity.ID,
                Name = user.UserSecurity.Name,
                FullName = user.UserAccount.FullName,
                IsEnabled = user.UserSecurity.IsEnabled,
                IsOwner = user.UserAccount.IsOwner,
                CanAdd = user.UserSecurity.CanAdd,
                CanDelete = user.UserSecurity.CanDelete,
                CanEdit = user.UserSecurity.CanEdit,
                IsAdministrator = user.UserSecurity.IsAdministrator,
                CustomSecurity = user.UserSecurity.CustomSecurity,
                ConnectionOverrides = user.UserAccount.ConnectionOverrides,
                GroupInfos = groupInfos,
                Email = user.UserAccount.Email
            };
        }

        /// <summary>
        /// A null input throws ArgumentNullException from Select. Each element is converted by
        /// ToRoleEntity.
        /// </summary>
        public static RoleEntity[] ToRoleEntities(RDMORoleInfo[] roleInfos)
        {
            RDMORoleInfo[] array = roleInfos;
            return (from roleInfo in array
                    select ToRoleEntity(roleInfo)).ToArray<RoleEntity>();
        }

        /// <summary>
        /// Builds the account, security and profile parts of the entity from the same role info,
        /// each through its own ToEntity factory.
        /// </summary>
        public static RoleEntity ToRoleEntity(this RDMORoleInfo roleInfo)
        {
            return new RoleEntity(UserAccountEntity.ToEntity(roleInfo), UserSecurityEntity.ToEntity(roleInfo), UserProfileEntity.ToEntity(roleInfo));
        }

        /// <summary>
        /// A null input throws ArgumentNullException from Select. Each element is converted by
        /// ToUserEntity, including its group lists.
        /// </summary>
        public static UserEntity[] ToUserEntities(RDMOUserInfo[] userInfos)
        {
            RDMOUserInfo[] array = userInfos;
            return (from userInfo in array
                    select ToUserEntity(userInfo)).ToArray<UserEntity>();
        }

        /// <summary>
        /// Builds the three entity parts from the user info, then adds group and role-group
        /// membership as strings.
        /// </summary>
        public static UserEntity ToUserEntity(this RDMOUserInfo userInfo)
        {
            UserEntity userEntity = new UserEntity(UserAccountEntity.ToEntity(userInfo), UserSecurityEntity.ToEntity(userInfo), UserProfileEntity.ToEntity(userInfo));
            // Groups are assigned only when the ID array is non-null and non-empty; otherwise the
            // value left by the UserEntity constructor stays.
            if (!ArrayUtils.IsNullOrEmpty(userInfo.GroupInfos))
            {
                // Guid.ToString uses the default "D" format, which gives 36 characters: lowercase
                // hex digits in five groups separated by hyphens.
                userEntity.Groups = userInfo.GroupInfos.Select(id => id.ToString()).ToArray<string>();
            }
            // RoleGroups follows the same rule: it is left untouched when RoleGroupInfos is null
            // or empty.
            if (!ArrayUtils.IsNullOrEmpty(userInfo.RoleGroupInfos))
            {
                userEntity.RoleGroups = userInfo.RoleGroupInfos.Select(id => id.ToString()).ToArray<string>();
            }
            return userEntity;
        }

        /// <summary>
        /// Creates a row from the table's schema, appends it, and returns it wrapped as
        /// ConnectionInfo2 for typed access.
        /// </summary>
        private static ConnectionInfo2 AddGroupRow(DataTable groupTable)
        {
            DataRow dataRow = groupTable.NewRow();
            groupTable.Rows.Add(dataRow);
            return new ConnectionInfo2(dataRow);
        }

        /// <summary>
        /// Same pattern as AddGroupRow, with the row wrapped as RoleInfoRow.
        /// </summary>
        private static RoleInfoRow AddRoleRow(DataTable roleTable)
        {
            DataRow dataRow = roleTable.NewRow();
            roleTable.Rows.Add(dataRow);
            return new RoleInfoRow(dataRow);
        }

        /// <summary>
        /// Same pattern as AddGroupRow, with the row wrapped as SecurityGroupRow.
        /// </summary>
        private static SecurityGroupRow AddUserRow(DataTable userTable)
        {
            DataRow dataRow = userTable.NewRow();
            userTable.Rows.Add(dataRow);
            return new SecurityGroupRow(dataRow);
        }

        /// <summary>
        /// Writes the three group columns. This mirrors ToGroupInfo, so a group read back from the
        /// table keeps its ID, name and description.
        /// </summary>
        private static void FillGroupRow(ConnectionInfo2 row, RDMOGroupInfo groupInfo)
        {
            row.ID = groupInfo.ID;
            row.Name = groupInfo.Name;
            row.Description = groupInfo.Description;
        }

        /// <summary>
        /// Writes the role identity and permission flags. The GroupInfos array is not stored in the
        /// row.
        /// </summary>
        private static void FillRoleRow(RoleInfoRow row, RDMORoleInfo roleInfo)
        {
            row.ID = roleInfo.ID;
            row.Name = roleInfo.Name;
            row.Description = roleInfo.Description;
            row.CanAdd = roleInfo.CanAdd;
            row.CanDelete = roleInfo.CanDelete;
            row.CanEdit = roleInfo.CanEdit;
            row.IsAdministrator = roleInfo.IsAdministrator;
            row.CustomSecurity = roleInfo.CustomSecurity;
        }

        /// <summary>
        /// The user's FullName goes into the Description column, the same column that roles use for
        /// their description. GroupInfos and RoleGroupInfos are not written to the row.
        /// </summary>
        private static void FillUserRow(SecurityGroupRow row, RDMOUserInfo userInfo)
        {
            row.ID = userInfo.ID;
            row.Name = userInfo.Name;
            row.Description = userInfo.FullName;
            row.CanAdd = userInfo.CanAdd;
            row.CanDelete = userInfo.CanDelete;
            row.CanEdit = userInfo.CanEdit;
            row.IsAdministrator = userInfo.IsAdministrator;
            row.CustomSecurity = userInfo.CustomSecurity;
            row.IsEnabled = userInfo.IsEnabled;
            row.IsOwner = userInfo.IsOwner;
            row.ConnectionOverrides = userInfo.ConnectionOverrides;
            row.Email = userInfo.Email;
        }
    }
}

/*
 * Implements SQL Server-backed user, role, group and repository security on top of UserDataAccess.
 * Feature support is decided from the connection data source's schema version, its SqlAzure flag
 * and RDMS mode. Most write operations open a connection, begin a transaction, run a sequence of
 * SQL commands taken from StringTable, and then commit; on failure they roll back quietly and log
 * or show the error. On-premises user saves run in one transaction on the configured database.
 * SqlAzure saves split login checks and creation onto a MasterConnectionString connection and
 * write the records afterwards. The login name, the current user and two permission checks are
 * cached in instance fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Info;
using Daldevel.RemoteDesktopManager;
using System.Data.SqlClient;
using Daldevel.Utils;

namespace App.Connections
{
    /// <summary>
    /// Parent is used for the login name, RDMS mode and on-premises checks, while Database is used
    /// for queries, version checks and SqlAzure detection. Each member casts them to
    /// SQLServerConnectionDataSource separately and handles a failed cast on its own.
    /// </summary>
    public class SqlServerSecurityProvider : UserDataAccess
    {
        public static string ProviderLabel;

        /// <summary>
        /// Null means the query has not yet succeeded. A failed query returns false without storing
        /// anything, so the next read tries again.
        /// </summary>
        private bool? isServerSecurityAdmin = null;
        /// <summary>
        /// Same caching rule as isServerSecurityAdmin: it is stored only after a successful count
        /// query.
        /// </summary>
        private bool? isDatabaseUser = null;
        /// <summary>
        /// Filled by LoadCurrentUser and reset by ClearCurrentUser. SetConnectionOverrides edits it
        /// in place.
        /// </summary>
        private UserEntity currentUser = null;
        /// <summary>
        /// Once non-empty it is returned as is. ClearCurrentUser does not reset it, so it lasts for
        /// the instance's lifetime.
        /// </summary>
        string loginName = null;
        
        #region Properties

        /// <summary>
        /// Resolves the name that LoadCurrentUser looks the current user up by. The source depends
        /// on the parent data source and its authentication mode, and only some branches cache the
        /// result.
        /// </summary>
        public string LoginName
        {
            get
            {
                if (!String.IsNullOrEmpty(loginName))
                {
                    return loginName;
                }
                else
                {
                    SQLServerConnectionDataSource cs = this.Parent as SQLServerConnectionDataSource;
                    // Without a SQL Server parent, the OS user name is returned uncached, so every
                    // read repeats the cast.
                    if (cs == null)
                        return Environment.UserName;

                    if (cs.IntegratedSecurity)
                    {

                        // While offline, the Windows name is returned without caching it, so a
                        // later read made online still asks the server.
                        if (OfflineManager.IsOffline)
                            return SecurityContext.WindowsUserName;


                        // GetCurrentSqlLoginName logs errors and returns null; both null and empty
                        // fall back to the Windows user name, which is then cached.
                        loginName = GetCurrentSqlLoginName();
                        if (String.IsNullOrEmpty(loginName))
                            loginName = SecurityContext.WindowsUserName;
                    }
                    else
                    {
                        // SQL authentication uses the configured connection user name. If that is
                        // empty, the field stays empty and the next read recomputes it.
                        loginName = cs.ConnectionUserName;
                    }
                }

                return loginName;
            }
        }

        public bool SupportsLoginAccounts
        {
            get { return true; }
        }

        public bool SupportsDatabaseRoles
        {
            // Compares the data source's DatabaseVersion: 250 gives false and 251 gives true.
            get { return Database.DatabaseVersion >= 251; }
        }

        public override bool CanChangePassword
        {
            // Refused when offline, when the security context forbids it, or when Database is not
            // a SQL Server source. Otherwise it requires a non-empty connection user name that
            // differs from the looked-up name at 502834. The same name is excluded in
            // SaveUserOnPremises and AssignServerRoles.
            get
            {
                if (OfflineManager.IsOffline)
                    return false;

                if (!SecurityContext.IsChangePasswordAllowed)
                    return false;

                SQLServerConnectionDataSource cs = Database as SQLServerConnectionDataSource;
                if (cs == null)
                    return false;

                return !string.IsNullOrEmpty(cs.ConnectionUserName) && cs.ConnectionUserName != StringTable.Get(502834);
            }
        }

        public bool SupportsUserMapping
        {
            get { return true; }
        }

        public bool SupportsRoles
        {
            get { return true; }
        }

        public bool SupportsLoginCreation
        {
            get { return true; }
        }

        public bool IsServerSecurityAdmin
        {
            get
            {
                // The count query runs on a fresh connection, and any positive count means true.
                // Exceptions are logged, and false is returned without being cached.
                if (isServerSecurityAdmin == null)
                {
                    try
                    {
                        using (IDbConnection conn = Database.OpenConnection(-1, false))
                        {
                            // Every OpenConnection(-1, false) in this class is followed by an
                            // explicit Open before the connection is used.
                            conn.Open();
                            int count = Database.ExecuteScalar(StringTable.Get(502839), conn, null);
                            isServerSecurityAdmin = count > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        ConnectionLogHelper.LogError(ex, true);
                        return false;
                    }
                }
                return isServerSecurityAdmin.GetValueOrDefault();
            }
        }
        public bool SupportsDefaultDatabase
        {
            get { return true; }
        }

        public bool SupportsSchemaOwnership
        {
            get
            {
                // A version of 257 or below gives false, and 258 or above gives true.
                // SaveUserOnPremises runs its duplicate login email check only when this is true.
                if (Database.DatabaseVersion <= 257)
                    return false;

                return true;
            }
        }

        public bool SupportsPasswordPolicy
        {
            get { return true; }
        }

        /// <summary>
        /// Read from Parent, not Database. RDMS mode skips database permissions and server role
        /// assignment in SaveUserOnPremises, and enables the custom-role save there.
        /// </summary>
        public bool IsRdmsMode
        {
            get
            {
                SQLServerConnectionDataSource cs = this.Parent as SQLServerConnectionDataSource;
                if (cs == null)
                    return false;

                return cs.IsRDMSMode;
            }
        }
        public bool SupportsServerRoleAssignment
        {
            get { return Database.DatabaseVersion >= 266; }
        }

        public bool SupportsUserDefaultSchema
        {
            get { return true; }
        }
        
        public bool SupportsEncryptedPasswords
        {
            get { return true; }
        }

        public bool IsDatabaseUser
        {
            get
            {
                // Same lazy pattern as IsServerSecurityAdmin, with a different count query;
                // failures are not cached.
                if (isDatabaseUser == null)
                {
                    try
                    {
                        using (IDbConnection conn = Database.OpenConnection(-1, false))
                        {
                            conn.Open();
                            int count = Database.ExecuteScalar(StringTable.Get(502906), conn, null);
                            isDatabaseUser = count > 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        ConnectionLogHelper.LogError(ex, true);
                        return false;
                    }
                }
                return isDatabaseUser.GetValueOrDefault();
            }
        }
        public bool SupportsSchemas
        {
            // Strictly greater than 181, so 181 gives false and 182 gives true. Many methods below
            // use it to choose between two SQL variants: password updates, role and user deletion,
            // current user load, user filter and table grants.
            get { return Database.DatabaseVersion > 181; }
        }

        public bool SupportsContainedUsers
        {
            get { return Database.DatabaseVersion >= 244; }
        }

        public bool SupportsUserProfiles
        {
            // Above 93. It gates the profile deletion in DeleteUser, profile reading in
            // LoadCurrentUser, the count query, and the non-legacy path of SaveRoleRecord.
            get { return Database.DatabaseVersion > 93; }
        }

        public bool SupportsCustomRoles
        {
            get { return true; }
        }

        public bool SupportsRdmsSecurityAdmin
        {
            get
            {
                // Needs both RDMS mode, read from Parent, and a version above 276, so 276 gives
                // false. It is consulted only before SaveCustomRoles.
                return IsRdmsMode && Database.DatabaseVersion > 276;
            }
        }
        public bool IsOnPremises
        {
            // Returns false when Parent is not a SQL Server source. It is therefore not the plain
            // negation of IsSqlAzure, which reads Database, and both can be false at once.
            get
            {
                SQLServerConnectionDataSource cs = this.Parent as SQLServerConnectionDataSource;
                if (cs == null)
                    return false;

                return !cs.SqlAzure;
            }
        }
        protected bool IsSqlAzure
        {
            get
            {
                // Decides whether SaveUser takes the Azure or on-premises path. It also skips the
                // first stored procedure in ServerLoginExists, trims the purged name in
                // LoadCurrentUser, and changes AssignServerRoles.
                SQLServerConnectionDataSource cs = Database as SQLServerConnectionDataSource;
                return cs != null && cs.SqlAzure;
            }
        }

        protected string MasterConnectionString
        {
            // Copies Database's connection string with InitialCatalog replaced by a looked-up
            // catalog name. Commands that must run outside the configured catalog use it: login
            // checks, login creation and deletion, and server role grants.
            get
            {
                SqlConnectionStringBuilder connStr = null;
                try
                {
                    connStr = new SqlConnectionStringBuilder(Database.ConnectionString);
                }
                catch (ArgumentException)
                {
                    // When the builder rejects the string, one retry is made after replacing the
                    // looked-up substring. An ArgumentException from that retry is not caught and
                    // propagates.
                    if (Database.ConnectionString.Contains(StringTable.Get(502979)))
                    {
                        string fixedConnectionString = Database.ConnectionString.Replace(StringTable.Get(502979), StringTable.Get(503032));
                        connStr = new SqlConnectionStringBuilder(fixedConnectionString);
                    }
                }

                if (connStr != null)
                {
                    connStr.InitialCatalog = StringTable.Get(244967);
                    return connStr.ToString();
                }

                // Reached only when the first parse failed and the substring was absent; callers
                // then receive an empty connection string.
                return string.Empty;
            }
        }
        #endregion

        #region User
        public bool ChangePassword(string oldPassword, string newPassword)
        {
            // Changes the current user's own password. Every precondition failure returns false
            // before any connection is opened.
            SQLServerConnectionDataSource cs = Database as SQLServerConnectionDataSource;

            if (cs == null)
                return false;

            if (!SecurityContext.IsChangePasswordAllowed)
                return false;

            if (OfflineManager.IsOffline)
                return false;

            UserEntity user = LoadCurrentUser();
            if (user == null)
                return false;

            // A server user type that was only assumed rather than read is not trusted to pick the
            // right password mechanism.
            if (user.UserSecurity.IsServerUserTypeAssumed)
                return false;

            // Only SqlAzure with a Windows-type user passes true as OpenConnection's second
            // argument; all other calls in this class pass false.
            bool useDBA = cs.SqlAzure && user.UserSecurity.ServerUserType == ServerUserType.Windows;

            using (IDbConnection conn = cs.OpenConnection(-1, useDBA))
            {
                conn.Open();
                try
                {
                    IDbTransaction trans = conn.BeginTransaction();
                    try
                    {
                        // Parsed inside the inner try, so an unparsable connection string is
                        // rolled back like any other failure and ends as false.
                        SqlConnectionStringBuilder strConn = new SqlConnectionStringBuilder(Database.ConnectionString);
                        switch (user.UserSecurity.ServerUserType)
                        {
                            case ServerUserType.Windows:

                                // The name comes from the connection string's User ID, not from
                                // LoginName. On SqlAzure, a name containing the looked-up marker
                                // is cut to the text before the first '@'; for example
                                // "user1@host" becomes "user1".
                                string username = strConn.UserID;
                                if (cs.SqlAzure)
                                {
                                    if (!string.IsNullOrEmpty(username))
                                    {
                                        if (username.Contains(StringTable.Get(503085)))
                                            username = username.Split('@').FirstOrDefault();
                                    }
                                }

                                // Closing brackets in the name are doubled for bracket-quoted
                                // identifiers. Both passwords get the same looked-up replacement
                                // before being formatted into the command text.
                                var rec = cs.ExecuteNonQuery(
                                    string.Format(
                                        StringTable.Get(503088), username.Replace("]", "]]"), newPassword.Replace(StringTable.Get(91967), StringTable.Get(503211)), oldPassword.Replace(StringTable.Get(91967), StringTable.Get(503211))),
                                    trans);

                                break;
                            case ServerUserType.Standard:
                                // A fresh salt is made on every change. ComputeSaltedHash receives
                                // the same third argument as in SetUserPassword and
                                // UpdatePasswordHash, so all three produce hashes the same way.
                                string salt = Daldevel.Utils.EncryptionUtils.GenerateSalt();
                                string hash = SecurityContext.ComputeSaltedHash(newPassword, salt, StringTable.Get(232530));
                                var parameters = new IDbDataParameter[]
                                    {
                                        Database.CreateParameter(StringTable.Get(503216),
                                            hash),
                                        Database.CreateParameter(StringTable.Get(503235), salt),
                                        Database.CreateParameter(StringTable.Get(79751),
                                            LoginName)
                                    };

                                int r;

                                // The same three parameters are used either way; only the SQL text
                                // changes with SupportsSchemas. The row is matched by LoginName,
                                // not by user ID.
                                if (SupportsSchemas)
                                {
                                    r = cs.ExecuteNonQuery(StringTable.Get(503262), trans, parameters, -1);
                                }
                                else
                                {
                                    r = cs.ExecuteNonQuery(StringTable.Get(503576), trans, parameters, -1);
                                }
                                break;
                            default:
                                // Any other user type leaves the method with false before Commit
                                // is called.
                                return false;
                        }

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The transaction is rolled back, thread aborts get their special
                        // handling, and the exception is rethrown to the outer catch. That outer
                        // catch turns every failure, including Open-level ones after the
                        // transaction began, into false.
                        DatabaseDataSource.RollbackQuietly(trans);
                        ConnectionLogHelper.HandleThreadAbort(ex);
                        throw;
                    }
                }
                catch
                {
                    return false;
                }
            }

            // Runs only after a successful commit. The new password is stored encrypted, keyed by
            // the connection's ID, unless the connection always prompts. The app configuration is
            // then saved, and the in-memory secure password is replaced.
            if (!cs.AlwaysAskForPassword)
            {
                cs.SafePassword = SecurityContext.EncryptString(newPassword, cs.ID.ToString());
            }

            AppConfig.Save(false);
            cs.ConnectionPassword = Daldevel.Utils.StringUtils.ToSecureString(newPassword);

            return true;
        }

        public bool SaveSecurityProviderSettings(IConnectionSerializer securityProvider, ConnectionSecurity security, Connection[] connections)
        {
            // Requires a SQL Server parent and a non-null security object; either missing returns
            // false without touching the database.
            SQLServerConnectionDataSource cs = this.Parent as SQLServerConnectionDataSource;

            if (cs == null || security == null)
            {
                return false;
            }

            using (IDbConnection conn = cs.OpenConnection(-1, false))
            {
                if (conn == null)
                    return false;

                conn.Open();

                using (IDbTransaction tans = conn.BeginTransaction())
                {
                    try
                    {
                        // Only DeleteConnections receives the transaction. ApplySecurity and
                        // SaveDataSourceSettings are called without it. Their boolean results are
                        // not used for the return value.
                        bool securityIsChanged = securityProvider.ApplySecurity((DataSourceNode)this.Parent, security);
                        bool filesArChanged = cs.DeleteConnections(connections, tans, securityProvider);
                        // When no settings load, a new DataSourceSettings is created, so the
                        // provider name and configuration are always written.
                        DataSourceSettings dataSourceSettings = cs.LoadSettings() ?? new DataSourceSettings();

                        dataSourceSettings.SecurityProviderName = securityProvider.DisplayName;
                        dataSourceSettings.SecurityProviderSettings = security.Configuration;
                        cs.SaveDataSourceSettings(dataSourceSettings);

                        tans.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        DatabaseDataSource.RollbackQuietly(tans);
                        // The full exception text, not just its message, is shown to the user
                        // before false is returned.
                        bool isTableNotExists = AppServices.Dialogs.ShowMessage(ex.ToString(), false);
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Builds an unsaved group row whose permissions all follow allowAll. It returns null when
        /// Database is not a SQL Server source.
        /// </summary>
        public SecurityGroupRow CreateGroupEntity(string name, bool allowAll)
        {
            SQLServerConnectionDataSource cs = Database as SQLServerConnectionDataSource;

            if (cs == null)
            {
                return null;
            }

            // The query result is used only for its column schema. NewRow creates a detached row
            // that is never added to the table, so nothing is persisted here.
            DataTable table = Database.ExecuteDataTable(StringTable.Get(503764), new IDbDataParameter[0]);
    
            DataRow row = table.NewRow();
            
            SecurityGroupRow securityProviderDataRow = new SecurityGroupRow(row);
                
            securityProviderDataRow.ID = Guid.NewGuid();
            securityProviderDataRow.Name = name;
                
            if (allowAll)
            {
                securityProviderDataRow.CanView = true;
                securityProviderDataRow.CanAdd = true;
                securityProviderDataRow.CanEdit = true;
                securityProviderDataRow.CanDelete = true;
                    
            }
            else
            {
                securityProviderDataRow.CanView = false;
                securityProviderDataRow.CanAdd = false;
                securityProviderDataRow.CanEdit = false;
                securityProviderDataRow.CanDelete = false;
            }

            return securityProviderDataRow;
        }

        /// <summary>
        /// Runs three commands keyed by userId in one transaction; failure of any one rolls all of
        /// them back.
        /// </summary>
        public bool DeleteUserById(Guid userId)
        {
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();

                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    string sql = StringTable.Get(503841);
                    IDbDataParameter[] paramsCol = new[]
                    {
                        Database.CreateParameter(StringTable.Get(84893), userId)
                    };

                    int r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    sql = StringTable.Get(503985);
                    paramsCol = new[]
                    {
                        Database.CreateParameter(StringTable.Get(84893), userId)
                    };

                    r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    // This last command also records the UTC time, the Windows user name and the
                    // current data source name, each passed through ValueFormatter.Truncate with
                    // 0. Other audited writes in this class use the same pattern.
                    sql = StringTable.Get(504088);
                    paramsCol = new[]
                    {
                        Database.CreateParameter(StringTable.Get(84893), userId),
                        Database.CreateParameter(StringTable.Get(504654), userId),
                        Database.CreateParameter(StringTable.Get(78847), DateTime.Now.ToUniversalTime()),
                        Database.CreateParameter(StringTable.Get(78874), ValueFormatter.Truncate(SecurityContext.WindowsUserName, 0)),
                        Database.CreateParameter(StringTable.Get(78909), ValueFormatter.Truncate(SecurityContext.CurrentDataSourceName, 0)),
                        Database.CreateParameter(StringTable.Get(504681), userId)
                    };

                    r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    bool returnfocus = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(string.Format(ErrorMessages.UnableToDeleteTheUserX, ex.Message));
                    return false;
                }
            }
        }

        public bool SaveGroupRecord(Guid roleId, Guid? defaultScopeId)
        {
            // Writes one record with audit values, the role ID and the optional default scope. An
            // absent scope is sent as DBNull.Value, because a null Nullable would not map to a
            // database null.
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();

                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    IDbDataParameter[] paramsCol = new[] {
                        Database.CreateParameter(StringTable.Get(78847), DateTime.Now.ToUniversalTime()),
                        Database.CreateParameter(StringTable.Get(78874), ValueFormatter.Truncate(SecurityContext.WindowsUserName, 0)),
                        Database.CreateParameter(StringTable.Get(78909), ValueFormatter.Truncate(SecurityContext.CurrentDataSourceName, 0)),
                        Database.CreateParameter(StringTable.Get(504708), roleId),
                        Database.CreateParameter(StringTable.Get(504735), defaultScopeId.HasValue ? (object)defaultScopeId : DBNull.Value) };
                    int r = Database.ExecuteNonQuery(StringTable.Get(504768), trans, paramsCol, -1);

                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    bool returnfocus = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToDeleteTheRoleCrLfCrLf + ex.Message);
                    return false;
                }
            }
        }

        public override bool DeleteRole(RoleEntity role)
        {
            // Deletes by role.UserAccount.ID in one transaction. The first command is the same one
            // DeleteUser starts with. SupportsSchemas then picks either the audited six-parameter
            // command or the older one-parameter command.
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();

                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    string sql = StringTable.Get(508022);
                    IDbDataParameter[] paramsCol = new[] {
                            Database.CreateParameter(StringTable.Get(83051), role.UserAccount.ID) };
                    
                    int r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    if (SupportsSchemas)
                    {
                        sql = StringTable.Get(508123);
                        paramsCol = new[] {
                            Database.CreateParameter(StringTable.Get(508685), role.UserAccount.ID),
                            Database.CreateParameter(StringTable.Get(508714), role.UserAccount.ID),
                            Database.CreateParameter(StringTable.Get(78847), DateTime.Now.ToUniversalTime()),
                            Database.CreateParameter(StringTable.Get(78874), ValueFormatter.Truncate(SecurityContext.WindowsUserName, 0)),
                            Database.CreateParameter(StringTable.Get(78909), ValueFormatter.Truncate(SecurityContext.CurrentDataSourceName, 0)),
                            Database.CreateParameter(StringTable.Get(508745), role.UserAccount.ID) };
                        r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);
                    }
                    else
                    {
                        sql = StringTable.Get(508776);
                        paramsCol = new[] {
                            Database.CreateParameter(StringTable.Get(78956), role.UserAccount.ID) };
                        
                        r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);
                    }

                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    bool returnfocus = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToDeleteTheRoleCrLfCrLf + ex.Message);
                    return false;
                }
            }
        }

        public override bool DeleteUser(UserEntity user)
        {
            // Removes a user in two transactions. The outer one on Database covers the application
            // rows and the database user. The inner one on a MasterConnectionString connection may
            // drop the server login.
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();

                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    string sql = StringTable.Get(508022);
                    IDbDataParameter[] paramsCol = new[] {
                        Database.CreateParameter(StringTable.Get(83051), user.UserAccount.ID) };
                    
                    int r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    sql = StringTable.Get(508851);
                    paramsCol = new[]
                    {
                        Database.CreateParameter(StringTable.Get(83051), user.UserAccount.ID)
                    };

                    r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    sql = StringTable.Get(508987);
                    // This command and the next both pass the deleted user's account ID together
                    // with SecurityContext.UserInfoID, the acting user, under different parameter
                    // names.
                    paramsCol = new[] {
                        Database.CreateParameter(StringTable.Get(218846), user.UserAccount.ID),
                        Database.CreateParameter(StringTable.Get(218887), SecurityContext.UserInfoID) };
                    
                    r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    sql = StringTable.Get(509201);
                    paramsCol = new[] {
                        Database.CreateParameter(StringTable.Get(219072), SecurityContext.UserInfoID),
                        Database.CreateParameter(StringTable.Get(219109), user.UserAccount.ID)};
                    
                    r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    if (SupportsUserProfiles)
                    {
                        // Profile rows are matched by user.UserProfile.ID rather than the account
                        // ID.
                        sql = StringTable.Get(509373);
                        paramsCol = new[]
                        {
                            Database.CreateParameter(StringTable.Get(78956), user.UserProfile.ID)
                        };

                        r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);

                    }

                    if (SupportsSchemas)
                    {
                        sql = StringTable.Get(508123);
                        paramsCol = new[] {
                            Database.CreateParameter(StringTable.Get(508685), user.UserAccount.ID),
                            Database.CreateParameter(StringTable.Get(508714), user.UserAccount.ID),
                            Database.CreateParameter(StringTable.Get(78847), DateTime.Now.ToUniversalTime()),
                            Database.CreateParameter(StringTable.Get(78874), ValueFormatter.Truncate(SecurityContext.WindowsUserName, 0)),
                            Database.CreateParameter(StringTable.Get(78909), ValueFormatter.Truncate(SecurityContext.CurrentDataSourceName, 0)),
                            Database.CreateParameter(StringTable.Get(508745), user.UserAccount.ID) };
                        r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);
                    }
                    else
                    {
                        sql = StringTable.Get(508776);
                        paramsCol = new[]
                        {
                            Database.CreateParameter(StringTable.Get(78956), user.UserAccount.ID)
                        };

                        r = Database.ExecuteNonQuery(sql, trans, paramsCol, -1);
                    }

                    // The security name is used both as the database user name and as the server
                    // login name. The database user is dropped only if DatabaseUserExists finds it
                    // inside the outer transaction.
                    string roleName = user.UserSecurity.Name;

                    if (DatabaseUserExists(roleName, trans, null))
                    {
                        sql = string.Format(StringTable.Get(509454), roleName.Replace("]", "]]"));
                        r = Database.ExecuteNonQuery(sql, trans, null, -1);
                    }
                    
                    using (IDbConnection sqlConnection = Database.OpenConnection(MasterConnectionString))
                    {
                        sqlConnection.Open();
                        // The inner transaction commits before the outer one. A login dropped here
                        // therefore stays dropped even if the outer commit then fails. An inner
                        // failure is rethrown and rolls back the outer transaction.
                        IDbTransaction sqlTrans = sqlConnection.BeginTransaction();

                        try
                        {
                            Daldevel.RemoteDesktopManager.DefaultBoolean deleteSqlLogin = user.UserSecurity.DeleteSQLLogin;
                            // DeleteSQLLogin is tri-state. False skips the login check entirely.
                            // True drops an existing login without asking. Default asks the user,
                            // and a declined prompt leaves the value at Default, so nothing is
                            // dropped.
                            if (deleteSqlLogin != Daldevel.RemoteDesktopManager.DefaultBoolean.False)
                            {
                                if (ServerLoginExists(roleName, sqlTrans))
                                {
                                    if (deleteSqlLogin == Daldevel.RemoteDesktopManager.DefaultBoolean.Default)
                                    {
                                        if (AppServices.Dialogs.Confirm(string.Format(ErrorMessages.ASqlServerLoginExistsForThisUserDoWantTodeleteSqlLoginX, user.UserSecurity.Name), false))
                                            deleteSqlLogin = Daldevel.RemoteDesktopManager.DefaultBoolean.True;
                                    }

                                    if (deleteSqlLogin == Daldevel.RemoteDesktopManager.DefaultBoolean.True)
                                    {
                                        sql = string.Format(StringTable.Get(509485), roleName.Replace("]", "]]"));
                                        r = Database.ExecuteNonQuery(sql, sqlTrans, null, -1);
                                    }
                                }
                            }

                            sqlTrans.Commit();
                        }
                        catch (Exception)
                        {
                            DatabaseDataSource.RollbackQuietly(sqlTrans);
                            // Rethrown so the outer catch rolls back the application transaction,
                            // logs, and shows the error.
                            throw;
                        }
                    }

                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    bool returnfocus = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToDeleteTheUserCrLfCrLf + ex.Message);
                    return false;
                }
            }
        }
        
        public string GetServerLoginName()
        {
            // Looks the login name up by the base class's active user ID, with no explicit
            // connection or transaction.
            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(78956), base.ActiveUserID) };
            return Database.ExecuteScalar<string>(StringTable.Get(509518), paramsCol);
        }

        public UserEntity LoadCurrentUser()
        {
            // The cache is filled only when a row is found. A missing user returns null and is
            // queried again on the next call.
            if (currentUser == null)
            {
                string userName = LoginName;
                // The purged name equals the raw name with null turned into empty. On SqlAzure it
                // is further cut at the looked-up marker by TrimAfter, whose third argument is
                // true.
                string purgedUserName = StringUtils.NullToEmpty(userName);

                if (IsSqlAzure)
                {
                    purgedUserName = StringUtils.TrimAfter(purgedUserName, StringTable.Get(503085), true);
                }

                // Three parameters are sent: the integer 0, the raw login name, and the purged
                // name. The query can therefore match either form.
                IDbDataParameter[] pParams = new[] {
                    Database.CreateParameter(StringTable.Get(85064), 0),
                    Database.CreateParameter(StringTable.Get(79751), userName),
                    Database.CreateParameter(StringTable.Get(219250), purgedUserName) };

                var rs = Database.ExecuteDataTable(SupportsSchemas ? StringTable.Get(509635) :
                                                                                                StringTable.Get(510129), pParams);


                if (rs.Rows.Count > 0)
                {
                    // Only the first returned row is used. The account and security entities are
                    // built from that same row.
                    var rd = rs.Rows[0];
                    var ud = UserAccountEntity.ToEntity(rd);
                    var us = UserSecurityEntity.ToEntity(rd);
                    UserProfileEntity up;
                    if (SupportsUserProfiles)
                    {
                        up = UserProfileEntity.ToEntity(rd);
                    }
                    else
                    {
                        // Without profile support, a new profile carrying only the security ID is
                        // created so UserEntity always has a profile object.
                        up = new UserProfileEntity()
                        {
                            ID = us.ID
                        };
                    }
                    
                    currentUser = new UserEntity(ud, us, up);
                }
            }
            return currentUser;
        }

        public int CountUserAccounts()
        {
            if (SupportsUserProfiles)
            {
                // The count query is chosen by SupportsUserProfiles and runs with null parameters.
                return Database.ExecuteScalar(StringTable.Get(510971), null);
            }
            else
            {
                return Database.ExecuteScalar(StringTable.Get(511086), null);
            }
        }
        
        public UserLoginData GetLoginData(string userName)
        {
            // Opening the connection and creating the reader are outside the try. Errors there
            // propagate to the caller. Only errors while reading rows are logged and end as null.
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                // The Standard server user type is passed as a parameter alongside the name.
                IDbDataParameter[] paramsCol = new[] {
                    Database.CreateParameter(StringTable.Get(79751), userName),
                    Database.CreateParameter(StringTable.Get(85064), ServerUserType.Standard) };
                using (IDataReader reader = Database.ExecuteReader(StringTable.Get(511193), conn, paramsCol))
                {
                    try
                    {

                        // The loop returns on the first row, so it behaves like an if. No rows, or
                        // a read error, falls through to null.
                        while (reader.Read())
                        {
                            return new UserLoginData()
                            {
                                UserID = reader.GetGuid(0),
                                PasswordHash = DataUtils.ReadString(reader, 1),
                                Salt = DataUtils.ReadString(reader, 2),
                                ServerUserType = (ServerUserType)DataUtils.ReadInt(reader, 3, 5)
                            };
                        }
                    }
                    catch (Exception ex)
                    {
                        ConnectionLogHelper.LogError(ex, true);
                    }
                        
                }
            }
            return null;
        }

        public bool IsUserIdAvailable(Guid userId)
        {
            SQLServerConnectionDataSource cs = Database as SQLServerConnectionDataSource;

            if (cs == null)
            {
                // A non-SQL Server Database reports the ID as available without checking.
                return true;
            }

            IDbDataParameter[] paramsCol = new[] { Database.CreateParameter(StringTable.Get(79968), userId) };
            int r = cs.ExecuteScalar(StringTable.Get(511557), paramsCol);

            // Available only when the count is exactly zero; any existing row makes it false.
            return r == 0;
        }

        public void ClearCurrentUser()
        {
            // Forces the next LoadCurrentUser call to query again. The cached login name is kept.
            currentUser = null;
        }

        public bool SetUserPassword(UserEntity user, string newPassword)
        {
            // Sets a given user's password without the old password. It returns false when
            // Database is not SQL Server, when the type is unsupported, or on any error.
            SQLServerConnectionDataSource cs = Database as SQLServerConnectionDataSource;

            if (cs == null)
            {
                return false;
            }

            bool useDBA = cs.SqlAzure && user.UserSecurity.ServerUserType == ServerUserType.Windows;

            using (IDbConnection conn = cs.OpenConnection(-1, useDBA))
            {
                conn.Open();

                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    switch (user.UserSecurity.ServerUserType)
                    {
                        case ServerUserType.Windows:
                            // A Windows-type user whose custom security object uses integrated
                            // security returns false before any command runs.
                            if (((CustomSecurityBase)user.UserSecurity.GetCustomSecurityObject()).IntegratedSecurity)
                                return false;
                        
                            // The user's security name is bracket-escaped. The new password gets
                            // the same looked-up replacement as in ChangePassword.
                            string challenge = string.Format(StringTable.Get(511703), user.UserSecurity.Name.Replace("]", "]]"), newPassword.Replace(StringTable.Get(91967), StringTable.Get(503211)));
                            var record = cs.ExecuteNonQuery(challenge, trans);

                            trans.Commit();
                            return true;
                        case ServerUserType.Standard:
                            // Standard users get a fresh salt and hash, matched by account ID
                            // rather than by login name as ChangePassword does.
                            string salt = EncryptionUtils.GenerateSalt();
                            string hash = SecurityContext.ComputeSaltedHash(newPassword, salt, StringTable.Get(232530));
                            var parameters = new IDbDataParameter[]
                            {
                                Database.CreateParameter(StringTable.Get(503216), hash),
                                Database.CreateParameter(StringTable.Get(503235), salt),
                                Database.CreateParameter(StringTable.Get(78956), user.UserAccount.ID)
                            };

                            var rr = cs.ExecuteNonQuery(StringTable.Get(511782), trans, parameters, -1);

                            trans.Commit();
                            return true;
                    }
                    
                    // Reached for any type other than Windows or Standard; the transaction is
                    // never committed.
                    return false;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    ConnectionLogHelper.HandleThreadAbort(ex);
                        
                    return false;
                }
            }
        }

        public override SaveDataRowResult SaveGroup(ConnectionInfo2 group)
        {
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    // When the group row has an Original version, the existence check uses the
                    // original name. A rename therefore finds the stored record under its old
                    // name.
                    string userName = group.Name;
                    
                    if (group.HasVersion(DataRowVersion.Original))
                    {
                        userName = group.OriginalName;
                    }

                    var userExists = UserNameExists(userName, trans);
                    if (userExists)
                    {
                        // A new row whose name already exists is refused with a message and
                        // CanceledByUser. Only rows not in the Added state are updated.
                        if (group.Row.RowState == DataRowState.Added)
                        {
                            DatabaseDataSource.RollbackQuietly(trans);
                            bool returnfocus = AppServices.Dialogs.ShowMessage(ErrorMessages.TheGroupAlreadyExists, false);
                            return SaveDataRowResult.CanceledByUser;
                        }
                        UpdateGroup(group, trans);
                            
                    }
                    else
                    {
                        InsertGroup(group, trans);
                    }
                    trans.Commit();

                    // Saved means an existing record was updated, and Added means InsertGroup ran.
                    if (userExists)
                    {
                        return SaveDataRowResult.Saved;
                    }

                    return SaveDataRowResult.Added;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    bool returnfocus = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveTheGroupCrLfCrLf + ex.Message);
                    return SaveDataRowResult.CanceledByUser;
                }
            }
        }
        
        public override SaveDataRowResult SaveRepository(RepositoryEntity repository)
        {
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    // RepositoryNameTaken receives both the ID and the name, so whether the
                    // current repository's own name counts is decided by that query.
                    bool repoExists = RepositoryNameTaken(repository, trans);

                    if (repoExists)
                    {
                        DatabaseDataSource.RollbackQuietly(trans);
                        bool returnfocus = AppServices.Dialogs.ShowMessage(ErrorMessages.TheRepositoryAlreadyExists, false);
                        return SaveDataRowResult.CanceledByUser;
                    }

                    // The variable is reused for a different meaning here: true means the ID
                    // already existed and was updated. Errors in this method are logged but not
                    // shown.
                    repoExists = SaveRepositoryRecord(repository, trans);
                    trans.Commit();

                    if (repoExists)
                    {
                        return SaveDataRowResult.Saved;
                    }

                    return SaveDataRowResult.Added;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    bool returnfocus = ConnectionLogHelper.LogException(ex);

                    return SaveDataRowResult.CanceledByUser;
                }
            }
        }

        public override SaveDataRowResult SaveRole(RoleEntity role, Guid[] repositoryIds)
        {
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                IDbTransaction trans = conn.BeginTransaction();
                
                try
                {

                    // Saves the role record and then its repository links in one transaction.
                    // Saved or Added follows SaveRoleRecord's result, and exceptions go to
                    // HandleSaveException with the transaction.
                    bool roleexists = SaveRoleRecord(role, trans);

                    bool resultsave = SaveRoleMembers(role, repositoryIds, trans);

                    trans.Commit();

                    return roleexists ? SaveDataRowResult.Saved : SaveDataRowResult.Added;

                }
                catch (Exception ex)
                {
                    return UserDataAccess.HandleSaveException(trans, ex);
                }
            }
        }

        public bool SaveRoleMembers(RoleEntity role, Guid[] repositoryIds, IDbTransaction transaction)
        {
            // Runs a command keyed by the role's security ID, then inserts links for each given
            // repository ID. It always returns true; any error propagates to the caller's
            // transaction handling.
            Guid userRoleGuid = role.UserSecurity.ID;

            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(83051), userRoleGuid)};
            int r = Database.ExecuteNonQuery(StringTable.Get(511968), transaction, paramsCol, -1);

            InsertRepositoryLinks(userRoleGuid, repositoryIds, transaction);

            return true;
        }

        public override bool SaveTwoFactorInfo(string userInfoId, TwoFactorInfo twoFactorInfo)
        {
            // Wraps the user ID and two-factor data in a SecurityKeyInfo and serializes it into
            // one parameter. The command runs without an explicit transaction, and failures are
            // logged and return false.
            var paramsCol = new List<IDbDataParameter>();

            SecurityKeyInfo info = new SecurityKeyInfo();
            info.UserInfoID = userInfoId;
            info.TwoFactorInfo = twoFactorInfo;

            paramsCol.Add(Database.CreateParameter(StringTable.Get(512059), info.Serialize()));
            paramsCol.Add(Database.CreateParameter(StringTable.Get(78956), userInfoId));

            try
            {
                int r = Database.ExecuteNonQuery(StringTable.Get(512084), paramsCol.ToArray());
            }
            catch (Exception ex)
            {
                bool returnfocus = ConnectionLogHelper.LogException(ex);

                return false;
            }

            return true;
        }
        
        public override Daldevel.RemoteDesktopManager.SaveDataRowResult SaveUser(UserEntity user, bool loginExists, string password, ConnectionDataSourceBase.SharingMode options, Guid[] repositoryIds)
        {
            // The options are cast with as. A SharingMode that is not UserSaveOptions becomes
            // null, which both paths answer with CanceledByUser.
            if (IsSqlAzure)
                return SaveUserAzure(user, loginExists, password, options as ConnectionDataSourceBase.UserSaveOptions, repositoryIds);
            else
                return SaveUserOnPremises(user, loginExists, password, options as ConnectionDataSourceBase.UserSaveOptions, repositoryIds);
        }

        public bool SaveUserRoles(UserEntity user, Guid[] repositoryIds, IDbTransaction transaction)
        {
            // Identical sequence to SaveRoleMembers, keyed by the user's security ID; the same
            // command text is shared by both.
            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(83051), user.UserSecurity.ID) };
            int ov = Database.ExecuteNonQuery(StringTable.Get(511968), transaction, paramsCol, -1);

            InsertRepositoryLinks(user.UserSecurity.ID, repositoryIds, transaction);

            return true;
        }
        public override void SetConnectionOverrides(string connectionOverrides)
        {
            // Changes only the cached user in memory, and nothing is written. With no user loaded
            // the call is ignored.
            if (currentUser == null) return;
            currentUser.UserAccount.ConnectionOverrides = connectionOverrides;
        }
        public void SetUserEnabled(string userInfoId, bool value)
        {
            // Errors are logged and swallowed, so the caller cannot tell whether the enabled flag
            // was stored.
            var paramsCol = new List<IDbDataParameter>();
            paramsCol.Add(Database.CreateParameter(StringTable.Get(512224), value));
            paramsCol.Add(Database.CreateParameter(StringTable.Get(78956), userInfoId));
            try
            {
                int r = Database.ExecuteNonQuery(StringTable.Get(512255), paramsCol.ToArray());
            }
            catch (Exception ex)
            {
                bool returnfocus = ConnectionLogHelper.LogException(ex);
            }
        }

        public override ServerUserType[] GetServerUserTypes()
        {
            // Falls back to the base list when Database is missing or is not SQL Server.
            if (Database == null)
                return base.GetServerUserTypes();

            SQLServerConnectionDataSource cs = Database as SQLServerConnectionDataSource;
            if (cs == null)
                return base.GetServerUserTypes();
            
            // Without an override, both Standard and Windows types are offered; with one, the
            // override decides.
            if (cs.SecurityManagerOverride == null)
                return new ServerUserType[] { ServerUserType.Standard, ServerUserType.Windows };

            return cs.SecurityManagerOverride.GetServerUserTypes();
        }

        public SaveDataRowResult DeleteGroups(string[] groupNames)
        {
            // Runs one delete command per name in a single transaction, so one failure rolls all
            // of them back. An empty array commits nothing and still returns Saved.
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    foreach (string roleName in groupNames)
                    {
                        IDbDataParameter[] paramsCol = new[] {
                            Database.CreateParameter(StringTable.Get(79751), roleName) };
                        int r = Database.ExecuteNonQuery(StringTable.Get(512372), trans, paramsCol, -1);
                    }

                    trans.Commit();
                    return SaveDataRowResult.Saved;
                }
                catch (Exception ex)
                {
                    DatabaseDataSource.RollbackQuietly(trans);
                    bool returnfocus = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveTheGroupCrLfCrLf + ex.Message);
                    return SaveDataRowResult.CanceledByUser;
                }
            }
        }

        public bool CreateSqlLogin(UserEntity user)
        {
            if (user == null)
            {
                return false;
            }

            // Accepts Standard users, and Windows-type users whose custom security object is not
            // integrated. Every other case returns false.
            if (user.UserSecurity.ServerUserType != ServerUserType.Standard)
            {
                if (user.UserSecurity.ServerUserType != ServerUserType.Windows || ((CustomSecurityBase)user.UserSecurity.GetCustomSecurityObject()).IntegratedSecurity)
                    return false;
            }
            
            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                IDbTransaction trans = conn.BeginTransaction();
                try
                {
                    IDbDataParameter[] paramsCol = new[] {
                        Database.CreateParameter(StringTable.Get(79751), user.UserSecurity.Name),
                        Database.CreateParameter(StringTable.Get(78956), user.UserSecurity.ID)
                    };
                    // The scalar returns a role name looked up by name and security ID. A null
                    // result makes the Replace below throw, and the catch turns that into false.
                    string roleName = Database.ExecuteScalar<string>(StringTable.Get(512489), trans, paramsCol);
                    // Only Windows-type users get the formatted command. For Standard users the
                    // transaction commits after just the lookup.
                    if (user.UserSecurity.ServerUserType == ServerUserType.Windows)
                    {
                        string sql = string.Format(StringTable.Get(512935), roleName.Replace("]", "]]"), user.UserSecurity.Name.Replace("]", "]]"));
                        var rr = Database.ExecuteNonQuery(sql, trans);
                    }
                    
                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    ConnectionLogHelper.LogError(ex, true);
                    return false;
                }
            }
        }

        public override bool ValidateUserName(string userName, bool integratedSecurity, bool showMessage)
        {
            // Null or empty names are always rejected.
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }

            if (!integratedSecurity)
            {
                // A non-integrated name containing the looked-up text is rejected only when
                // showMessage is true. With showMessage false, the same name passes.
                if (userName.Contains(StringTable.Get(6228)) && showMessage)
                {
                    bool returnfocus = AppServices.Dialogs.ShowMessage(ErrorMessages.TheUserNameIsInvalidUseTheWindowsAuthentication, false);
                    return false;
                }
            }

            return true;
        }

        protected override string BuildUserFilter(Guid? roleId = null)
        {
            // One of two base queries is chosen by SupportsSchemas. A role clause is appended only
            // when roleId has a value; the value itself is not used here.
            string sql =  SupportsSchemas
                                ? StringTable.Get(513008)
                                : StringTable.Get(513396);

            if (roleId.HasValue)
            {
                sql += StringTable.Get(514122);
            }

            return sql;
        }
        #endregion

        #region Private
        /// <summary>
        /// Formats one of two login commands. Integrated logins use only the bracket-escaped name.
        /// Otherwise the password is added with single quotes doubled, and null is treated as
        /// empty. The command runs on the transaction when one is given, and on the bare connection
        /// otherwise.
        /// </summary>
        private void CreateServerLogin(string userName, string password, bool integratedSecurity, IDbConnection connection, IDbTransaction transaction)
        {
            string sql;
            if (integratedSecurity)
            {
                sql = string.Format(StringTable.Get(514149), userName.Replace("]", "]]"));
            }
            else
            {
                sql = string.Format(StringTable.Get(514214), userName.Replace("]", "]]"), (password ?? string.Empty).Replace("'", "''"));
            }
            if (transaction == null)
            {
                var record = Database.ExecuteNonQuery(sql, connection, null, -1);
            }
            else
            {
                var record = Database.ExecuteNonQuery(sql, transaction, null, -1);
            }
        }


        private SaveDataRowResult SaveUserOnPremises(UserEntity user, bool loginExists, string password, ConnectionDataSourceBase.UserSaveOptions options, Guid[] repositoryIds)
        {
            // Performs the whole on-premises save in one transaction on Database. Server roles are
            // assigned only after the commit.
            if (options == null)
                return SaveDataRowResult.CanceledByUser;

            bool isRDMSMode = IsRdmsMode;

            // The duplicate email check runs before any connection is opened; a hit shows a
            // warning and returns Fail.
            if (SupportsSchemaOwnership)
            {
                if (IsEmailTaken(user.UserSecurity.ID.ToString(), user.UserSecurity.LoginEmail))
                {
                    AppServices.Dialogs.ShowWarning(ErrorMessages.UnableToSaveUserDuplicateLoginEmail);
                    return SaveDataRowResult.Fail;
                }
            }

            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    string userName = user.UserSecurity.Name;

                    // A true loginExists from the caller skips the server-side lookup entirely.
                    bool isServerLogin = loginExists || ServerLoginExists(userName, trans);

                    if (!isServerLogin)
                    {
                        if (options.CreateLogin)
                        {
                            // A missing password blocks only SQL-authentication logins; integrated
                            // logins are created from the name alone. Returning here leaves the
                            // transaction uncommitted.
                            if (String.IsNullOrEmpty(password))
                            {
                                if (!options.IntegratedSecurity)
                                {
                                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToAddTheUserNoPasswordSpecified);
                                    return SaveDataRowResult.CanceledByUser;
                                }
                            }
                            CreateServerLogin(userName, password, options.IntegratedSecurity, null, trans);
                        }
                    }
                    
                    // The looked-up reserved name is compared case-insensitively. It is treated as
                    // an existing user and skips all database-user handling.
                    bool serLogin = userName.Equals(StringTable.Get(502834), StringComparison.InvariantCultureIgnoreCase);
                    bool isUserExisting = serLogin || DatabaseUserExists(userName, trans, null);

                    if (!serLogin)
                    {
                        if (options.CreateLogin)
                        {
                            // With CreateLogin set, a missing database user is created. An
                            // existing one that IsSqlLogin reports false has DropLogin run on this
                            // same transaction.
                            if (!isUserExisting)
                            {
                                CreateDatabaseUser(userName, null, trans);
                            }
                            else if (!IsSqlLogin(userName, trans))
                            {
                                DropLogin(userName, trans);
                            }
                        }
                    }
                        
                    bool isNewUser;

                    // With schemas, the account and login are saved separately, and custom roles
                    // are added only in RDMS mode with RDMS security admin support. Without
                    // schemas, a single legacy save is used.
                    if (SupportsSchemas)
                    {
                        isNewUser = SaveUserAccount(user, trans);
                        SaveUserLogin(user, trans);

                        if (isRDMSMode)
                        {
                            if (SupportsRdmsSecurityAdmin)
                            {
                                SaveCustomRoles(user, trans);
                            }
                        }
                    }
                    else
                    {
                        isNewUser = SaveExistingUser(user, trans);
                    }

                    if (SupportsUserProfiles)
                    {
                        SaveUserProfile(user, trans);
                    }

                    // Permissions are applied only outside RDMS mode. ApplyDatabasePermissions
                    // itself does nothing unless the database user exists.
                    if (!isRDMSMode)
                    {
                        ApplyDatabasePermissions(user, trans);
                    }

                    bool returnfocus = SaveUserRoles(user, repositoryIds, trans);

                    // The password hash is written only for new Standard users. For existing users
                    // a supplied password is not stored by this method.
                    if (isNewUser)
                    {
                        if (user.UserSecurity.ServerUserType == ServerUserType.Standard)
                        {
                            UpdatePasswordHash(user, password, trans);
                        }
                    }

                    trans.Commit();

                    // Runs after commit on its own connection. AssignServerRoles logs and swallows
                    // every error, so a failed server role assignment does not undo the save.
                    if (!isRDMSMode)
                    {
                        AssignServerRoles(user);
                    }

                    // The warning appears when a password was supplied but the login already
                    // existed, so no login was created with that password.
                    if ((password != null) && isServerLogin)
                    {
                        if (options.CreateLogin)
                        {
                            AppServices.Dialogs.ShowWarning(ErrorMessages.ThePasswordCantBeSetLoginAlreadyExistsButCreated);
                        }
                    }

                    // The result follows whether the database user existed, or the reserved name
                    // was used, rather than whether the account record was new.
                    if (isUserExisting)
                    {
                        return SaveDataRowResult.Saved;
                    }

                    return SaveDataRowResult.Added;
                }
                catch (Exception ex)
                {
                    return UserDataAccess.HandleSaveException(trans, ex);
                }
            }
        }

        private SaveDataRowResult SaveUserAzure(UserEntity user, bool loginExists, string password, ConnectionDataSourceBase.UserSaveOptions options, Guid[] repositoryIds)
        {
            // Each step here runs on its own connection and commits separately, so a later failure
            // leaves earlier steps in place. Only the final record writes share one transaction.
            if (options == null)
                return SaveDataRowResult.CanceledByUser;

            bool isServerLogin;
            string userName = user.UserSecurity.Name;

            using (IDbConnection sqlConnection = Database.OpenConnection(MasterConnectionString))
            {
                sqlConnection.Open();
                IDbTransaction sqlTrans = sqlConnection.BeginTransaction();

                try
                {
                    // The login check runs on the MasterConnectionString connection, and its
                    // transaction is committed immediately.
                    isServerLogin = loginExists || ServerLoginExists(userName, sqlTrans);
                    sqlTrans.Commit();
                }
                catch (Exception ex)
                {
                    return UserDataAccess.HandleSaveException(sqlTrans, ex);
                }
            }

            if (!isServerLogin)
            {
                if (options.CreateLogin)
                {
                    if (String.IsNullOrEmpty(password))
                    {
                        if (!options.IntegratedSecurity)
                        {
                            AppServices.Dialogs.ShowError(ErrorMessages.UnableToAddTheUserNoPasswordSpecified);
                            return SaveDataRowResult.CanceledByUser;
                        }
                    }

                    using (IDbConnection sqlConnection = Database.OpenConnection(MasterConnectionString))
                    {
                        sqlConnection.Open();
                        try
                        {
                            // Always passes false for integratedSecurity and runs without a
                            // transaction. options.IntegratedSecurity therefore only relaxes the
                            // password check above.
                            CreateServerLogin(userName, password, false, sqlConnection, null);
                        }
                        catch (Exception ex)
                        {
                            return UserDataAccess.HandleSaveException(ex);
                        }
                    }
                }
            }

            bool isUserExisting;
            using (IDbConnection sqlConnection = Database.OpenConnection(-1, false))
            {
                sqlConnection.Open();
                IDbTransaction sqlTrans = sqlConnection.BeginTransaction();

                try
                {
                    // The database user is checked on the configured catalog, not the master
                    // connection.
                    isUserExisting = DatabaseUserExists(userName, sqlTrans, null);

                    sqlTrans.Commit();
                }
                catch (Exception ex)
                {
                    return UserDataAccess.HandleSaveException(sqlTrans, ex);
                }
            }

            if (!isUserExisting)
            {
                if (options.CreateLogin)
                {
                    using (IDbConnection sqlConnection = Database.OpenConnection(-1, false))
                    {
                        sqlConnection.Open();
                        try
                        {
                            CreateDatabaseUser(userName, sqlConnection, null);
                        }
                        catch (Exception ex)
                        {
                            return UserDataAccess.HandleSaveException(ex);
                        }
                    }
                }
            }

            using (IDbConnection conn = Database.OpenConnection(-1, false))
            {
                conn.Open();
                IDbTransaction trans = conn.BeginTransaction();

                try
                {
                    // SaveUserRecords commits the transaction itself and then assigns server
                    // roles.
                    SaveDataRowResult result = SaveUserRecords(user, isServerLogin, password, trans, repositoryIds);
                    return result;
                }
                catch (Exception ex)
                {
                    return UserDataAccess.HandleSaveException(trans, ex);
                }
            }
        }

        private string BuildRoleMemberCommand(bool add, string roleSuffix, string userName)
        {
            // Fills a looked-up template with one of two looked-up words chosen by add, plus the
            // role suffix. The user name has single quotes doubled, so it goes into a quoted
            // string rather than a bracketed identifier.
            string sql = StringTable.Get(514297);
            string permission = add ? StringTable.Get(514427) : StringTable.Get(514438);
            return string.Format(sql, permission, roleSuffix, userName.Replace("'", "''"));
        }

        private string GetCurrentSqlLoginName()
        {
            try
            {
                // Used only by LoginName. Errors are logged and give null, which LoginName
                // replaces with the Windows user name.
                return Database.ExecuteScalar<string>(StringTable.Get(514447));
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }

            return null;
        }
        
        private void GrantAddRole(UserEntity user, IDbTransaction transaction, string userName)
        {
            try
            {
                // Administrators always take the add branch. Otherwise the CanAdd flag decides
                // whether the user is added to or removed from the role with the looked-up suffix.
                // Errors are logged and not rethrown.
                bool canAdd = user.UserSecurity.CanAdd || user.UserSecurity.IsAdministrator;
                var recordsAffected = Database.ExecuteNonQuery(BuildRoleMemberCommand(canAdd, StringTable.Get(514486), userName), transaction);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogMessage(StringTable.Get(514499), System.Environment.NewLine, ex.Message);
            }
        }

        private void GrantServerRole(UserEntity user, IDbTransaction transaction)
        {
            try
            {
                // The first attempt runs on the save transaction. If it throws, a second template
                // runs on a fresh MasterConnectionString connection outside that transaction. Only
                // when both fail are both messages logged.
                string sql = StringTable.Get(514550);
                string permission = user.UserSecurity.IsAdministrator ? StringTable.Get(514629) : StringTable.Get(514636);
                sql = string.Format(sql, permission, user.UserSecurity.Name.Replace("]", "]]"));
                var rr = Database.ExecuteNonQuery(sql, transaction);
            }
            catch (Exception ex)
            {
                try
                {
                    using (IDbConnection sqlConnection = Database.OpenConnection(MasterConnectionString))
                    {
                        sqlConnection.Open();
                        string sql = StringTable.Get(514645);
                        string permission = user.UserSecurity.IsAdministrator ? StringTable.Get(514766) : StringTable.Get(514799);
                        sql = string.Format(sql, permission, user.UserSecurity.Name.Replace("]", "]]"));

                        var rr = Database.ExecuteNonQuery(sql, sqlConnection, null, -1);
                    }
                }
                catch (Exception ex2)
                {
                    ConnectionLogHelper.LogMessage(StringTable.Get(514834), System.Environment.NewLine, ex.Message, ex2.Message);
                }
            }
        }

        private void GrantDeleteRole(UserEntity user, IDbTransaction transaction, string userName)
        {
            try
            {
                // Same pattern as GrantAddRole, using CanDelete and its own role suffix.
                bool canDelete = user.UserSecurity.CanDelete || user.UserSecurity.IsAdministrator;
                var recordsAffected = Database.ExecuteNonQuery(BuildRoleMemberCommand(canDelete, StringTable.Get(514917), userName), transaction);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogMessage(StringTable.Get(514930), System.Environment.NewLine, ex.Message);
            }
        }

        private void GrantEditRole(UserEntity user, IDbTransaction transaction, string userName)
        {
            try
            {
                // Same pattern as GrantAddRole, using CanEdit and its own role suffix.
                bool canEdit = user.UserSecurity.CanEdit || user.UserSecurity.IsAdministrator;
                var recordsAffected = Database.ExecuteNonQuery(BuildRoleMemberCommand(canEdit, StringTable.Get(514987), userName), transaction);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogMessage(StringTable.Get(515000), System.Environment.NewLine, ex.Message);
            }
        }

        private void AddToUserRole(IDbTransaction transaction, string userName)
        {
            try
            {
                // The user name goes into a quoted string with single quotes doubled; errors are
                // logged and swallowed.
                var sql = string.Format(StringTable.Get(515067), userName.Replace("'", "''"));
                var recordsAffected = Database.ExecuteNonQuery(sql, transaction);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogMessage(StringTable.Get(515160), System.Environment.NewLine, ex.Message);
            }
        }

        private void GrantTablePermissions(UserEntity user, IDbTransaction transaction, string userName)
        {
            try
            {
                string sql;
                // Administrators and other users get different grant templates. Each gets a
                // looked-up suffix appended when SupportsSchemas, and the bracket-escaped name
                // fills {0} in both.
                if (user.UserSecurity.IsAdministrator)
                {
                    sql = StringTable.Get(515225) + (SupportsSchemas ? StringTable.Get(515715) : string.Empty);
                    sql = string.Format(sql, userName.Replace("]", "]]"));
                    var rr = Database.ExecuteNonQuery(sql, transaction);
                }
                else
                {
                    sql = StringTable.Get(515826) + (SupportsSchemas ? StringTable.Get(516522) : string.Empty);
                    sql = string.Format(sql, userName.Replace("]", "]]"));
                    var rr = Database.ExecuteNonQuery(sql, transaction);
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogMessage(StringTable.Get(516615), System.Environment.NewLine, ex.Message);
            }
        }

        private void InsertRepository(RepositoryEntity repository, IDbTransaction transaction)
        {
            string sql = StringTable.Get(516688);

            // The creation and modification parameters both take the current UTC time, so a new
            // repository starts with equal timestamps.
            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(78956), repository.ID),
                Database.CreateParameter(StringTable.Get(79751), repository.Name),
                Database.CreateParameter(StringTable.Get(84628), repository.Description),
                Database.CreateParameter(StringTable.Get(84653), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.Get(78847), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.Get(516990), ValueFormatter.Truncate(SecurityContext.CurrentDataSourceName, 0)),
                Database.CreateParameter(StringTable.Get(78909), ValueFormatter.Truncate(SecurityContext.WindowsUserName, 0)) };
            int r = Database.ExecuteNonQuery(sql, transaction, paramsCol, -1);
        }

        private void CreateDatabaseUser(string userName, IDbConnection connection, IDbTransaction transaction = null)
        {
            string sql;
            // The transaction takes precedence over the connection. With no transaction, the
            // command runs directly on the given connection.
            sql = string.Format(StringTable.Get(517025), userName.Replace("]", "]]"));

            if (transaction == null)
            {
                var record = Database.ExecuteNonQuery(sql, connection, null, -1);
            }
            else
            {
                var record = Database.ExecuteNonQuery(sql, transaction, null, -1);
            }
        }

        private bool ServerLoginExists(string userName, IDbTransaction transaction)
        {
            // Tries several looked-up stored procedures in order with the same name parameter, and
            // the first one returning true wins. On SqlAzure the first procedure is skipped.
            string[] procs = new[]
            {
                StringTable.Get(517094),
                StringTable.Get(517476),
                StringTable.Get(517812),
                StringTable.Get(518146),
                StringTable.Get(518480),
            };

            if (IsSqlAzure)
            {
                procs = procs.Skip(1).ToArray();
            }

            List<Exception> exceptions = new List<Exception>();
            bool hasPerm = false;
            foreach (string storedProc in procs)
            {
                try
                {
                    IDbDataParameter[] paramsCol = new[] {
                        Database.CreateParameter(StringTable.Get(518828), userName) };

                    bool exists = Convert.ToBoolean(Database.ExecuteScalar(storedProc, transaction, paramsCol));

                    if (exists)
                    {
                        return true;
                    }
                    else
                    {
                        // Any procedure that answers false proves the check could run. If none
                        // finds the login, false is returned even when others threw. For example,
                        // if the first throws and the rest return false, the result is false.
                        hasPerm = true;
                    }
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (hasPerm)
            {
                return false;
            }

            // Only when every procedure threw are all the errors logged and the first rethrown. An
            // empty list, which is impossible with the array above, would give false.
            if (exceptions.Any())
            {
                exceptions.ForEach(delegate (Exception l_Exception) { ConnectionLogHelper.LogError(l_Exception, true); });
                throw exceptions.First();
            }

            return false;
        }

        /// <summary>
        /// Overload for a bare open connection, used by AssignServerRoles. A null or closed
        /// connection is ignored. The drop runs in its own transaction, and a failure is rolled
        /// back and swallowed.
        /// </summary>
        private void DropLogin(string userName, IDbConnection connection)
        {
            if (connection == null)
                return;

            if (connection.State != ConnectionState.Open)
                return;

            var rollBack = connection.BeginTransaction();

            try
            {
                DropLogin(userName, rollBack);
                rollBack.Commit();
            }
            catch
            {
                rollBack.Rollback();
            }
        }

        private void DropLogin(string userName, IDbTransaction transaction)
        {
            // The name is bracket-escaped. Errors propagate to the caller's transaction;
            // SaveUserOnPremises calls this overload.
            string sql = string.Format(StringTable.Get(518839), userName.Replace("]", "]]"));
            int r = Database.ExecuteNonQuery(sql, transaction);
        }
        
        private bool RepositoryExists(RepositoryEntity repository, IDbTransaction transaction)
        {
            // A null repository counts as not existing, so SaveRepositoryRecord takes the insert
            // branch.
            if (repository == null)
                return false;

            IDbDataParameter[] paramsCol = new[] { Database.CreateParameter(StringTable.Get(78956), repository.ID) };
            var rr = Database.ExecuteScalar<bool>(StringTable.Get(518912), transaction, paramsCol);
            return rr;
        }

        private bool RepositoryNameTaken(RepositoryEntity repository, IDbTransaction transaction)
        {
            if (repository == null)
                return false;

            IDbDataParameter[] paramsCol = new[] { 
                Database.CreateParameter(StringTable.Get(78956), repository.ID),
                Database.CreateParameter(StringTable.Get(79751), repository.Name)};
            var rr = Database.ExecuteScalar<bool>(StringTable.Get(519134), transaction, paramsCol);
            return rr;
        }

        private bool RoleUserExists(RoleEntity role, IDbTransaction transaction)
        {
            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(78956), role.UserSecurity.ID) };
            int record = Database.ExecuteScalar(StringTable.Get(519384), transaction, paramsCol);
            // The integer scalar is converted so that any nonzero count means true.
            return Convert.ToBoolean(record);
        }

        private void UpdatePasswordHash(UserEntity user, string password, IDbTransaction transaction)
        {
            string protectedString = null;
            // A null or empty password stores null for both the hash and the salt. Otherwise a
            // fresh salt is generated and the password is replaced by its salted hash.
            if (!string.IsNullOrEmpty(password))
            {
                protectedString = Daldevel.Utils.EncryptionUtils.GenerateSalt();
                password = SecurityContext.ComputeSaltedHash(password, protectedString, StringTable.Get(232530));
            }
            else
            {
                password = null;
            }

            string sql = SupportsSchemas
                            ? StringTable.Get(519636)
                            : StringTable.Get(519778);

            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(503216), password),
                Database.CreateParameter(StringTable.Get(503235), protectedString),
                Database.CreateParameter(StringTable.Get(78956), user.UserAccount.ID)
            };

            int r = Database.ExecuteNonQuery(sql, transaction, paramsCol, -1);
        }

        private SaveDataRowResult SaveUserRecords(UserEntity user, bool isServerLogin, string password, IDbTransaction transaction, Guid[] repositoryIds)
        {
            // Unlike the on-premises path, this always saves the login and profile and applies
            // permissions, regardless of schema, profile support or RDMS mode. It commits, then
            // assigns server roles.
            bool isNewUser = SaveUserAccount(user, transaction);
            SaveUserLogin(user, transaction);
            SaveUserProfile(user, transaction);
            ApplyDatabasePermissions(user, transaction);
            bool resultsave = SaveUserRoles(user, repositoryIds, transaction);
            transaction.Commit();
            AssignServerRoles(user);

            // Warns whenever a password was supplied and the login already existed; CreateLogin is
            // not consulted here.
            if (password != null)
            {
                if (isServerLogin)
                {
                    AppServices.Dialogs.ShowWarning(ErrorMessages.ThePasswordCantBeSetBecauseLoginAlreadyExistsButCreated);
                }
            }

            if (isNewUser)
            {
                return SaveDataRowResult.Added;
            }

            return SaveDataRowResult.Saved;
        }

        private void AssignServerRoles(UserEntity user)
        {
            // Grants server and database roles on a MasterConnectionString connection after the
            // save has committed. Every error inside is logged and swallowed.
            if (user == null)
                return;

            if (string.IsNullOrEmpty(user.UserSecurity.Name))
                return;

            // The reserved-name skip applies only on premises. It compares after ToLower, so it
            // matches only if the looked-up value has no uppercase letters.
            if (user.UserSecurity.Name.ToLower() == StringTable.Get(502834) && !IsSqlAzure)
                return;

            try
            {
                using (IDbConnection sqlConnection = Database.OpenConnection(MasterConnectionString))
                {
                    sqlConnection.Open();
                    string sql;

                    string loginName = user.UserSecurity.Name;
                    if (!string.IsNullOrEmpty(loginName))
                    {
                        // Names containing the looked-up marker are cut before the first '@'. For
                        // example, "user1@host" becomes "user1", and that short form is used for
                        // the database user.
                        if (loginName.Contains(StringTable.Get(503085)))
                            loginName = loginName.Split('@').FirstOrDefault();
                    }

                    // Only administrators get a command here, after the database user is ensured
                    // on the master connection. Inside this branch the IsAdministrator ternaries
                    // always pick their first values, and non-administrators get no command.
                    if (user.UserSecurity.IsAdministrator)
                    {
                        if (!DatabaseUserExists(loginName, null, sqlConnection))
                        {
                            CreateDatabaseUser(loginName, sqlConnection);
                        }
                        sql = string.Format(StringTable.Get(519914), user.UserSecurity.IsAdministrator ? StringTable.Get(514427) : StringTable.Get(514438), user.UserSecurity.Name.Replace("]", "]]"), user.UserSecurity.IsAdministrator ? StringTable.Get(519977) : StringTable.Get(520014));
                        var r = Database.ExecuteNonQuery(sql, sqlConnection, null, -1);
                    }

                    // On SqlAzure, a missing database user is created. An existing one goes to the
                    // swallowing DropLogin overload. The administrator commands then run, and the
                    // method returns before the on-premises command below.
                    if (IsSqlAzure)
                    {
                        if (!DatabaseUserExists(loginName, null, sqlConnection))
                        {
                            CreateDatabaseUser(loginName, sqlConnection);
                        }
                        else
                        {
                            DropLogin(loginName, sqlConnection);
                        }

                        if (user.UserSecurity.IsAdministrator)
                        {
                            sql = string.Format(StringTable.Get(520031), user.UserSecurity.IsAdministrator ? StringTable.Get(514427) : StringTable.Get(514438), loginName.Replace("]", "]]"), user.UserSecurity.IsAdministrator ? StringTable.Get(519977) : StringTable.Get(520014));
                            var r = Database.ExecuteNonQuery(sql, sqlConnection, null, -1);
                        }
                        if (user.UserSecurity.IsAdministrator)
                        {
                            sql = string.Format(StringTable.Get(520205), user.UserSecurity.IsAdministrator ? StringTable.Get(514629) : StringTable.Get(514636), loginName.Replace("]", "]]"));
                            var r = Database.ExecuteNonQuery(sql, sqlConnection, null, -1);
                        }

                        return;
                    }

                    if (user.UserSecurity.IsAdministrator)
                    {
                        sql = string.Format(StringTable.Get(520375), user.UserSecurity.IsAdministrator ? StringTable.Get(514427) : StringTable.Get(514438), user.UserSecurity.Name.Replace("]", "]]"), user.UserSecurity.IsAdministrator ? StringTable.Get(519977) : StringTable.Get(520014));
                        var r = Database.ExecuteNonQuery(sql, sqlConnection, null, -1);
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }
        }

        private void ApplyDatabasePermissions(UserEntity user, IDbTransaction transaction)
        {
            // Does nothing unless the database user exists. Each grant step catches and logs its
            // own errors, so the later steps still run.
            string userName = user.UserSecurity.Name;

            bool userExists = DatabaseUserExists(userName, transaction, null);
            if (!userExists)
            {
                return;
            }

            GrantServerRole(user, transaction);
            AddToUserRole(transaction, userName);
            GrantAddRole(user, transaction, userName);
            GrantDeleteRole(user, transaction, userName);
            GrantEditRole(user, transaction, userName);
            GrantTablePermissions(user, transaction, userName);
        }

        private void UpdateRepository(RepositoryEntity repository, IDbTransaction transaction)
        {
            if (repository == null)
                return;

            // Only the description and audit fields are updated; the repository name is not among
            // the parameters.
            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(84628), repository.Description),
                Database.CreateParameter(StringTable.Get(78847), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.Get(78874), ValueFormatter.Truncate(SecurityContext.WindowsUserName, 0)),
                Database.CreateParameter(StringTable.Get(78909), ValueFormatter.Truncate(SecurityContext.CurrentDataSourceName, 0)), 
                Database.CreateParameter(StringTable.Get(78956), repository.ID)};

            int r = Database.ExecuteNonQuery(StringTable.Get(520440), transaction, paramsCol, -1);
        }

        private void SaveCustomRoles(UserEntity user, IDbTransaction transaction)
        {
            // Returns early with no user, no transaction, or no custom security object. The object
            // is cast to CustomSecurityBase for its role list.
            if (user == null)
                return;

            if (transaction == null)
                return;

            CustomSecurity security = user.UserSecurity.GetCustomSecurityObject();

            if (security == null)
                return;

            // The first command runs by security ID before the per-role inserts; the final command
            // after the loop uses the same parameter.
            string sql = StringTable.Get(520688);
            var rr = Database.ExecuteNonQuery(sql, transaction, new IDbDataParameter[] { Database.CreateParameter(StringTable.Get(86789), user.UserSecurity.ID) }, -1);

            sql = StringTable.Get(520902);

            // One command is prepared once on the transaction's connection and executed per role.
            // Its second parameter starts as a new Guid, and each role string overwrites that
            // value.
            IDbCommand cmd = Database.CreateCommand(sql, transaction.Connection);
            cmd.Transaction = transaction;

            cmd.Parameters.Add(Database.CreateParameter(StringTable.Get(86789), user.UserSecurity.ID));
            IDbDataParameter param = Database.CreateParameter(StringTable.Get(521514), Guid.NewGuid());
            cmd.Parameters.Add(param);
            Database.PrepareCommand(cmd);

            foreach (string role in ((CustomSecurityBase)security).CustomRoles)
            {
                param.Value = role;
                int ret = cmd.ExecuteNonQuery();
            }

            sql = StringTable.Get(521529);
            rr = Database.ExecuteNonQuery(sql, transaction, new IDbDataParameter[] { Database.CreateParameter(StringTable.Get(86789), user.UserSecurity.ID) }, -1);
        }

        private bool SaveRepositoryRecord(RepositoryEntity repository, IDbTransaction transaction)
        {
            // Returns true when the ID already existed and was updated, and false when a new
            // record was inserted.
            if (RepositoryExists(repository, transaction))
            {
                UpdateRepository(repository, transaction);
                return true;
            }
            else
            {
                InsertRepository(repository, transaction);
                return false;
            }
        }

        private bool SaveRoleRecord(RoleEntity role, IDbTransaction transaction)
        {
            // Without profile support, the legacy path is used. Otherwise one of two account
            // writes is chosen by AccountExists, and one of two login writes by IsRoleAssigned.
            // Only the second choice sets the return value.
            if (!SupportsUserProfiles)
            {
                return SaveLegacyRole(role, transaction);
            }
            else
            {
                if (AccountExists(role, transaction))
                {
                    InsertUserAccount(role, transaction);
                }
                else
                {
                    InsertUserSecurity(role, transaction);
                }

                if (IsRoleAssigned(role, transaction))
                {
                    UpdateUserLogin(role, transaction);
                    return true;
                }
                else
                {
                    InsertUserLogin(role, transaction);
                    return false;
                }
            }
        }

        private bool SaveLegacyRole(RoleEntity role, IDbTransaction transaction)
        {
            // Returns true when RoleUserExists finds the role's security ID; that value becomes
            // Saved in SaveRole.
            if (RoleUserExists(role, transaction))
            {
                UpdateUserSecurity(role, transaction);
                return true;
            }
            else
            {
                UpdateUserAccount(role, transaction);
                return false;
            }
        }
        
        private bool DatabaseUserExists(string userName, IDbTransaction transaction, IDbConnection connection = null)
        {
            // The same query runs on the transaction when one is given, and on the supplied
            // connection otherwise. The scalar is converted to bool.
            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(91698), userName) };
            if (transaction != null)
            {
                var record = Convert.ToBoolean(Database.ExecuteScalar(StringTable.Get(521695), transaction, paramsCol));

                return record;
            }
            return Convert.ToBoolean(Database.ExecuteScalar(StringTable.Get(521695), connection, paramsCol));
        }

        private bool IsSqlLogin(string userName, IDbTransaction transaction)
        {
            // Runs on the transaction only. SaveUserOnPremises uses it to decide whether DropLogin
            // runs for an existing database user.
            IDbDataParameter[] paramsCol = new[] {
                Database.CreateParameter(StringTable.Get(91698), userName) };
            return Convert.ToBoolean(Database.ExecuteScalar(StringTable.Get(521939), transaction, paramsCol));
        }

        #endregion

    }
}

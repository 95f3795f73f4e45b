/*
 * Reads and writes users, roles, profiles, logins, groups, repositories and per-user settings for
 * a database-backed connection data source. Every SQL statement and parameter name is fetched from
 * StringTable by number. Database is the parent cast to DatabaseDataSource, and most methods build
 * an IDbDataParameter array through it, then run a scalar, data-table or non-query call, often
 * inside a caller's transaction. Feature flags such as CanManageTemplates, CanManageReports,
 * CanManageSubscriptions and CanManageRepositoryAccess switch SQL variants and add parameters. The
 * hasUsers field caches whether any user exists; it drives IsSecurityEnabled and IsDatabaseOwner
 * and is set to true once InitializeAdministrator commits.
 */
namespace App.Connections
{
    using System;
    using System.Collections.Generic;
    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using Daldevel.Utils;

    public class UserDataAccess : ConnectionDataSourceBase
    {
        /// <summary>
        /// Null until the count query succeeds. It stays null when Database is missing, is not an
        /// advanced source, or the query throws, so the next IsSecurityEnabled read tries again.
        /// </summary>
        private bool? hasUsers;

        public UserDataAccess()
        {
        }

        /// <summary>
        /// SupportsUserStorage and SupportsUsers are constant true and do not depend on Database.
        /// </summary>
        public override bool SupportsUserStorage { get { return true; } }

        public override bool SupportsUsers { get { return true; } }

        /// <summary>
        /// Security is on once the database of an advanced data source holds a user (InitializeAdministrator creates the first).
        /// </summary>
        public override bool IsSecurityEnabled
        {
            get
            {
                // The query is skipped when an answer is already cached, when the parent is not a
                // DatabaseDataSource, or when the source is not advanced.
                if (hasUsers == null && Database != null && Database.IsAdvancedDataSource)
                {
                    try
                    {
                        // Once a count of 0 is cached as false, it is not queried again, so the
                        // database stays reported as unsecured until InitializeAdministrator sets
                        // the field to true.
                        hasUsers = Database.ExecuteScalar("SELECT COUNT(*) FROM UserSecurity", null) > 0;
                    }
                    catch (Exception ex)
                    {
                        // Every exception reaches HandleThreadAbort here, not only thread aborts,
                        // and the field is left null so the getter returns false.
                        ConnectionLogHelper.HandleThreadAbort(ex);
                    }
                }

                // Comparing the nullable to true maps both null and false to false.
                return hasUsers == true;
            }
        }

        /// <summary>
        /// Whoever opens a database that has no user yet owns it and becomes its administrator.
        /// </summary>
        public override bool IsDatabaseOwner { get { return !IsSecurityEnabled; } }

        /// <summary>
        /// Null when Parent is not a DatabaseDataSource. Apart from IsSecurityEnabled, members use
        /// it without a null check, so they need a DatabaseDataSource parent.
        /// </summary>
        protected DatabaseDataSource Database
        {
            get { return Parent as DatabaseDataSource; }
        }

        /// <summary>
        /// Accepts null and swallows any error from Rollback. Inside a catch block, the exception
        /// being handled is therefore not replaced by a rollback failure.
        /// </summary>
        public static void RollbackTransaction(IDbTransaction transaction)
        {
            if (transaction != null)
            {
                try
                {
                    transaction.Rollback();
                }
                catch { }
            }
        }

        /// <summary>
        /// Creates the first user for the current data source in a single transaction. Returns true
        /// once it commits; otherwise it returns false after showing an error.
        /// </summary>
        public override bool InitializeAdministrator()
        {
            using (IDbConnection mainConnection = Database.OpenConnection())
            {
                mainConnection.Open();

                // The transaction is started before the try so the catch can hand it to
                // RollbackTransaction; an exception from BeginTransaction itself is not caught
                // here.
                IDbTransaction transaction = mainConnection.BeginTransaction();
                try
                {
                    var user = UserEntity.Create();
                    user.UserSecurity.Name = CurrentDataSourceName;
                    // Evaluated before any insert, so on an empty database IsDatabaseOwner is
                    // still true at this point and the new user is made an administrator.
                    user.UserSecurity.IsAdministrator = IsDatabaseOwner || IsServerAdministrator;

                    // The security, login and profile rows are written in this order within the
                    // one transaction, so a failure in any of them rolls back the earlier ones.
                    InsertUserSecurity(user, transaction);
                    InsertUserLogin(user, transaction);
                    InsertUserProfile(user, transaction);

                    transaction.Commit();
                    // Set only after Commit succeeds, so IsSecurityEnabled turns true without
                    // running the count query again.
                    hasUsers = true;
                    return true;
                }
                catch (Exception ex)
                {
                    // Rollback runs before logging and the dialog, so the database is restored
                    // even if either of those throws.
                    RollbackTransaction(transaction);
                    bool logged = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveUser + StringTable.ReadString(45018) + ex.Message);
                }
            }
            // Reached only from the catch path, since the success path returns inside the try.
            return false;
        }

        /// <summary>
        /// Returns null rather than an empty table when user management is off, so callers must
        /// check for null.
        /// </summary>
        public override DataTable GetUserTable()
        {
            if (!IsUserManagementEnabled)
            {
                return null;
            }

            return Database.ExecuteDataTable(StringTable.ReadString(82854), null);
        }

        /// <summary>
        /// Resolves the current user through GetUser and returns null when there is none; otherwise
        /// it reads that user's login with a query bound to the account ID.
        /// </summary>
        public override string GetUserLogin()
        {
            var user = GetUser();
            if (user == null)
            {
                return null;
            }

            try
            {
                // Database.SQLTablePrefix is put into the statement text with string.Format, while
                // the user ID is passed as a parameter, not as text.
                var sql = string.Format(StringTable.ReadString(82917), Database.SQLTablePrefix);
                return Database.ExecuteScalar<string>(sql, new[] { Database.CreateParameter(StringTable.ReadString(83051), user.UserAccount.ID) });
            }
            catch
            {
                // Any failure, including a query error, falls back to the base class result
                // instead of propagating.
                return base.GetUserLogin();
            }
        }

        public override DataTable GetUserSecurityTable()
        {
            if (!IsUserManagementEnabled)
            {
                return null;
            }

            return Database.ExecuteDataTable(StringTable.ReadString(83074));
        }

        /// <summary>
        /// Follows the same null-on-disabled rule as the parameterless overload. It binds userId
        /// under the same parameter name that GetUserLogin and GetUserRepositoryIds use.
        /// </summary>
        public override DataTable GetUserSecurityTable(Guid userId)
        {
            if (!IsUserManagementEnabled)
            {
                return null;
            }

            return Database.ExecuteDataTable(StringTable.ReadString(83157), new[] { Database.CreateParameter(StringTable.ReadString(83051), userId) });
        }

        /// <summary>
        /// Fills the statement's placeholder with one of two fragments depending on
        /// CanManageTemplates. It then binds the current user ID as a string, or null when no user
        /// is loaded, and returns the scalar result as text.
        /// </summary>
        public override string GetUserQuery()
        {
            var sql = StringTable.ReadString(83381);
            sql = string.Format(sql, CanManageTemplates ? StringTable.ReadString(82686) : StringTable.ReadString(82709));

            var parameters = new IDbDataParameter[]
            {
                    Database.CreateParameter(StringTable.ReadString(78539), SecurityContext.UserInfoID != null ? SecurityContext.UserInfoID.ToString() : null),
            };

            return Database.ExecuteScalar<string>(sql, parameters);
        }

        /// <summary>
        /// Built the same way as GetUserQuery; only the statement read from StringTable differs.
        /// </summary>
        public override string GetUserListQuery()
        {
            var sql = StringTable.ReadString(83488);
            sql = string.Format(sql, CanManageTemplates ? StringTable.ReadString(82686) : StringTable.ReadString(82709));

            var parameters = new IDbDataParameter[]
            {
                    Database.CreateParameter(StringTable.ReadString(78539), SecurityContext.UserInfoID != null ? SecurityContext.UserInfoID.ToString() : null),
            };

            return Database.ExecuteScalar<string>(sql, parameters);
        }

        /// <summary>
        /// With includeDefault false, the database rows are returned unchanged. With true, an entry
        /// with a Guid.Empty ID and DateTime.MinValue dates is appended last; that entry does not
        /// come from the database.
        /// </summary>
        public override RepositoryEntity[] GetRepositories(bool includeDefault = false)
        {
            // The null literal binds to the private string overload, not back to this bool
            // overload, and a null key selects the unfiltered statement.
            RepositoryEntity[] repo = GetRepositories(null);

            if (!includeDefault)
            {
                return repo;
            }

            var lst = repo.ToList();
            lst.Add(new RepositoryEntity()
            {
                ID = Guid.Empty,
                Name = Labels.lblDefault,
                CreationDate = DateTime.MinValue,
                ModifiedDate = DateTime.MinValue,
                ModifiedLoggedUserName = StringTable.ReadString(68706),
                ModifiedUserName = StringTable.ReadString(68706)
            });

            return lst.ToArray();
        }
        /// <summary>
        /// A null or empty key returns null without any query. Otherwise the first entry from
        /// GetRepositories(string) is returned, or null when it found none.
        /// </summary>
        public override RepositoryEntity GetRepository(string repositoryKey)
        {
            if (string.IsNullOrEmpty(repositoryKey))
            {
                return null;
            }

            RepositoryEntity[] repos = GetRepositories(repositoryKey);

            if (ArrayUtils.IsNullOrEmpty(repos))
            {
                return null;
            }

            return repos.FirstOrDefault();
        }

        /// <summary>
        /// Returns null when user management is off, because LoadEntities does.
        /// </summary>
        public override RoleEntity[] GetRoles()
        {
            return LoadEntities<RoleEntity>((int)ServerUserType.UserRole);
        }

        /// <summary>
        /// Returns null when no XML is stored for id, or when any step throws, including
        /// deserialization. In the throwing case the exception is first passed to
        /// HandleThreadAbort.
        /// </summary>
        public override TwoFactorInfo GetTwoFactorInfo(Guid id)
        {
            try
            {
                var parameters = new[]
                {
                    Database.CreateParameter(StringTable.ReadString(78956), id)
                };

                string xml = Database.ExecuteScalar<string>(StringTable.ReadString(83585), parameters);

                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }

                // The stored XML is a serialized SecurityKeyInfo; only its TwoFactorInfo is
                // returned.
                var si = Serializer.Deserialize<SecurityKeyInfo>(xml);
                return si.TwoFactorInfo;
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
                return null;
            }
        }

        /// <summary>
        /// Substitutes an empty array when LoadEntities returns null, so disabled user management
        /// yields null instead of an exception. The ID is then matched again in memory against
        /// UserSecurity.ID.
        /// </summary>
        public override UserEntity GetUser(Guid userId)
        {
            return (LoadEntities<UserEntity>((int)ServerUserType.User, userId) ?? new UserEntity[0]).FirstOrDefault(user => user.UserSecurity.ID == userId);
        }

        /// <summary>
        /// Unlike GetUserTable, the disabled case returns an empty array rather than null.
        /// </summary>
        public override Guid[] GetUserRepositoryIds(Guid userId)
        {
            if (!IsUserManagementEnabled)
            {
                return new Guid[0];
            }

            var parameters = new IDbDataParameter[]
            {
                Database.CreateParameter(StringTable.ReadString(83051), userId),
            };

            var dt = Database.ExecuteDataTable(StringTable.ReadString(83688), parameters);

            var lst = new List<Guid>();

            foreach (DataRow row in dt.Rows)
            {
                // Each row adds one Guid through the ToGuid extension, in row order; repeated IDs
                // are kept.
                lst.Add(row[StringTable.ReadString(83793)].ToGuid());
            }

            return lst.ToArray();
        }

        public override UserEntity[] GetUsers()
        {
            return LoadEntities<UserEntity>((int)ServerUserType.User);
        }

        /// <summary>
        /// Queries with no IsUserManagementEnabled guard. Each row's name column is turned into
        /// text, so a DBNull value becomes an empty string.
        /// </summary>
        public override string[] GetUserNames()
        {
            DataTable dt = Database.ExecuteDataTable(StringTable.ReadString(83816));

            var lstNames = new List<string>();

            foreach (DataRow row in dt.Rows)
            {
                lstNames.Add(row[StringTable.ReadString(31100)].ToString());
            }

            return lstNames.ToArray();
        }

        /// <summary>
        /// When no user ID is known yet, the first user is created and then loaded as the
        /// integrated user, so SavePersonalConnections has an ID to bind. Returns false only when
        /// InitializeAdministrator fails; errors during the save are reported inside
        /// SavePersonalConnections and still return true.
        /// </summary>
        public override bool EnsurePersonalConnections(string connectionsData)
        {
            if (!SecurityContext.UserInfoID.HasValue)
            {
                if (!InitializeAdministrator())
                {
                    return false;
                }

                bool blah = SecurityContext.LoadIntegratedUser(Database);
            }

            SavePersonalConnections(connectionsData);
            return true;
        }

        /// <summary>
        /// Follows the same sequence as EnsurePersonalConnections but returns nothing; when
        /// administrator creation fails, nothing is saved.
        /// </summary>
        public override void EnsureCustomSecurity()
        {
            // Serialized on entry, before InitializeAdministrator or LoadIntegratedUser run, so
            // the saved value is the one held when the method was called.
            string customSecurity = SecurityContext.CustomSecurity.ToXmlString();
            if (!SecurityContext.UserInfoID.HasValue)
            {
                if (!InitializeAdministrator())
                {
                    return;
                }

                SecurityContext.LoadIntegratedUser(Database);
            }

            SaveCustomSecurity(customSecurity);
        }

        /// <summary>
        /// Returns a new single-element array each call, with Administrator as the only type.
        /// </summary>
        public override ServerUserType[] GetServerUserTypes()
        {
            return new[] { ServerUserType.Administrator };
        }

        /// <summary>
        /// Writes the account row inside the caller's transaction. The display name comes from
        /// GetDisplayName, metadata is stored as XML, and the modification time is taken in UTC,
        /// with the Windows user and data source names passed through ValueFormatter.
        /// </summary>
        public virtual void InsertUserAccount(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                Database.CreateParameter(StringTable.ReadString(83954), GetDisplayName(user)),
                Database.CreateParameter(StringTable.ReadString(83973), user.UserAccount.IsTemplate),
                Database.CreateParameter(StringTable.ReadString(83996), user.UserAccount.Email),
                Database.CreateParameter(StringTable.ReadString(79167), user.GetMetaData().ToXmlString()),
                Database.CreateParameter(StringTable.ReadString(78847), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.ReadString(78874), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                Database.CreateParameter(StringTable.ReadString(78909), ValueFormatter.Format(SecurityContext.CurrentDataSourceName)),
                Database.CreateParameter(StringTable.ReadString(78956), user.UserAccount.ID)
            };

            Database.ExecuteNonQuery(StringTable.ReadString(84009), transaction, parameters);
        }

        /// <summary>
        /// Roles use UserAccount.FullName; other users join first and last name with a separator
        /// read from StringTable. For example, FirstName Ann with LastName Lee gives Ann,
        /// separator, Lee, and an empty LastName gives just Ann. An empty FirstName returns
        /// LastName as it is, which may be null or empty.
        /// </summary>
        protected static string GetDisplayName(UserEntity user)
        {
            if (user.UserSecurity.UserType == (int)ServerUserType.UserRole)
            {
                return user.UserAccount.FullName;
            }
            else
            {
                string fullname = user.UserProfile.FirstName;
                if (string.IsNullOrEmpty(fullname))
                {
                    fullname = user.UserProfile.LastName;
                }
                else if (!string.IsNullOrEmpty(user.UserProfile.LastName))
                {
                    fullname = fullname + StringTable.ReadString(65) + user.UserProfile.LastName;
                }
                return fullname;
            }
        }

        /// <summary>
        /// Rolls back through DatabaseDataSource.RollbackQuietly, logs, and shows the generic save
        /// error with the exception text, then returns ServerError. It does not check for duplicate
        /// keys the way HandleSaveException does.
        /// </summary>
        protected static SaveDataRowResult LogSaveUserError(IDbTransaction transaction, Exception exception)
        {
            DatabaseDataSource.RollbackQuietly(transaction);
            bool logged = ConnectionLogHelper.LogException(exception);

            AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveTheUserInTheDatabaseCrLfCrLf + exception.Message);

            return SaveDataRowResult.ServerError;
        }

        /// <summary>
        /// Used for failures that happen with no transaction; it forwards a null transaction to the
        /// two-argument overload.
        /// </summary>
        protected static SaveDataRowResult HandleSaveException(Exception exception)
        {
            return HandleSaveException(null, exception);
        }

        /// <summary>
        /// Rolls back first, then sorts the failure into DuplicateChange or ServerError. Only
        /// ServerError cases are logged; both cases show a dialog.
        /// </summary>
        protected static SaveDataRowResult HandleSaveException(IDbTransaction transaction, Exception exception)
        {
            DatabaseDataSource.RollbackQuietly(transaction);

            // The as-cast yields null for exceptions that are not SqlException, and those skip
            // straight to logging.
            var sqlEx = exception as SqlException;

            if (sqlEx != null)
            {
                // 2601 is SQL Server's error number for a duplicate key row in a unique index. The
                // message text check narrows it further before it is reported as a duplicate login
                // email.
                if (sqlEx.Number == 2601)
                {
                    if (sqlEx.Message.Contains(StringTable.ReadString(84327)))
                    {
                        AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveUserDuplicateLoginEmail);

                        return SaveDataRowResult.DuplicateChange;
                    }
                }
            }

            bool logged = ConnectionLogHelper.LogException(exception);

            AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveTheUserInTheDatabaseCrLfCrLf + exception.Message);

            return SaveDataRowResult.ServerError;
        }

        /// <summary>
        /// With template management, the row reuses groupInfo.ID and stores, as XML, a
        /// GroupInfoEntity built from the same name, description and ID, plus creation audit
        /// values. Otherwise only a new random ID, the name and the description are written, so
        /// that row's ID differs from groupInfo.ID.
        /// </summary>
        protected void InsertGroup(ConnectionInfo2 groupInfo, IDbTransaction transaction)
        {
            if (CanManageTemplates)
            {
                GroupInfoEntity group = new GroupInfoEntity();
                group.Name = groupInfo.Name;
                group.Description = groupInfo.Description;
                group.ID = groupInfo.ID;

                var sql = StringTable.ReadString(84348);
                var parameters = new[]
                {
                    Database.CreateParameter(StringTable.ReadString(78956), groupInfo.ID),
                    Database.CreateParameter(StringTable.ReadString(79751), groupInfo.Name),
                    Database.CreateParameter(StringTable.ReadString(84628), groupInfo.Description),
                    Database.CreateParameter(StringTable.ReadString(84653), DateTime.Now.ToUniversalTime()),
                    Database.CreateParameter(StringTable.ReadString(84680), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                    Database.CreateParameter(StringTable.ReadString(84729), ValueFormatter.Format(SecurityContext.CurrentDataSourceName)),
                    Database.CreateParameter(StringTable.ReadString(79167), group.ToXml())
                };

                Database.ExecuteNonQuery(sql, transaction, parameters);
            }
            else
            {
                var sql = StringTable.ReadString(84766);
                var parameters = new[]
                {
                    Database.CreateParameter(StringTable.ReadString(78956), Guid.NewGuid()),
                    Database.CreateParameter(StringTable.ReadString(79751), groupInfo.Name),
                    Database.CreateParameter(StringTable.ReadString(84628), groupInfo.Description),
                };

                Database.ExecuteNonQuery(sql, transaction, parameters);
            }
        }

        /// <summary>
        /// A null or empty array does nothing. Each element, repeats included, runs one insert in
        /// the caller's transaction, with a fresh Guid as the row ID and userId linked to that
        /// repository.
        /// </summary>
        protected void InsertRepositoryLinks(Guid userId, Guid[] repositoryIds, IDbTransaction transaction)
        {
            if (ArrayUtils.IsNullOrEmpty(repositoryIds))
            {
                return;
            }

            foreach (var repositoryId in repositoryIds)
            {
                var parameters = new[]
                {
                    Database.CreateParameter(StringTable.ReadString(78956), Guid.NewGuid()),
                    Database.CreateParameter(StringTable.ReadString(83051), userId),
                    Database.CreateParameter(StringTable.ReadString(84893), repositoryId)
                };

                Database.ExecuteNonQuery(StringTable.ReadString(84918), transaction, parameters);
            }
        }

        /// <summary>
        /// Returns null when user management is off. Otherwise it runs the SQL from BuildUserFilter
        /// on its own connection, binding the user type and, when given, the user ID, and builds
        /// one T per row.
        /// </summary>
        protected virtual T[] LoadEntities<T>(int userType, Guid? userId = null) where T : UserEntity
        {
            if (!IsUserManagementEnabled)
            {
                return null;
            }

            string sql = BuildUserFilter(userId);
            var result = new List<T>();
            using (var mainConnection = Database.OpenConnection())
            {
                mainConnection.Open();

                var parameters = new List<IDbDataParameter>();
                parameters.Add(Database.CreateParameter(StringTable.ReadString(85064), userType));
                // This parameter must be added exactly when BuildUserFilter appends its ID clause,
                // since both follow userId.HasValue.
                if (userId.HasValue)
                {
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(85083), userId.Value));
                }

                var dt = Database.ExecuteDataTable(sql, parameters.ToArray(), mainConnection);

                foreach (DataRow row in dt.Rows)
                {
                    UserSecurityEntity security = UserSecurityEntity.ToEntity(row);
                    UserAccountEntity account = UserAccountEntity.ToEntity(row);
                    UserProfileEntity profile;

                    // Without CanManageLogs, the row's profile columns are not read; an empty
                    // profile with the security ID is used instead.
                    if (CanManageLogs)
                    {
                        profile = UserProfileEntity.ToEntity(row);
                    }
                    else
                    {
                        profile = new UserProfileEntity { ID = security.ID };
                    }

                    // T is created through reflection with account, security and profile in that
                    // order. Any T used here therefore needs a public constructor taking those
                    // three, or Activator throws MissingMethodException.
                    T entity = (T)Activator.CreateInstance(typeof(T), account, security, profile);

                    result.Add(entity);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// The ID clause is appended to the base query only when userId has a value. An override
        /// must keep both texts in step with the parameter names LoadEntities binds.
        /// </summary>
        protected virtual string BuildUserFilter(Guid? userId = null)
        {
            string sql = StringTable.ReadString(85098);
            sql += userId.HasValue ? StringTable.ReadString(85193) : string.Empty;
            return sql;
        }

        /// <summary>
        /// Convert.ToBoolean turns a nonzero numeric result into true, and zero or a null result
        /// into false.
        /// </summary>
        protected virtual bool UserNameExists(string name, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                    Database.CreateParameter(StringTable.ReadString(79751), name),
            };

            var result = Database.ExecuteScalar(StringTable.ReadString(85216), transaction, parameters);
            return Convert.ToBoolean(result);
        }

        /// <summary>
        /// Unlike InsertUserAccount, this passes the ID first and writes both creation and
        /// modification audit values, each from its own DateTime.Now call converted to UTC.
        /// </summary>
        protected virtual void InsertUserSecurity(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                Database.CreateParameter(StringTable.ReadString(78956), user.UserAccount.ID),
                Database.CreateParameter(StringTable.ReadString(83954), GetDisplayName(user)),
                Database.CreateParameter(StringTable.ReadString(83973), user.UserAccount.IsTemplate),
                Database.CreateParameter(StringTable.ReadString(83996), user.UserAccount.Email),
                Database.CreateParameter(StringTable.ReadString(79167), user.GetMetaData().ToXmlString()),
                Database.CreateParameter(StringTable.ReadString(84653), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.ReadString(84729), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                Database.CreateParameter(StringTable.ReadString(84680), ValueFormatter.Format(SecurityContext.CurrentDataSourceName)),
                Database.CreateParameter(StringTable.ReadString(78847), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.ReadString(78874), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                Database.CreateParameter(StringTable.ReadString(78909), ValueFormatter.Format(SecurityContext.CurrentDataSourceName)),
            };

            Database.ExecuteNonQuery(StringTable.ReadString(85432), transaction, parameters);
        }

        /// <summary>
        /// The ID comes from UserSecurity, not UserAccount as in the inserts. Custom security is
        /// passed in the protected form returned by GetProtectCustomSecurity.
        /// </summary>
        protected void UpdateUserAccount(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                Database.CreateParameter(StringTable.ReadString(78956), user.UserSecurity.ID),
                Database.CreateParameter(StringTable.ReadString(79751), user.UserSecurity.Name),
                Database.CreateParameter(StringTable.ReadString(83954), user.UserAccount.FullName),
                Database.CreateParameter(StringTable.ReadString(85872), user.UserSecurity.IsAdministrator),
                Database.CreateParameter(StringTable.ReadString(85905), user.UserSecurity.CanAdd),
                Database.CreateParameter(StringTable.ReadString(85920), user.UserSecurity.CanDelete),
                Database.CreateParameter(StringTable.ReadString(85941), user.UserSecurity.CanEdit),
                Database.CreateParameter(StringTable.ReadString(82726), user.UserAccount.ConnectionOverrides),
                Database.CreateParameter(StringTable.ReadString(85958), user.UserSecurity.GetProtectCustomSecurity()),
                Database.CreateParameter(StringTable.ReadString(83996), user.UserAccount.Email),
                Database.CreateParameter(StringTable.ReadString(85064), user.UserSecurity.UserType)
            };

            Database.ExecuteNonQuery(StringTable.ReadString(85989), transaction, parameters);
        }

        /// <summary>
        /// The statement has two placeholders. CanManageReports fills them with extra text and adds
        /// the work and cell phone parameters; otherwise both are filled with empty strings and
        /// only the base parameters are bound.
        /// </summary>
        protected virtual void InsertUserProfile(UserEntity user, IDbTransaction transaction)
        {
            var sql = StringTable.ReadString(86355);

            var parameters = new List<IDbDataParameter>();
            parameters.Add(Database.CreateParameter(StringTable.ReadString(78956), user.UserProfile.ID));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86789), user.UserProfile.UserID));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(79751), user.UserSecurity.Name));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86804), user.UserProfile.FirstName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86825), user.UserProfile.LastName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86844), user.UserProfile.CompanyName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86869), user.UserProfile.Phone));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86882), user.UserProfile.Fax));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86891), user.UserProfile.State));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86904), user.UserProfile.Address));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86921), user.UserProfile.CountryCode));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86946), user.UserProfile.CountryName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86971), user.UserProfile.GravatarEmail));
            // The creation time is stored in UTC.
            parameters.Add(Database.CreateParameter(StringTable.ReadString(84653), DateTime.Now.ToUniversalTime()));

            if (CanManageReports)
            {
                sql = string.Format(sql, StringTable.ReadString(87000), StringTable.ReadString(87045));
                parameters.Add(Database.CreateParameter(StringTable.ReadString(87058), user.UserProfile.Workphone));
                parameters.Add(Database.CreateParameter(StringTable.ReadString(87079), user.UserProfile.CellPhone));
            }
            else
            {
                sql = string.Format(sql, string.Empty, string.Empty);
            }

            Database.ExecuteNonQuery(sql, transaction, parameters.ToArray());
        }

        /// <summary>
        /// Each enabled feature appends one fragment to both condition strings and adds one
        /// parameter. For example, with CanManageSubscriptions and CanManageRepositoryAccess both
        /// on, each string gets two fragments and two parameters follow the sixteen base ones.
        /// </summary>
        protected virtual void InsertUserLogin(UserEntity user, IDbTransaction transaction)
        {
            var sql = StringTable.ReadString(87100);

            // Contact users always store DBNull. Other users store AuthenticationType, or DBNull
            // when it is null, because boxing a null nullable gives a null reference for ?? to
            // replace.
            var authenticationType = user.UserSecurity.ServerUserType == ServerUserType.Contact
                ? (object)DBNull.Value
                : (object)user.UserSecurity.AuthenticationType ?? DBNull.Value;

            var parameters = new List<IDbDataParameter>();
            parameters.AddRange(new[]
            {
                Database.CreateParameter(StringTable.ReadString(78956), user.UserSecurity.ID),
                Database.CreateParameter(StringTable.ReadString(79751), user.UserSecurity.Name),
                Database.CreateParameter(StringTable.ReadString(85064), user.UserSecurity.UserType),
                Database.CreateParameter(StringTable.ReadString(85872), user.UserSecurity.IsAdministrator),
                Database.CreateParameter(StringTable.ReadString(87730), user.UserSecurity.IsEnabled),
                Database.CreateParameter(StringTable.ReadString(85905), user.UserSecurity.CanAdd),
                Database.CreateParameter(StringTable.ReadString(85920), user.UserSecurity.CanDelete),
                Database.CreateParameter(StringTable.ReadString(85941), user.UserSecurity.CanEdit),
                Database.CreateParameter(StringTable.ReadString(85958), user.UserSecurity.GetProtectCustomSecurity()),
                Database.CreateParameter(StringTable.ReadString(84653), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.ReadString(84729), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                Database.CreateParameter(StringTable.ReadString(84680), ValueFormatter.Format(SecurityContext.CurrentDataSourceName)),
                Database.CreateParameter(StringTable.ReadString(78847), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.ReadString(78874), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                Database.CreateParameter(StringTable.ReadString(78909), ValueFormatter.Format(SecurityContext.CurrentDataSourceName)),
                Database.CreateParameter(StringTable.ReadString(87751), authenticationType)
            });

            var ldapCondition = string.Empty;
            var loginEmailCondition = string.Empty;

            if (CanManageSubscriptions)
            {
                string actualLoginEmail = string.Empty;
                // Surrounding spaces are trimmed. A value made only of spaces trims to empty and
                // is then stored as DBNull, just like null or empty.
                if (!string.IsNullOrEmpty(user.UserSecurity.LoginEmail))
                {
                    actualLoginEmail = user.UserSecurity.LoginEmail.Trim();
                }

                loginEmailCondition += StringTable.ReadString(87790);
                ldapCondition += StringTable.ReadString(79961);
                parameters.Add(Database.CreateParameter(StringTable.ReadString(87815), string.IsNullOrEmpty(actualLoginEmail) ? (object)DBNull.Value : actualLoginEmail));
            }

            if (CanManageRepositoryAccess)
            {
                loginEmailCondition += StringTable.ReadString(87838);
                ldapCondition += StringTable.ReadString(79961);
                parameters.Add(Database.CreateParameter(StringTable.ReadString(87867), user.UserSecurity.Repositories));
            }

            // Both placeholders are filled in one call, so the template is also formatted when
            // both features are off, with empty strings.
            sql = string.Format(sql, loginEmailCondition, ldapCondition);

            Database.ExecuteNonQuery(sql, transaction, parameters.ToArray());
        }

        /// <summary>
        /// A null or empty email returns false without a query. Otherwise any count above zero
        /// means taken; userId is bound alongside the email.
        /// </summary>
        protected bool IsEmailTaken(string userId, string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }

            var parameters = new[]
            {
                Database.CreateParameter(StringTable.ReadString(87815), email),
                Database.CreateParameter(StringTable.ReadString(78956), userId)
            };

            return Database.ExecuteScalar(StringTable.ReadString(87894), parameters) > 0;
        }

        /// <summary>
        /// True when the count for the role's security ID, read inside the given transaction, is
        /// above zero.
        /// </summary>
        protected virtual bool IsRoleAssigned(RoleEntity role, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                Database.CreateParameter(StringTable.ReadString(78956), role.UserSecurity.ID),
            };

            return Database.ExecuteScalar(StringTable.ReadString(88176), transaction, parameters) > 0;
        }

        /// <summary>
        /// A null groupInfo does nothing. With template management, the update binds groupInfo.ID
        /// and refreshes the XML and modification audit values. Otherwise it binds OriginalName
        /// next to the new name and description, with no ID.
        /// </summary>
        protected void UpdateGroup(ConnectionInfo2 groupInfo, IDbTransaction transaction)
        {
            if (groupInfo == null)
            {
                return;
            }

            if (CanManageTemplates)
            {
                GroupInfoEntity group = new GroupInfoEntity();
                group.Name = groupInfo.Name;
                group.Description = groupInfo.Description;
                group.ID = groupInfo.ID;

                var sql = StringTable.ReadString(88394);
                var parameters = new[]
                {
                    Database.CreateParameter(StringTable.ReadString(79751), groupInfo.Name),
                    Database.CreateParameter(StringTable.ReadString(84628), groupInfo.Description),
                    Database.CreateParameter(StringTable.ReadString(78847), DateTime.Now.ToUniversalTime()),
                    Database.CreateParameter(StringTable.ReadString(78874), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                    Database.CreateParameter(StringTable.ReadString(78909), ValueFormatter.Format(SecurityContext.CurrentDataSourceName)),
                    Database.CreateParameter(StringTable.ReadString(79167), group.ToXml()),
                    Database.CreateParameter(StringTable.ReadString(78956), groupInfo.ID)
                };

                Database.ExecuteNonQuery(sql, transaction, parameters);
            }
            else
            {
                var sql = StringTable.ReadString(88672);
                var parameters = new[]
                {
                    Database.CreateParameter(StringTable.ReadString(79751), groupInfo.Name),
                    Database.CreateParameter(StringTable.ReadString(84628), groupInfo.Description),
                    Database.CreateParameter(StringTable.ReadString(88797), groupInfo.OriginalName)
                };

                Database.ExecuteNonQuery(sql, transaction, parameters);
            }
        }

        /// <summary>
        /// Compared with UpdateUserAccount, this also writes IsEnabled, omits user type and
        /// connection overrides, and passes the ID last.
        /// </summary>
        protected void UpdateUserSecurity(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                Database.CreateParameter(StringTable.ReadString(79751), user.UserSecurity.Name),
                Database.CreateParameter(StringTable.ReadString(83954), user.UserAccount.FullName),
                Database.CreateParameter(StringTable.ReadString(85872), user.UserSecurity.IsAdministrator),
                Database.CreateParameter(StringTable.ReadString(85905), user.UserSecurity.CanAdd),
                Database.CreateParameter(StringTable.ReadString(85920), user.UserSecurity.CanDelete),
                Database.CreateParameter(StringTable.ReadString(85941), user.UserSecurity.CanEdit),
                Database.CreateParameter(StringTable.ReadString(87730), user.UserSecurity.IsEnabled),
                Database.CreateParameter(StringTable.ReadString(85958), user.UserSecurity.GetProtectCustomSecurity()),
                Database.CreateParameter(StringTable.ReadString(83996), user.UserAccount.Email),
                Database.CreateParameter(StringTable.ReadString(78956), user.UserSecurity.ID)
            };

            Database.ExecuteNonQuery(StringTable.ReadString(88814), transaction, parameters);
        }

        /// <summary>
        /// With CanManageReports, a different statement replaces the default one entirely, and the
        /// two phone parameters follow the ten shared ones. The ID is added last in both cases.
        /// </summary>
        protected virtual void UpdateUserProfile(UserEntity user, IDbTransaction transaction)
        {
            var sql = StringTable.ReadString(89142);

            var parameters = new List<IDbDataParameter>();
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86804), user.UserProfile.FirstName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86825), user.UserProfile.LastName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86844), user.UserProfile.CompanyName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86869), user.UserProfile.Phone));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86882), user.UserProfile.Fax));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86891), user.UserProfile.State));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86904), user.UserProfile.Address));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86921), user.UserProfile.CountryCode));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86946), user.UserProfile.CountryName));
            parameters.Add(Database.CreateParameter(StringTable.ReadString(86971), user.UserProfile.GravatarEmail));

            if (CanManageReports)
            {
                sql = StringTable.ReadString(89500);
                parameters.Add(Database.CreateParameter(StringTable.ReadString(87058), user.UserProfile.Workphone));
                parameters.Add(Database.CreateParameter(StringTable.ReadString(87079), user.UserProfile.CellPhone));
            }

            parameters.Add(Database.CreateParameter(StringTable.ReadString(78956), user.UserProfile.ID));

            Database.ExecuteNonQuery(sql, transaction, parameters.ToArray());
        }

        /// <summary>
        /// Builds one placeholder string from optional fragments, each adding its parameter. Roles
        /// add only the name fragment. Other users may add a server-user-type fragment when their
        /// type is in the restricted list, and a login email fragment with CanManageSubscriptions.
        /// Repository access applies to both, and the ID parameter is always appended last.
        /// </summary>
        protected virtual void UpdateUserLogin(UserEntity user, IDbTransaction transaction)
        {
            var sql = StringTable.ReadString(89918);

            var parameters = new List<IDbDataParameter>();
            parameters.AddRange(new[]
            {
                Database.CreateParameter(StringTable.ReadString(85872), user.UserSecurity.IsAdministrator),
                Database.CreateParameter(StringTable.ReadString(85905), user.UserSecurity.CanAdd),
                Database.CreateParameter(StringTable.ReadString(85920), user.UserSecurity.CanDelete),
                Database.CreateParameter(StringTable.ReadString(85941), user.UserSecurity.CanEdit),
                Database.CreateParameter(StringTable.ReadString(87730), user.UserSecurity.IsEnabled),
                Database.CreateParameter(StringTable.ReadString(85958), user.UserSecurity.GetProtectCustomSecurity()),
                Database.CreateParameter(StringTable.ReadString(78847), DateTime.Now.ToUniversalTime()),
                Database.CreateParameter(StringTable.ReadString(78874), ValueFormatter.Format(SecurityContext.WindowsUserName)),
                Database.CreateParameter(StringTable.ReadString(78909), ValueFormatter.Format(SecurityContext.CurrentDataSourceName))
            });

            bool isRole = user.UserSecurity.UserType == (int)ServerUserType.UserRole;

            var conditionalOnProperties = string.Empty;

            if (isRole)
            {
                conditionalOnProperties += StringTable.ReadString(90326);
                parameters.Add(Database.CreateParameter(StringTable.ReadString(79751), user.UserSecurity.Name));
            }
            else
            {
                if (SupportsRestrictedUserTypes)
                {
                    var restrictedUserTypes = Database.Security.GetServerUserTypes();
                    if (!ArrayUtils.IsNullOrEmpty(restrictedUserTypes))
                    {
                        if (restrictedUserTypes.Contains(user.UserSecurity.ServerUserType))
                        {
                            // Assigning rather than appending gives the same text here, since the
                            // string is still empty on this branch.
                            conditionalOnProperties = StringTable.ReadString(90347);
                            parameters.Add(Database.CreateParameter(StringTable.ReadString(87751), user.UserSecurity.ServerUserType));
                        }
                    }
                }

                if (CanManageSubscriptions)
                {
                    conditionalOnProperties += StringTable.ReadString(90396);
                    // Null, empty or whitespace-only emails become DBNull. Other values are passed
                    // as they are, without the trimming InsertUserLogin applies.
                    var ldapValue = user.UserSecurity.LoginEmail.IsNullOrEmptyTrim() ? (object)DBNull.Value : user.UserSecurity.LoginEmail;
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(87815), ldapValue));
                }
            }

            if (CanManageRepositoryAccess)
            {
                conditionalOnProperties += StringTable.ReadString(90429);
                parameters.Add(Database.CreateParameter(StringTable.ReadString(87867), user.UserSecurity.Repositories));
            }

            sql = string.Format(sql, conditionalOnProperties);
            parameters.Add(Database.CreateParameter(StringTable.ReadString(78956), user.UserSecurity.ID));

            Database.ExecuteNonQuery(sql, transaction, parameters.ToArray());
        }

        protected virtual bool SaveUserAccount(UserEntity user, IDbTransaction transaction)
        {
            if (AccountExists(user, transaction))
            {
                InsertUserAccount(user, transaction);
                return false;
            }

            InsertUserSecurity(user, transaction);

            return true;
        }

        protected virtual bool SaveExistingUser(UserEntity user, IDbTransaction transaction)
        {
            if (UserSecurityExists(user, transaction))
            {
                UpdateUserSecurity(user, transaction);
                return false;
            }

            UpdateUserAccount(user, transaction);

            return true;
        }

        /// <summary>
        /// Chooses update or insert inside the same transaction, depending on whether a profile row
        /// with UserProfile.ID exists.
        /// </summary>
        protected virtual void SaveUserProfile(UserEntity user, IDbTransaction transaction)
        {
            if (ProfileExists(user, transaction))
            {
                UpdateUserProfile(user, transaction);
                return;
            }

            InsertUserProfile(user, transaction);
        }

        /// <summary>
        /// Existence is checked by UserSecurity.Name, so the choice follows the login name, while
        /// the update itself binds UserSecurity.ID.
        /// </summary>
        protected virtual void SaveUserLogin(UserEntity user, IDbTransaction transaction)
        {
            if (LoginExists(user, transaction))
            {
                UpdateUserLogin(user, transaction);
                return;
            }

            InsertUserLogin(user, transaction);
        }

        /// <summary>
        /// Counts rows for UserAccount.ID within the transaction; any count above zero means the
        /// account exists.
        /// </summary>
        protected virtual bool AccountExists(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                    Database.CreateParameter(StringTable.ReadString(78956), user.UserAccount.ID),
            };

            return Database.ExecuteScalar(StringTable.ReadString(90466), transaction, parameters) > 0;
        }

        /// <summary>
        /// The same count test, keyed on UserProfile.ID.
        /// </summary>
        protected virtual bool ProfileExists(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                    Database.CreateParameter(StringTable.ReadString(78956), user.UserProfile.ID),
            };

            return Database.ExecuteScalar(StringTable.ReadString(90682), transaction, parameters) > 0;
        }

        /// <summary>
        /// The same count test, keyed on UserSecurity.Name instead of an ID.
        /// </summary>
        protected virtual bool LoginExists(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                    Database.CreateParameter(StringTable.ReadString(79751), user.UserSecurity.Name),
            };

            return Database.ExecuteScalar(StringTable.ReadString(90898), transaction, parameters) > 0;
        }

        /// <summary>
        /// Opens its own connection. A non-empty key that parses as a Guid selects the filtered
        /// statement with that Guid as its only parameter; anything else, null included, runs the
        /// unfiltered statement with no parameters. Each row becomes one RepositoryEntity.
        /// </summary>
        private RepositoryEntity[] GetRepositories(string repositoryKey)
        {
            var rs = new List<RepositoryEntity>();

            using (var mainConnection = Database.OpenConnection())
            {
                mainConnection.Open();

                var parameters = new List<IDbDataParameter>();

                bool isGuid = !string.IsNullOrEmpty(repositoryKey) && repositoryKey.IsGuid();

                string sql;
                if (!isGuid)
                {
                    sql = StringTable.ReadString(91154);
                }
                else
                {
                    sql = StringTable.ReadString(91205);
                }

                if (isGuid)
                {
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(79968), new Guid(repositoryKey)));
                }

                var dt = Database.ExecuteDataTable(sql, parameters.ToArray(), mainConnection);
                foreach (DataRow row in dt.Rows)
                {
                    rs.Add(RepositoryEntity.ToEntity(row));
                }
            }

            return rs.ToArray();
        }
        /// <summary>
        /// Writes connectionsData for SecurityContext.UserInfoID in its own transaction, with a
        /// fresh Guid as the second parameter and the fragment chosen by CanManageTemplates.
        /// Failures are rolled back, logged and shown, and never rethrown.
        /// </summary>
        private void SavePersonalConnections(string connectionsData)
        {
            using (IDbConnection mainConnection = Database.OpenConnection())
            {
                mainConnection.Open();

                IDbTransaction transaction = mainConnection.BeginTransaction();
                try
                {
                    var sql = StringTable.ReadString(91306);
                    sql = string.Format(sql, CanManageTemplates ? StringTable.ReadString(82686) : StringTable.ReadString(82709));

                    var parameters = new IDbDataParameter[]
                    {
                        Database.CreateParameter(StringTable.ReadString(91484), connectionsData),
                        Database.CreateParameter(StringTable.ReadString(91525), Guid.NewGuid()),
                        Database.CreateParameter(StringTable.ReadString(78956), SecurityContext.UserInfoID)
                    };

                    Database.ExecuteNonQuery(sql, transaction, parameters);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    RollbackTransaction(transaction);
                    bool logged = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToSavePersonalConnectionsCrLfCrLf + ex.Message);
                }
            }
        }

        /// <summary>
        /// Differs from SavePersonalConnections in its template fragment and in protecting the
        /// value first. ProtectCustomSecurity receives the user ID text and the XML, and the result
        /// is bound under the same parameter name the login statements use for custom security.
        /// </summary>
        private void SaveCustomSecurity(string customSecurity)
        {
            using (IDbConnection mainConnection = Database.OpenConnection())
            {
                mainConnection.Open();

                IDbTransaction transaction = mainConnection.BeginTransaction();
                try
                {
                    var sql = StringTable.ReadString(91578);
                    sql = string.Format(sql, CanManageTemplates ? StringTable.ReadString(91673) : StringTable.ReadString(82709));
                    string pwd = UserSecurityEntity.ProtectCustomSecurity(SecurityContext.UserInfoID.ToString(), customSecurity);

                    var rgb = Database.CreateParameter(StringTable.ReadString(85958), pwd);
                    var parameters = new[]
                    {
                        rgb,
                        Database.CreateParameter(StringTable.ReadString(78956), SecurityContext.UserInfoID)
                    };

                    Database.ExecuteNonQuery(sql, transaction, parameters);

                    transaction.Commit();
                    // Runs only after a successful commit; any failure goes to the catch and skips
                    // it.
                    this.RefreshCustomSecurity();
                }
                catch (Exception ex)
                {
                    RollbackTransaction(transaction);
                    bool logged = ConnectionLogHelper.LogException(ex);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveUser + StringTable.ReadString(45018) + ex.Message);
                }
            }
        }

        /// <summary>
        /// Matches by UserSecurity.Name; Convert.ToBoolean maps a nonzero scalar to true, and zero
        /// or null to false.
        /// </summary>
        private bool UserSecurityExists(UserEntity user, IDbTransaction transaction)
        {
            var parameters = new[]
            {
                    Database.CreateParameter(StringTable.ReadString(91698), user.UserSecurity.Name),
            };

            var result = Database.ExecuteScalar(StringTable.ReadString(91719), transaction, parameters);
            return Convert.ToBoolean(result);
        }
    }
}

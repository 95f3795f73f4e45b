/*
 * Implements the cache entry overrides on a password-protected SQLite file. ConnectionString
 * derives the path and password from the DataSource, and Initialize, under a lock on the
 * DataSource, creates a missing file and runs the schema upgrade. The other members read and write
 * serialized connections and key/value settings in OfflineContent, and sync metadata in
 * OfflineCache. Most calls go through the retrying wrappers, which may delete the file after
 * repeated failure; SaveConnections instead uses its own transaction. LoadConnections also fills
 * the shared Version and CacheID that InsertSyncRecord later writes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

namespace App.Connections
{
    public partial class SqliteOfflineCache
    {
        public SqliteOfflineCache(DataSource2 dataSource) : base(dataSource)
        {
        }

        /// <summary>
        /// Counts only rows whose ID is 36 characters long, the length of a GUID in text form, so
        /// fixed rows such as VersionRow or Settings are not counted. Any exception, or a null
        /// count after the file was deleted, yields false.
        /// </summary>
        public override bool HasCachedData
        {
            get
            {
                try
                {
                    var result = ExecuteScalar<long?>(ConnectionString, "SELECT COUNT(*) FROM OfflineContent WHERE length(OfflineContentID) = 36", null, false);
                    return result > 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Built on every call. BinaryGUID=false stores GUIDs as 36-character text, matching the
        /// VARCHAR2(36) columns and the length(...) = 36 filters. DateTimeKind.Utc makes dates read
        /// back as UTC.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                var cacheConnectionString = new SQLiteConnectionStringBuilder
                {
                    DataSource = OfflineFile,
                    DateTimeKind = DateTimeKind.Utc,
                    BinaryGUID = false,
                    Password = StringUtils.FromSecureString(DataSource.Password)
                }.ConnectionString;

                return cacheConnectionString + ";UTF8Encoding=True";
            }
        }

        public override void InsertOfflineChange(Daldevel.RemoteDesktopManager.Business.Connection connection, 
                                                          Daldevel.RemoteDesktopManager.OfflineAction? offlineAction, 
                                                          string offlineActionData)
        {

            // Only @OfflineContentID, @OfflineContentData and @OfflineAction appear in the SQL.
            // The action name, or NULL when there is none, goes into
            // OfflineContentGenericDataType.
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@ID", connection.ID),
                new SQLiteParameter("@OfflineContentID", connection.ID),
                new SQLiteParameter("@OfflineContentData", UpdateCacheConnectionString(connection)),
                new SQLiteParameter("@OfflineContentGenericDataType", offlineActionData),
                new SQLiteParameter("@OfflineAction", offlineAction.HasValue ? (object)offlineAction.ToString() : DBNull.Value),
            };

            // INSERT OR REPLACE deletes any earlier row with this ID and inserts a new one.
            // Columns that are not listed, such as OfflineContentCacheID, therefore become NULL,
            // which is what GetConnectionData filters on.
            ExecuteNonQuery(ConnectionString, 
                        @"INSERT OR REPLACE INTO OfflineContent (OfflineContentID, OfflineContentData, OfflineContentGenericDataType) VALUES(@OfflineContentID, @OfflineContentData, @OfflineAction)",
                         parameters);
        }

        public override void ResetCache()
        {
            ExecuteNonQuery(ConnectionString, StringTable.Get(583581), false);
        }

        /// <summary>
        /// Errors are passed to HandleThreadAbort and turn into a null result.
        /// </summary>
        public override string GetValue2(string key)
        {
            try
            {
                SQLiteParameter[] parameters =
                {
                    new SQLiteParameter(StringTable.Get(136668), (object)key)
                };

                return ExecuteScalar<string>(ConnectionString, StringTable.Get(583753), parameters, false);
            }
            catch (Exception exception)
            {
                ConnectionLogHelper.HandleThreadAbort(exception);
            }

            return null;
        }

        /// <summary>
        /// The lock on the shared DataSource keeps two caches from creating or upgrading the same
        /// file at the same time. IsOfflineInitialized is set only after the upgrade returns, so an
        /// exception leaves it false and the next call tries again. force reruns both steps.
        /// </summary>
        public override void Initialize(bool force = false)
        {
            lock (DataSource)
            {
                if (!force && DataSource.IsOfflineInitialized)
                {
                    return;
                }

                if (!OfflineManager.OfflineFileExists(this))
                {
                    CreateDatabase();
                }

                UpgradeOfflineDatabase();
                DataSource.IsOfflineInitialized = true;
            }
        }

        /// <summary>
        /// Does nothing for custom offline data sources or when offline mode is off. The key is
        /// bound under two parameter names, and a null value is stored as an empty string. Errors
        /// go to HandleThreadAbort rather than to the caller.
        /// </summary>
        public override void SetValue(string key, string value)
        {
            if (DataSource.IsCustomOffline)
            {
                return;
            }

            if (!DataSource.IsOfflineEnabled(OfflineMode.NoSession))
            {
                return;
            }

            InitCacheFile(false);

            try
            {
                SQLiteParameter[] parameters =
                {
                    new SQLiteParameter(StringTable.Get(583850), (object)key),
                    new SQLiteParameter(StringTable.Get(136668), (object)key),
                    new SQLiteParameter(StringTable.Get(136677), (object)(value ?? string.Empty))
                };

                ExecuteNonQuery(ConnectionString, StringTable.Get(583871), parameters, false);
            }
            catch (Exception exception)
            {
                ConnectionLogHelper.HandleThreadAbort(exception);
            }
        }

        public override string GetSchemaVersion()
        {
            return ExecuteScalar<string>(ConnectionString, StringTable.Get(584069), false);
        }

        /// <summary>
        /// ClearAllPools is static and empties every SQLite pool in the process, not only the pool
        /// for this file.
        /// </summary>
        public override void ReleaseConnections()
        {
            SQLiteConnection.ClearAllPools();
        }

        public override void VerifyPassword(string connectionString, SecureString password)
        {
            var result = SqliteDatabaseHelper.CheckPassword(connectionString, DataSource.Password);
        }

        /// <summary>
        /// Writes all connections through one prepared command inside one transaction and bypasses
        /// the retrying wrappers. The parameter objects are reused and their values replaced for
        /// each item. Any failure rolls back the whole batch, so either every row is written or
        /// none is. Errors are passed to HandleThreadAbort and not rethrown.
        /// </summary>
        public override void SaveConnections(List<Daldevel.RemoteDesktopManager.Business.Connection> connections)
        {
            
            if (connections == null || !connections.Any())
            {
                return;
            }
            
            if (!DataSource.IsOfflineEnabled(OfflineMode.NoSession))
            {
                return;
            }

            InitCacheFile(false);

            // The first item's ID is only a starting value that the loop overwrites.
            // @OfflineContentData starts with only a type, and its value is filled in for each
            // item.
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@ID", connections.First().ID),
                new SQLiteParameter("@OfflineContentID", connections.First().ID),
                new SQLiteParameter("@OfflineContentData", DbType.String),
                new SQLiteParameter("@OfflineAction", (object)string.Empty),
            };

            using (var connection = new SQLiteConnection(ConnectionString))
            {
                SQLiteTransaction transaction = null;
                try
                {
                    
                    connection.Open();
                    transaction = connection.BeginTransaction();

                    var command = new SQLiteCommand(connection);
                    command.CommandText = @"INSERT OR REPLACE INTO OfflineContent (OfflineContentID, OfflineContentData, OfflineContentGenericDataType) VALUES(@OfflineContentID, @OfflineContentData, @OfflineAction)";
                    
                    command.Parameters.AddRange(parameters);
                    SqliteDatabaseHelper.LogCommandText(command);
                    command.Prepare();

                    connections.ForEach((item) =>
                    {
                        parameters[0].Value = item.ID;
                        parameters[1].Value = item.ID;
                        parameters[2].Value = UpdateCacheConnectionString(item);
                        parameters[3].Value = item.HasOfflineAction() ? item.OfflineAction.ToString() : (string)null;
                        var result = command.ExecuteNonQuery();
                    });

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // The null check covers a failure in Open or BeginTransaction, before any
                    // transaction exists.
                    transaction?.Rollback();
                    ConnectionLogHelper.HandleThreadAbort(ex);
                }
            }
        }


        public override DateTime? GetLastSyncTime()
        {
            return ExecuteScalar<DateTime?>(ConnectionString, "SELECT OfflineCacheDate FROM OfflineCache WHERE OfflineCacheID = 'ConnectionRow'", false);
        }

        public override string GetConnectionData(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {

            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@ID", connection.ID)
            };

            // Only rows with a NULL OfflineContentCacheID match. That includes every row written
            // by InsertOfflineChange or SaveConnections, because their REPLACE leaves the column
            // NULL.
            return ExecuteScalar<string>(ConnectionString, 
                                   "SELECT OfflineContentData FROM OfflineContent WHERE OfflineContentCacheID IS NULL AND OfflineContentID = @ID", parameters, false);
        }

        /// <summary>
        /// Reads two result sets from one command: first the data of every row with a 36-character
        /// ID, then the ConnectionRow version together with the Settings row's cache ID through a
        /// LEFT JOIN. A missing Settings row gives Guid.Empty. A missing ConnectionRow gives no
        /// second-set row, which leaves Version and CacheID as they were. Failures, or a null
        /// reader after the file was deleted, return an empty list.
        /// </summary>
        public override IEnumerable<Daldevel.RemoteDesktopManager.Business.Connection> LoadConnections(IConnectionLoadSink protector)
        {
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                try
                {
                    // protector.Cleanup is reached only on the normal path; the null-reader return
                    // and the catch path skip it.
                    protector.Protect(false);

                    SQLiteDataReader reader = ExecuteQuery(conn, "SELECT OfflineContentData FROM OfflineContent WHERE length(OfflineContentID) = 36; SELECT c.OfflineCacheVersion, s.OfflineContentCacheID FROM OfflineCache c LEFT JOIN OfflineContent s ON s.OfflineContentID = 'Settings' WHERE c.OfflineCacheID = 'ConnectionRow'", null);
                    List<CacheRecord> results = new List<CacheRecord>();
                    try
                    {
                        if (reader == null)
                        {
                            return new List<Daldevel.RemoteDesktopManager.Business.Connection>();
                        }

                        while (reader.Read())
                        {
                            results.Add(new CacheRecord { Data = reader.GetString(0) });
                        }

                        if (reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                var result = reader.GetValue(0);
                                // A version value that is not a byte array, NULL included, is
                                // stored as null.
                                if (result == DBNull.Value || !(result is byte[]))
                                {
                                    result = null;
                                }

                                Version = (byte[])result;

                                if (reader.IsDBNull(1))
                                {
                                    CacheID = Guid.Empty;
                                }
                                else
                                {
                                    CacheID = reader.GetGuid(1);
                                }
                            }
                        }                        
                    }
                    finally
                    {
                        // When locks are enabled, the lock paired with the locked query is
                        // released here, even if reading throws or the reader is null.
                        if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                        {
                            SqliteDatabaseHelper.ReleaseLock();
                        }
                    }

                    protector.Cleanup();

                    return CacheRecord.Convert(results);
                }
                catch (Exception exception)
                {
                    ConnectionLogHelper.HandleThreadAbort(exception);

                    return new List<Daldevel.RemoteDesktopManager.Business.Connection>();
                }
            }
        }

        public override void DeleteConnection(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter("@ID", connection.ID)
            };

            ExecuteNonQuery(ConnectionString, StringTable.Get(584770), parameters, false);
        }

        /// <summary>
        /// The in-memory version on the DataSource and on this cache is updated before the write,
        /// so both hold the new value even if the write throws.
        /// </summary>
        public override void SetVersion(byte[] version)
        {
            DataSource.CacheVersion = version;
            Version = version;

            SQLiteParameter[] parameters =
            {
                new SQLiteParameter(StringTable.Get(81501), (object)version)
            };

            ExecuteNonQuery(ConnectionString, StringTable.Get(584845), parameters, false);
        }

        public override List<Daldevel.RemoteDesktopManager.Business.Connection> GetAllConnections()
        {
            using (SQLiteConnection conn = new SQLiteConnection(ConnectionString))
            {
                try
                {
                    SQLiteDataReader reader = ExecuteQuery(conn, StringTable.Get(584918), null);
                    List<CacheRecord> results = new List<CacheRecord>();
                    try
                    {
                        if (reader == null)
                        {
                            return new List<Daldevel.RemoteDesktopManager.Business.Connection>();
                        }

                        while (reader.Read())
                        {
                            results.Add(new CacheRecord { ConnectionID = reader.GetGuid(0), Data = reader.GetString(1) });
                        }
                    }
                    finally
                    {
                        if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                        {
                            SqliteDatabaseHelper.ReleaseLock();
                        }
                    }

                    var connections = CacheRecord.Convert(results);
                    // Entries that CacheRecord.Convert returns as null are dropped.
                    return connections.Where(cur => cur != null).ToList();
                }
                catch (Exception exception)
                {
                    ConnectionLogHelper.HandleThreadAbort(exception);

                    return new List<Daldevel.RemoteDesktopManager.Business.Connection>();
                }
            }
        }

        /// <summary>
        /// A file the helper reports as valid is left untouched. Otherwise an absent file is
        /// created, the connection string's password is applied, and OfflineVersion is reset to 0
        /// so the next upgrade runs every step. For a file that already existed, the highest
        /// recorded version is read so the upgrade resumes there. Any error or a NULL maximum keeps
        /// 0, which is harmless because every step can run again.
        /// </summary>
        public override void CreateDatabase()
        {
            string fileName = OfflineFile;
            string cacheConnectionString = ConnectionString;

            if (SqliteDatabaseHelper.IsDatabaseValid(fileName, cacheConnectionString))
            {
                return;
            }

            // true means the file already exists on disk.
            bool createCacheFile = File.Exists(fileName);
            if (!createCacheFile)
            {
                SQLiteConnection.CreateFile(fileName);
            }

            bool isSecured = SqliteDatabaseHelper.SecureDatabase(cacheConnectionString);


            DataSource.OfflineVersion = 0;
            try
            {
                if (createCacheFile)
                {
                    var version = ExecuteScalar<int?>(cacheConnectionString, "SELECT MAX(version) FROM OfflineVersion", false);
                    if (version.HasValue)
                    {
                        DataSource.OfflineVersion = version.Value;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the CacheID and Version this cache currently holds, the sync date and the
        /// serialized settings, using the stored command text.
        /// </summary>
        public override void InsertSyncRecord(DateTime syncDate)
        {
            SQLiteParameter[] parameters =
            {
                new SQLiteParameter(StringTable.Get(585084), (object)CacheID),
                new SQLiteParameter(StringTable.Get(81501), (object)Version),
                new SQLiteParameter(StringTable.Get(585101), (object)syncDate),
                new SQLiteParameter(StringTable.Get(139809), (object)Serializer.Serialize(ConnectionHelper.Settings)),
            };

            ExecuteNonQuery(ConnectionString, StringTable.Get(585124), parameters, false);
        }
    }
}

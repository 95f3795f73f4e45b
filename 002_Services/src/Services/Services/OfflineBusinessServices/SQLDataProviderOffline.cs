/*
 * Keeps the offline SQLite cache file usable. An ordered list of schema steps brings a file up to
 * the current version, and wrappers around the SQLite helper run commands with one retry. When a
 * command fails twice, the wrappers log the error together with an integrity check and table
 * headings, then delete the file so it can be rebuilt. They swallow or rethrow the error depending
 * on whether the deletion worked and on logOnly. UpgradeOfflineDatabase uses those wrappers to
 * apply every step from the stored version onward and record the new version. A file that cannot
 * be deleted is queued in the app config for deletion at startup.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Daldevel.Utils;

namespace App.Connections
{
    public partial class SqliteOfflineCache : DataSourceCacheEntry
    {
        /// <summary>
        /// Schema steps in version order: the index of a step is the version it upgrades from, and
        /// CacheQueries.Count (12 here) is the current version. New steps must only be appended,
        /// because inserting or removing one shifts the indexes that existing files have already
        /// recorded. Every step uses IF NOT EXISTS or OR IGNORE, or is a plain SELECT, so running
        /// steps a second time does no harm.
        /// </summary>
        private static readonly List<string> CacheQueries = new List<string>();

        static SqliteOfflineCache()
        {
            // Generic content table: connections are stored here keyed by their 36-character ID,
            // next to fixed-name rows such as VersionRow and VaultMetaData.
            CacheQueries.Add(@"
CREATE TABLE IF NOT EXISTS [OfflineContent] (
      [OfflineContentID] VARCHAR2(36) NOT NULL PRIMARY KEY, 
      [OfflineContentData] TEXT, 
      [OfflineContentVersion] VARBINARY, 
      [OfflineContentCacheID] VARCHAR2(36),
      [OfflineContentGenericDataType] VARCHAR2(255)
);            
");

            // OR IGNORE leaves an existing VersionRow untouched when this step runs again.
            CacheQueries.Add(@"
INSERT OR Ignore INTO OfflineContent(OfflineContentID, OfflineContentVersion, OfflineContentData) VALUES ('VersionRow', x'01', '01')
");
            CacheQueries.Add(@"
CREATE TABLE IF NOT EXISTS [OfflineCache] (
      [OfflineCacheID] VARCHAR2(36) NOT NULL PRIMARY KEY, 
      [OfflineCacheVersion] VARBINARY,
      [OfflineCacheDate] DateTime
);            
");

            // Each upgrade adds one row here, and readers take MAX(version), so older rows stay
            // but are ignored.
            CacheQueries.Add(@"
CREATE TABLE IF NOT EXISTS [OfflineVersion] (
      version INT NOT NULL PRIMARY KEY
);
");

            CacheQueries.Add(@"
CREATE TABLE IF NOT EXISTS [OfflineSession] (
      sessionid VARCHAR2(36) NOT NULL PRIMARY KEY, 
      connectionid VARCHAR2(36) NOT NULL,
      state INT NOT NULL,
      statedate DATETIME,
      starttime DATETIME,
      updatetime DATETIME,
      closetime DATETIME,
      sessiondata TEXT,
      AlertMessage TEXT
);
");

            CacheQueries.Add(@"
CREATE TABLE IF NOT EXISTS [OfflineSpecial] (
      devid INT NOT NULL PRIMARY KEY, 
      data TEXT
);
");

            CacheQueries.Add(@"
INSERT OR IGNORE INTO OfflineSpecial(devid, data) VALUES (1, 'pods')
");

            CacheQueries.Add(@"
CREATE TABLE IF NOT EXISTS [OfflineConnection] (
      ID VARCHAR2(36) NOT NULL PRIMARY KEY, 
      VaultID VARCHAR2(36) NOT NULL,
      FolderID VARCHAR2(36) NOT NULL,
      Name TEXT,
      Host1 TEXT,
      Host2 TEXT,
      Host3 TEXT,
      Description TEXT,
      FolderPath TEXT,
      ModificationDate DATETIME,
      ConnectionDate DATETIME,
      InternalType INT,
      InternalSubType INT,
      VirtualFolderInheritData TEXT,
      ApplyConnectionData TEXT,
      VirtualFolderProperties TEXT,
      Note TEXT,
      SortOrder float,
      OperatingSystem TEXT, 
      LastQuickConnectDate DateTime,
      NetworkOnly BOOLEAN,
      SessionId VARCHAR2(36),
      SessionDescription TEXT,
      DataSourceName TEXT,
      Color INT,
      CacheID VARCHAR2(36),
      DefaultBrowserID VARCHAR2(36),
      CustomDataID VARCHAR2(36),
      
      UseDefaultUserName BOOLEAN,
      UserName TEXT,
      Domain TEXT,
      VaultName TEXT,
      
      HasDefaultPassword BOOLEAN,
      
      UseDefaultCredentialGuid BOOLEAN,
      CredentialConnectionId VARCHAR2(36),
      
      HasCustomDataPassword BOOLEAN,
      
      UseMacCredentialMode BOOLEAN,
      
      ReadOnlyMode BOOLEAN, 
      DisplayState INT,
      ConnectionState INT,
      OfflineAction VARCHAR2(36)
);
");
            
            CacheQueries.Add(@"            
INSERT OR Ignore INTO OfflineContent(OfflineContentID, OfflineContentGenericDataType, OfflineContentData, OfflineContentVersion, OfflineContentCacheID) VALUES ('VaultMetaData', 'MetaData', null, null, null)
");

            // This SELECT changes nothing but still occupies version slot 9, so it has to stay to
            // keep the later indexes stable.
            CacheQueries.Add("SELECT COUNT(*) FROM [OfflineConnection]");
            // Deleting from the OfflineEntry view removes the matching OfflineContent row through
            // the INSTEAD OF trigger; the view and the trigger are sent as one command text.
            CacheQueries.Add(@"
CREATE VIEW IF NOT EXISTS [OfflineEntry] AS SELECT OfflineContentID AS ID FROM OfflineContent;
CREATE TRIGGER IF NOT EXISTS [OfflineEntryDelete] INSTEAD OF DELETE ON [OfflineEntry]
BEGIN
      DELETE FROM OfflineContent WHERE OfflineContentID = old.ID;
END
");
            // Inserting into the Revision view replaces the ConnectionRow version and keeps its
            // current OfflineCacheDate. The subquery runs before the replace, so the date is NULL
            // when no ConnectionRow existed yet.
            CacheQueries.Add(@"
CREATE VIEW IF NOT EXISTS [Revision] AS SELECT OfflineCacheVersion AS Version FROM OfflineCache WHERE OfflineCacheID = 'ConnectionRow';
CREATE TRIGGER IF NOT EXISTS [RevisionInsert] INSTEAD OF INSERT ON [Revision]
BEGIN
      INSERT OR REPLACE INTO OfflineCache (OfflineCacheID, OfflineCacheVersion, OfflineCacheDate)
      VALUES ('ConnectionRow', new.Version, (SELECT OfflineCacheDate FROM OfflineCache WHERE OfflineCacheID = 'ConnectionRow'));
END
");
        }

        /// <summary>
        /// Returns true when the file is gone, whether it was absent from the start or deleted now.
        /// Only a successful delete calls InitCacheFile(true); an absent file does not.
        /// </summary>
        private bool TryDeleteOfflineFile(Action<string> logMessage = null)
        {
            var fileName = OfflineFile;

            if (!File.Exists(fileName))
            {
                OfflineManager.ProcessMessage($"The file `{fileName}` did not exist.", logMessage);

                return true;
            }

            // Two attempts are made on IOException; any other exception is logged and rethrown at
            // once.
            int tryCount = 2;
            bool deleted = false;
            while (tryCount > 0)
            {
                try
                {
                    // Pooled connections and undisposed SQLite objects waiting for finalization
                    // can keep the file open, so the pools are cleared and finalizers run, with
                    // short pauses, before each delete attempt.
                    SQLiteConnection.ClearAllPools();
                    
                    Thread.Sleep(100);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Thread.Sleep(100);
                    
                    File.Delete(fileName);

                    OfflineManager.ProcessMessage("The file was successfully deleted.", logMessage);
                    
                    // deleted is set before InitCacheFile runs, so an IOException from it still
                    // returns true: tryCount is already 0 and the loop ends.
                    tryCount = 0;
                    deleted = true;
                    InitCacheFile(true);
                }
                catch (IOException ioException)
                {
                    OfflineManager.ProcessMessage($"Unable to delete and offline file `{fileName}`", logMessage);
                    OfflineManager.ProcessMessage(ioException, logMessage);

                    tryCount--;
                }
                catch (Exception ex)
                {
                    OfflineManager.ProcessMessage($"Unable to delete and offline file `{fileName}`", logMessage);
                    OfflineManager.ProcessMessage(ex, logMessage);
                    throw;
                }
            }
            
            if (!deleted) // if file can't be deleted we will delete on startup to keep the program trying
            {
                // The path is added only once, then the config is saved so the startup cleanup can
                // see it.
                if (!AppConfig.ActionQueueSettings.DeleteOnStartUp.Contains(fileName))
                {
                    AppConfig.ActionQueueSettings.DeleteOnStartUp.Add(fileName);
                    AppConfig.Save(false);
                }
            }

            return deleted;
        }

        /// <summary>
        /// Runs a command, then retries once after logging. After a second SQLiteException it
        /// deletes the cache file. The error propagates only when the delete failed and logOnly is
        /// false; otherwise the call returns having executed nothing. The helper's row count is
        /// discarded.
        /// </summary>
        private void ExecuteNonQuery(string connectionString, string commandText, SQLiteParameter[] parameters, bool logOnly = false)
        {
            try
            {
                // The config flag picks the locked helper variant on every attempt, the retry
                // included.
                if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                {
                    var rowAffected = SqliteDatabaseHelper.ExecuteNonQueryLocked(connectionString, commandText, parameters, true);
                }
                else
                {
                    var rowAffected = SqliteDatabaseHelper.ExecuteNonQuery(connectionString, commandText, parameters, true);
                }
            }
            catch (SQLiteException exception)
            {
                OnError(exception, commandText, parameters);

                try
                {
                    if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                    {
                        var rowAffected = SqliteDatabaseHelper.ExecuteNonQueryLocked(connectionString, commandText, parameters, true);
                    }
                    else
                    {
                        var rowAffected = SqliteDatabaseHelper.ExecuteNonQuery(connectionString, commandText, parameters, true);
                    }
                }
                catch (SQLiteException)
                {
                    // throw here rethrows the second exception, not the first one.
                    if (!RecreateDatabase() && !logOnly)
                    {
                        throw;
                    }
                }
            }
        }

        private void ExecuteNonQuery(string connectionString, string commandText, bool logOnly = false)
        {
            ExecuteNonQuery(connectionString, commandText, null, logOnly);
        }

        /// <summary>
        /// Follows the same retry-then-delete path as ExecuteNonQuery but has no logOnly. It
        /// returns null when the file was deleted after the second failure, so callers must handle
        /// a null reader. The caller owns both the connection and the reader.
        /// </summary>
        private SQLiteDataReader ExecuteQuery(SQLiteConnection connection, string commandText, SQLiteParameter[] parameters)
        {
            try
            {
                if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                {
                    return SqliteDatabaseHelper.ExecuteQueryLocked(connection, commandText, parameters);
                }
                else
                {
                    return SqliteDatabaseHelper.ExecuteQuery(connection, commandText, parameters);
                }
            }
            catch (SQLiteException exception)
            {
                OnError(exception, commandText, parameters);

                try
                {
                    if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                    {
                        return SqliteDatabaseHelper.ExecuteQueryLocked(connection, commandText, parameters);
                    }
                    else
                    {
                        return SqliteDatabaseHelper.ExecuteQuery(connection, commandText, parameters);
                    }
                }
                catch (SQLiteException)
                {
                    if (!RecreateDatabase())
                    {
                        throw;
                    }
                }
            }

            return null;
        }

        private T ExecuteScalar<T>(string connectionString, string commandText, bool logOnly = false)
        {
            return ExecuteScalar<T>(connectionString, commandText, null, logOnly);
        }

        /// <summary>
        /// Returns default(T) when the second failure ended in a successful delete or logOnly is
        /// set. For int that is 0, which UpgradeOfflineDatabase treats as a start from the first
        /// step.
        /// </summary>
        private T ExecuteScalar<T>(string connectionString, string commandText, SQLiteParameter[] parameters, bool logOnly = false)
        {
            try
            {
                if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                {
                    return SqliteDatabaseHelper.ExecuteScalarLocked<T>(connectionString, commandText, parameters, true);
                }
                else
                {
                    return SqliteDatabaseHelper.ExecuteScalar<T>(connectionString, commandText, parameters, true, true);
                }
            }
            catch (SQLiteException exception)
            {
                OnError(exception, commandText, parameters);

                try
                {
                    if (AppConfig.ActionQueueSettings.EnableOfflineReadWriteLocks)
                    {
                        return SqliteDatabaseHelper.ExecuteScalarLocked<T>(connectionString, commandText, parameters, true);
                    }
                    else
                    {
                        return SqliteDatabaseHelper.ExecuteScalar<T>(connectionString, commandText, parameters, true, true);
                    }
                }
                catch (SQLiteException)
                {
                    if (!RecreateDatabase() && !logOnly)
                    {
                        throw;
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Writes diagnostics for OnError. It calls SqliteDatabaseHelper directly instead of the
        /// retrying wrappers, so a failure here cannot recurse into OnError or delete the file.
        /// Each block logs whatever text it built in its finally, even after an exception.
        /// </summary>
        private void LogCacheInfo()
        {
            var connectionString = ConnectionString;

            using (var con = new SQLiteConnection(connectionString))
            {
                StringBuilder sb = new StringBuilder();

                try 
                {
                    var reader = SqliteDatabaseHelper.ExecuteQuery(con, "PRAGMA integrity_check", null);

                    if (reader != null)
                    {
                        sb.Append("PRAGMA integrity_check result:");

                        bool first = true;
                        while (reader.Read())
                        {
                            var value = reader.GetString(0);
                            if (first)
                            {
                                first = false;
                               
                                // A healthy database returns a single 'ok' row, which is logged
                                // inline and ends the loop. Otherwise every row, the first one
                                // included, is listed on its own line.
                                if (value == "ok")
                                {
                                    sb.AppendLine($"{value}");
                                    break;
                                }
                                else
                                {
                                    sb.AppendLine();
                                }
                            }

                            sb.AppendLine($"{reader.GetString(0)}");
                        }

                        reader.Close();
                    }
                }
                catch (Exception ex)
                {
                    ConnectionLogHelper.LogError(ex, true);
                }
                finally
                {
                    ConnectionLogHelper.LogMessage(sb.ToString());
                }

                sb.Clear();
                try
                {
                    sb.Append("Table: OfflineContent\nRowCount: ");
                    var count = SqliteDatabaseHelper.ExecuteNonQuery(connectionString, "SELECT COUNT(*) FROM [OfflineContent]", false);
                    sb.AppendLine("\n");

                    sb.Append("Table: OfflineSession\nRowCount: ");
                    count = SqliteDatabaseHelper.ExecuteNonQuery(connectionString, "SELECT COUNT(*) FROM [OfflineSession]", false);
                    sb.AppendLine("\n");

                    sb.Append("Table: OfflineCache\nRowCount: ");
                    count = SqliteDatabaseHelper.ExecuteNonQuery(connectionString, "SELECT COUNT(*) FROM [OfflineCache]", false);
                    sb.AppendLine("\n");

                    sb.Append("Table: OfflineConnection\nRowCount: ");
                    count = SqliteDatabaseHelper.ExecuteNonQuery(connectionString, "SELECT COUNT(*) FROM [OfflineConnection]", false);
                    sb.AppendLine("\n");
                }
                catch (Exception ex)
                {
                    ConnectionLogHelper.LogError(ex, true);
                }
                finally
                {
                    ConnectionLogHelper.LogMessage(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Logs the failing command with masked parameters first, then the integrity and table
        /// state.
        /// </summary>
        private void OnError(SQLiteException exception, string commandText, SQLiteParameter[] parameters)
        {
            LogSqlException(exception, commandText, parameters);
            LogCacheInfo();
        }

        /// <summary>
        /// Returns whether the file is now gone. The wrappers swallow the SQL error only when this
        /// is true or logOnly is set.
        /// </summary>
        private bool RecreateDatabase()
        {
            var fileName = OfflineFile;
            ConnectionLogHelper.LogMessage("Deleting corrupt DB file: " + fileName);
            return TryDeleteOfflineFile(null);
        }

        /// <summary>
        /// A parameter value is masked unless its name contains 'username' or 'domain', or the
        /// value is 'required' or 'optional', compared case-insensitively. A masked value of 8
        /// characters or fewer becomes seven asterisks. A longer one keeps its first 3 characters,
        /// so 'abcdefghij' is logged as 'abc*******'.
        /// </summary>
        private void LogSqlException(SQLiteException exception, string commandText, SQLiteParameter[] parameters)
        {
            ConnectionLogHelper.LogError(exception, true);

            string parameterString = null;
            try
            {

                // Null or empty parameters give an empty suffix. A null parameter Value throws
                // inside this expression; the empty catch then leaves parameterString null, and
                // only the command text is logged.
                parameterString = ArrayUtils.IsNullOrEmpty(parameters) ? "" : Environment.NewLine + "Dump: " + Environment.NewLine + String.Join("\n", parameters.Select(cur => new
                {
                    Name = cur.ParameterName,
                    Value = cur.Value.ToString(),
                    IsSecure = !cur.ParameterName.ToLower().Contains("UserName".ToLower()) && !cur.ParameterName.ToLower().Contains("Domain".ToLower()) && (cur.Value.ToString().ToLower() != "required" &&
                    cur.Value.ToString().ToLower() != "optional")
                }).Select(cur => new
                {
                    cur.Name,
                    Value = cur.IsSecure ? cur.Value.Length <= 8 ? "*******" : cur.Value.Substring(0, 3) + new string('*', cur.Value.Length - 3) : cur.Value
                }).Select(cur => $"{cur.Name}: {cur.Value}").Aggregate((cur1, cur2) => cur1 + Environment.NewLine + cur2));

            }
            catch
            {
            }

            ConnectionLogHelper.LogMessage(commandText + parameterString);
        }

        /// <summary>
        /// A version of -1 means unknown, so it is read from OfflineVersion. The steps from that
        /// index to the end run with logOnly, so a failing step is logged but does not stop the
        /// rest. Example: a stored version of 9 runs steps 9, 10 and 11 and then records 12; a
        /// fresh file from CreateDatabase starts at 0 and runs all twelve.
        /// </summary>
        private void UpgradeOfflineDatabase()
        {
            var version = DataSource.OfflineVersion;
            var connectionString = ConnectionString;

            if (version == -1)
            {
                version = ExecuteScalar<int>(connectionString, "SELECT MAX(version) FROM OfflineVersion", logOnly: true);
            }

            var lastIndex = version;
            while (lastIndex < CacheQueries.Count)
            {
                ExecuteNonQuery(connectionString, CacheQueries[lastIndex], logOnly: true);

                lastIndex++;
            }

            // The in-memory version is set to the current count even if a step failed, so later
            // calls skip the steps while DataSource keeps this value.
            DataSource.OfflineVersion = CacheQueries.Count;

            // A row is written only when the starting version differs from the count; OR IGNORE
            // avoids a duplicate-key error if that version row already exists.
            if (version != CacheQueries.Count)
            {
                ExecuteNonQuery(connectionString, $"INSERT OR Ignore INTO OfflineVersion(version) VALUES ({CacheQueries.Count})", logOnly: true);
            }
        }
    }
}

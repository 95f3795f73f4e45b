/*
 * Routes application and connection events to up to three sinks: a timestamped text line written
 * by WriteConnectionLog, the current data source's log (gated by the license and its log flag),
 * and OfflineManager, which is used when IsOnlineRequested is set or the data source call throws.
 * Connection methods write the text line first, then check LogEnabled and ShouldLog before
 * building a typed entry and dispatching it. Error, exception and message methods write a
 * timestamped line to the application log file, the local log database, or both, as LocalLogRecord
 * selects. Grid helpers add display columns to a log DataTable and render single cells for the
 * chosen date kind. Many methods read ConnectionHelper.CurrentDataSource without a null check, so
 * it must be set before they run.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Data.SqlClient;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;
using MonoMac.AppKit;

namespace App.Connections
{
    static class ConnectionLogHelper
    {
        #region Properties
        /// <summary>
        /// Gate for data-source logging only; the local text line from WriteConnectionLog does not
        /// depend on it. It is re-evaluated on every read, so a license or data source change takes
        /// effect on the next call.
        /// </summary>
        private static bool LogEnabled
        {
            // An unlicensed edition yields false without touching CurrentDataSource; a licensed
            // one dereferences CurrentDataSource.Log, so it must not be null then.
            get { return Edition.IsLicensed ? ConnectionHelper.CurrentDataSource.Log.IsLogEnabled : false; }
        }
        #endregion

        /// <summary>
        /// Each step adds new columns to the table, and DataColumnCollection.Add throws on a
        /// duplicate name, so this can run only once per table. Steps two to four also look up an
        /// existing column by name and tag it, so the source table must already hold those columns.
        /// A null table passes through each step unchanged.
        /// </summary>
        public static void FormatLogTable(DataTable dataTable, ConnectionLogGridDateKind dateKind)
        {
            FormatDataTable_LogId(dataTable);
            FormatDataTable_Duration(dataTable);
            FormatDataTable_LogDateTime(dataTable, dateKind);
            FormatDataTable_ConnectionLostDateTime(dataTable, dateKind);
        }

        /// <summary>
        /// Returns true only when a data source is given, the user is an administrator, and
        /// PurgeLogs finishes without throwing. A thrown exception goes through LogError with
        /// filtering on and yields false rather than propagating.
        /// </summary>
        public static bool TryExecuteAsAdmin(DatabaseDataSource dataSource, TimestampArgs args, string parameter)
        {
            // Both the null check and the administrator check run before any call on the data
            // source, so a non-admin caller never reaches the log API.
            if (dataSource != null && SecurityContext.IsAdministrator)
            {
                try
                {
                    dataSource.Log.PurgeLogs(args, parameter);

                    return true;
                }
                catch (Exception ex)
                {
                    LogError(ex, true);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// The data source must report SupportsLogDeletion in addition to the administrator check.
        /// The returned bool is whatever DeleteLogs returns, and any exception from it propagates
        /// to the caller.
        /// </summary>
        public static bool IsAdminOperationAllowed(DatabaseDataSource dataSource, TimestampArgs args)
        {
            if (dataSource != null && dataSource.Log.SupportsLogDeletion && SecurityContext.IsAdministrator)
            {
                return dataSource.Log.DeleteLogs(args);
            }

            return false;
        }

        /// <summary>
        /// Renders one cell for the grid. Four column names get special formatting through
        /// ILogEntryData; every other column falls back to the raw value's ToString with one
        /// StringTable string replaced by another.
        /// </summary>
        public static string GetDisplayValue(DataRow row, string columnName, ConnectionLogGridDateKind dateKind)
        {
            // A null or DBNull cell yields an empty string for every column, so the special
            // formatters never see a missing value.
            if (row[columnName] == null || row[columnName] == DBNull.Value)
            {
                return String.Empty;
            }

            // The outer test groups the four special column names so the ILogEntryData wrapper is
            // built only for them. Each inner branch returns, so when a name matches, control
            // never reaches the generic fallback.
            if (columnName == StringTable.ReadString(7012) ||
                columnName == StringTable.ReadString(522391) ||
                columnName == StringTable.ReadString(522414) ||
                columnName == StringTable.ReadString(522435))
            {
                ILogEntryData logRow = new ILogEntryData(row);
                if (columnName == StringTable.ReadString(7012))
                {
                    // With dateKind Relative or an unknown value, FormatStartDate returns an empty
                    // string, so the cell is blank in that mode.
                    return FormatStartDate(logRow, dateKind);
                }

                if (columnName == StringTable.ReadString(522391))
                {
                    return FormatConnectionLostDate(logRow, dateKind);
                }

                if (columnName == StringTable.ReadString(522414))
                {
                    return logRow.DurationString;
                }

                if (columnName == StringTable.ReadString(522435))
                {
                    return logRow.ConnectionLogIdString;
                }
            }

            // Generic path: for example, an integer cell of 42 becomes "42" with no replacement.
            // The replacement only changes text that contains the first StringTable string.
            return row[columnName].ToString().Replace(StringTable.ReadString(9477), StringTable.ReadString(65));
        }

        /// <summary>
        /// Builds one diagnostic text block by concatenation. Data-source, registration and expiry
        /// parts stay empty strings when their preconditions fail, so the fixed labels still appear
        /// in the same order.
        /// </summary>
        public static string BuildLogHeader(string programTimeString, string extraDebugInfo = null)
        {
            string dataSourceType = string.Empty;
            string dataSourceFilename = string.Empty;
            // Without a current data source, both the type and the file name stay empty and the
            // header still builds.
            if (ConnectionHelper.CurrentDataSource != null)
            {
                dataSourceType = ConnectionHelper.CurrentDataSource.DataSourceType.ToString();
                dataSourceFilename = ConnectionHelper.CurrentDataSource.GetFileName();

                // The separator is appended only to a non-empty file name, so a source with no
                // file adds nothing extra after the type.
                if (!string.IsNullOrEmpty(dataSourceFilename))
                {
                    dataSourceFilename = dataSourceFilename + StringTable.ReadString(9477);
                }
            }

            string registrationInfo = string.Empty;
            string registrationSerialInfo = string.Empty;
            string upgradeExpirationInfo = string.Empty;
            // Registration details are added only for a licensed edition; otherwise all three
            // strings stay empty.
            if (Edition.IsLicensed)
            {
                registrationInfo = String.Format(StringTable.ReadString(522452), AppConfig.ActionQueueSettings.RegistrationName);
                string serial = AppConfig.ActionQueueSettings.RegistrationSerial;
                // When UseDefaultRegistration is false, the stored serial is replaced by a fixed
                // StringTable string rather than being written out.
                if (!AppConfig.ActionQueueSettings.UseDefaultRegistration)
                {
                    serial = StringTable.ReadString(522501);
                }

                registrationSerialInfo = String.Format(StringTable.ReadString(522518), serial);
                // The expiry line appears only when UpgradeExpiration has a value; a licensed
                // edition without one leaves it empty.
                if (Edition.UpgradeExpiration.HasValue)
                {
                    upgradeExpirationInfo = String.Format(StringTable.ReadString(522545), Edition.FormatUpgradeExpiration());
                }
            }

            // String.Concat over object[] treats null elements as empty, and the bool for terminal
            // services is lower-cased, so the header shows "true" or "false".
            string info = String.Concat(new object[]
            {
                StringTable.ReadString(44724),
                dataSourceType,
                StringTable.ReadString(9477),
                dataSourceFilename,
                registrationInfo,
                registrationSerialInfo,
                upgradeExpirationInfo,
                StringTable.ReadString(44806),
                System.Threading.Thread.CurrentThread.CurrentCulture.Name,
                StringTable.ReadString(522556),
                Daldevel.Utils.SystemUtils.OSInfo,
                StringTable.ReadString(9477),
                ApplicationHost.RunningSinceText,
                StringTable.ReadString(9477),
                ApplicationHost.MemoryUsageText,
                StringTable.ReadString(522569),
                AppServices.VersionInfo.Version,
                StringTable.ReadString(522624),
                Daldevel.Utils.SystemUtils.IsRunningInTerminalServices.ToString().ToLower(),
                StringTable.ReadString(45018),
                programTimeString
            });

            // Extra debug text is appended after its own label only when non-empty; a null or
            // empty value leaves the header unchanged.
            if (!string.IsNullOrEmpty(extraDebugInfo))
            {
                info = info + StringTable.ReadString(522689) + extraDebugInfo;
            }

            return info;
        }

        /// <summary>
        /// A null callback is ignored, so callers can pass null when no upgrade logger is attached.
        /// </summary>
        public static void InvokeCallback(string message, IUpgradeLogger callback)
        {
            if (callback == null)
            {
                return;
            }

            callback.Invoke(message);
        }

        /// <summary>
        /// Writes a LogMessage of kind Exported directly to the current data source log. There is
        /// no LogEnabled, ShouldLog or offline fallback here, so a data source error propagates.
        /// </summary>
        public static void LogExportedAllDocuments()
        {
            string logMsg = CountryCodes.LogMessage_ExportedAllDocuments;
            LogMessage entry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.Exported, string.Empty, logMsg);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(entry);
        }

        /// <summary>
        /// Pattern shared by most entry methods: a null connection returns before anything is
        /// written; otherwise the text line is written first, and only then does the data-source
        /// write pass the gates.
        /// </summary>
        public static void LogEntryAdded(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            // This format receives the connection object itself, so its ToString text is used,
            // whereas most other methods pass NameExpanded.
            WriteConnectionLog(String.Format(StringTable.ReadString(522754), CountryCodes.LogMessage_EntryAdded, connection, GetPath(connection)));
            // ShouldLog returns false only for a private-vault connection when
            // IncludePrivateVaultLogs is off; LogEnabled is false for an unlicensed edition or a
            // disabled data source log.
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            ConnectionHelper.CurrentDataSource.Log.LogEntryAdded(new ConnectionLogEntryAdded(connection, ConnectionHelper.CurrentDataSourceId));
        }

        /// <summary>
        /// logEvent itself must not be null because it is dereferenced at once, but its Connection
        /// may be null: then the text line is skipped and ShouldLog(null) still allows the
        /// data-source write.
        /// </summary>
        public static void LogDisconnected(ILogEndEvent logEvent, bool unused = false)
        {
            Connection connection = logEvent.Connection;
            if (connection != null)
            {
                WriteConnectionLog(String.Format(StringTable.ReadString(522754), CountryCodes.LogMessage_Disconnected, connection.NameExpanded, GetPath(connection)));
            }

            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            // The target data source is found from the event's own ID rather than the current one.
            // new Guid throws FormatException for a malformed ID, and if no source matches,
            // nothing is written.
            DataSource2 dataSource = AppSettings.FindDataSource(new Guid(logEvent.DataSourceID));
            if (dataSource != null)
            {
                try
                {
                    // When an online request is pending, the event is queued offline instead of
                    // being sent. If the direct write throws, the catch queues the same event
                    // offline; an exception from that fallback call escapes the method.
                    if (OfflineManager.IsOnlineRequested)
                    {
                        OfflineManager.LogConnectionActivity(logEvent);
                    }
                    else
                    {
                        dataSource.Log.LogDisconnected(logEvent);
                    }
                }
                catch
                {
                    OfflineManager.LogConnectionActivity(logEvent);
                }
            }
        }

        /// <summary>
        /// Maps the external id to a connection id, looks up the connection, and logs a disconnect
        /// marked Forced. The event carries the current data source's ID, so LogDisconnected writes
        /// to that source.
        /// </summary>
        public static void LogConnectionClosedById(string id)
        {
            string connectionId = OpenedConnectionTracker.GetMappedConnectionId(id);
            Connection connection = ConnectionHelper.FindConnectionById(connectionId);
            // The lookup result may be null; LogDisconnected then skips the text line but can
            // still write the event.
            LogDisconnected(new ILogEndEvent(id, ConnectionHelper.CurrentDataSource.ID.ToString(), connection, null, null) { CloseMode = LogConnectionClosedMode.Forced }, false);
        }

        /// <summary>
        /// Same flow as LogEntryAdded with the EntryDeleted message; the data-source write has no
        /// offline fallback, so its exceptions propagate.
        /// </summary>
        public static void LogEntryDeleted(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            WriteConnectionLog(String.Format(StringTable.ReadString(522754), CountryCodes.LogMessage_EntryDeleted, connection.NameExpanded, GetPath(connection)));
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            ConnectionHelper.CurrentDataSource.Log.LogEntryDeleted(new ConnectionLogEntryDeleted(connection, ConnectionHelper.CurrentDataSourceId));
        }

        /// <summary>
        /// Same flow with the EntryEdited message; again a direct data-source call with no
        /// try/catch.
        /// </summary>
        public static void LogEntryEdited(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            WriteConnectionLog(String.Format(StringTable.ReadString(522754), CountryCodes.LogMessage_EntryEdited, connection.NameExpanded, GetPath(connection)));
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            ConnectionHelper.CurrentDataSource.Log.LogEntryEdited(new ConnectionLogEntryEdited(connection, ConnectionHelper.CurrentDataSourceId));
        }

        /// <summary>
        /// Uses a four-argument format that also includes GroupMain, and passes the export format
        /// into the entry so the data source can record it.
        /// </summary>
        public static void LogEntryExported(Connection connection, LogConnectionExportedFormat format)
        {
            if (connection == null)
            {
                return;
            }

            string msg = String.Format(StringTable.ReadString(522789), CountryCodes.LogMessage_ExportedEntry, connection, GetPath(connection), connection.GroupMain);
            WriteConnectionLog(msg);
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            ConnectionHelper.CurrentDataSource.Log.LogEntryExported(new ConnectionLogEntryExported(connection, ConnectionHelper.CurrentDataSourceId, format));
        }

        /// <summary>
        /// The info text goes both into the local line and into the data-source entry. The offline
        /// path uses LogConnectionMessage rather than a typed entry.
        /// </summary>
        public static void LogInfo(Connection connection, string info)
        {
            if (connection == null)
            {
                return;
            }

            WriteConnectionLog(String.Format(StringTable.ReadString(522836), CountryCodes.LogMessage_Info, connection.NameExpanded, info));
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            // The dispatch order is: the offline queue if an online request is pending, else the
            // data source, with the offline queue as the catch fallback.
            try
            {
                if (OfflineManager.IsOnlineRequested)
                {
                    OfflineManager.LogConnectionMessage(connection, ConnectionHelper.CurrentDataSourceId, info);
                }
                else
                {
                    ConnectionHelper.CurrentDataSource.Log.LogInfo(new ConnectionLogEntryInfo(connection, ConnectionHelper.CurrentDataSourceId, info));
                }
            }
            catch
            {
                OfflineManager.LogConnectionMessage(connection, ConnectionHelper.CurrentDataSourceId, info);
            }
        }

        /// <summary>
        /// Like LogDisconnected, a null Connection on the event skips only the text line.
        /// ShouldLog(null) returns true, so the event still reaches the data source or the offline
        /// queue.
        /// </summary>
        public static void LogConnecting(IConnectionResultEvent logEvent, bool unused = false)
        {
            Connection connection = logEvent.Connection;
            if (connection != null)
            {
                WriteConnectionLog(String.Format(StringTable.ReadString(522754), CountryCodes.LogMessage_Connecting, connection.NameExpanded, GetPath(connection)));
            }

            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            try
            {
                if (OfflineManager.IsOnlineRequested)
                {
                    OfflineManager.LogConnectionPrompt(logEvent);
                }
                else
                {
                    ConnectionHelper.CurrentDataSource.Log.LogConnecting(logEvent);
                }
            }
            catch
            {
                OfflineManager.LogConnectionPrompt(logEvent);
            }
        }

        /// <summary>
        /// Same format as LogEntryExported, with the connection object and GroupMain; the
        /// data-source call has no offline fallback.
        /// </summary>
        public static void LogEntryShortcutAdded(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            string msg = String.Format(StringTable.ReadString(522789), CountryCodes.LogMessage_EntryShortcutAdded, connection, GetPath(connection), connection.GroupMain);
            WriteConnectionLog(msg);
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            ConnectionHelper.CurrentDataSource.Log.LogEntryShortcutAdded(new ConnectionLogEntryShortcutAdded(connection, ConnectionHelper.CurrentDataSourceId));
        }

        /// <summary>
        /// Uses NameExpanded rather than the connection object in the four-argument format;
        /// otherwise the same flow as the shortcut-added method.
        /// </summary>
        public static void LogEntryShortcutDeleted(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            WriteConnectionLog(String.Format(StringTable.ReadString(522789), CountryCodes.LogMessage_EntryShortcutDeleted, connection.NameExpanded, GetPath(connection), connection.GroupMain));
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            ConnectionHelper.CurrentDataSource.Log.LogEntryShortcutDeleted(new ConnectionLogEntryShortcutDeleted(connection, ConnectionHelper.CurrentDataSourceId));
        }

        /// <summary>
        /// Records a view as a connecting event, so it is stored through the same LogConnecting and
        /// LogConnectionPrompt paths as a real connection start.
        /// </summary>
        public static void LogEntryViewed(Connection connection, string reason, string subject)
        {
            if (connection == null)
            {
                return;
            }

            WriteConnectionLog(String.Format(StringTable.ReadString(522754), CountryCodes.LogMessage_ViewedEntry, connection.NameExpanded, GetPath(connection)));
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            // A new Guid is created for each call, so two views of the same entry are separate log
            // records.
            IConnectionResultEvent entryViewed = new IConnectionResultEvent(connection, ConnectionHelper.CurrentDataSourceId, reason, string.Empty, System.Guid.NewGuid());
            // SupportClose is false and the subject is stored as Prompt, so the record carries the
            // subject without a matching close.
            entryViewed.SupportClose = false;
            entryViewed.Prompt = subject;
            
            try
            {
                if (OfflineManager.IsOnlineRequested)
                {
                    OfflineManager.LogConnectionPrompt(entryViewed);
                }
                else
                {
                    ConnectionHelper.CurrentDataSource.Log.LogConnecting(entryViewed);
                }
            }
            catch
            {
                OfflineManager.LogConnectionPrompt(entryViewed);
            }
        }

        public static void LogCredentialsSentToPlugin(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            string msg = String.Format(StringTable.ReadString(522754), CountryCodes.LogMessage_CredentialsSentToPlugin, connection.NameExpanded, GetPath(connection));
            WriteConnectionLog(msg);

            // When Navigation debugging is on, the same message is also written to the application
            // log file through WriteDebugLog, in addition to the connection line.
            if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Navigation))
            {
                WriteDebugLog(msg, DebugLevel.Navigation, false);
            }

            if (!LogEnabled || !ShouldLog(connection))
            {
                return;    
            }

            // The entry is built once, before the try, so the fallback queues the exact object
            // that the direct write attempted.
            ConnectionLogEntryCredentialsSent con = new ConnectionLogEntryCredentialsSent(connection, ConnectionHelper.CurrentDataSourceId);
            try
            {
                if (OfflineManager.IsOnlineRequested)
                {
                    OfflineManager.LogConnectionClosed(con);
                }
                else
                {
                    ConnectionHelper.CurrentDataSource.Log.LogCredentialsSentToPlugin(con);
                }
            }
            catch
            {
                OfflineManager.LogConnectionClosed(con);
            }
        }

        /// <summary>
        /// Appends a timestamped line to the application log file when the level is enabled.
        /// includetime set to true forces that write even if the level is off. The profiler block
        /// afterwards runs regardless of the file write.
        /// </summary>
        public static void WriteDebugLog(String msg, DebugLevel dbgLevel = DebugLevel.Debug, bool includetime = false)
        {
            if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(dbgLevel) || includetime)
            {
                // The same message is also sent to the profiler's debug log at CODE_PROFILER
                // level, but only inside this enabled branch.
                string text = String.Format(StringTable.ReadString(522869), DateTimeHumanizer.FormatDate(DateTime.Now, false), DateTimeHumanizer.FormatDateCustom(DateTime.Now, true), msg);
                AppendToFile(AppPaths.ApplicationLogFilePath, text);
                AppServices.Profiler.WriteDebugLog(msg, ProfilerLevel.CODE_PROFILER);
            }

            // Performance messages are traced only when the CODE_PROFILER level is enabled, while
            // Trace messages are traced unconditionally inside Profiler.Run. For example, dbgLevel
            // Debug with its level off writes nothing and traces nothing.
            AppServices.Profiler.Run(() =>
            {
                if (dbgLevel == DebugLevel.Performance)
                {
                    if (AppServices.Profiler.IsLevelEnabled(ProfilerLevel.CODE_PROFILER))
                    {
                        AppServices.Profiler.Trace(msg);
                    }
                }

                if (dbgLevel == DebugLevel.Trace)
                {
                    AppServices.Profiler.Trace(msg);
                }
            });
        }

        /// <summary>
        /// Thread aborts are logged only when Debug level or the profiler is on; otherwise they are
        /// dropped silently.
        /// </summary>
        public static void HandleThreadAbort(Exception ex)
        {
            if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Debug) || AppServices.Profiler.IsEnabled)
            {
                LogError(ex, true);
            }
        }

        /// <summary>
        /// Returns true for a null exception or when ExceptionFilter handles it, and false
        /// otherwise. The text is logged before the filter runs, so even a handled exception is
        /// recorded.
        /// </summary>
        public static bool LogException(Exception e)
        {
            if (e == null)
            {
                return true;
            }

            StringBuilder bld = new StringBuilder(e.ToString());
            bld.AppendLine();

            SqlException exc = e as SqlException;
            // Each SQL error adds a 30-asterisk rule line and a message line indented by eight
            // spaces, plus a procedure line when Procedure is non-empty. For example, two errors
            // where one has a procedure append five lines.
            string separator = new string(' ', 8);
            if (exc != null)
            {
                string lineSep = new string('*', 30);
                foreach (SqlError err in exc.Errors)
                {
                    bld.AppendFormat(StringTable.ReadString(522910), separator, lineSep).AppendLine();
                    bld.AppendFormat(StringTable.ReadString(522957), separator, err.Message).AppendLine();
                    if (!string.IsNullOrEmpty(err.Procedure))
                    {
                        bld.AppendFormat(StringTable.ReadString(522986), separator, err.Procedure).AppendLine();
                    }
                }
            }

            string msg = bld.ToString();
            // DisableStackTrace replaces the whole built text with e.Message, which also drops the
            // SQL error details gathered above.
            if (AppConfig.ActionQueueSettings.DisableStackTrace)
            {
                msg = e.Message;
            }

            LogException(msg);
            if (ExceptionFilter.HandleException(e))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An empty or null message is ignored. Output goes to the file, the local database, or
        /// both, as LocalLogRecord selects; a value matching neither branch writes nothing.
        /// </summary>
        public static void LogException(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            string details = string.Empty;
            // details is always empty here, so the last format slot receives an empty string; the
            // data directory is included in each exception line.
            string text = String.Format(StringTable.ReadString(523019), DateTimeHumanizer.FormatDate(DateTime.Now, false), DateTimeHumanizer.FormatDateCustom(DateTime.Now, true), message, ApplicationHost.DataDirectory, details);

            try
            {
                if (AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.Both || AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.FileOnly)
                {
                    AppendToFile(AppPaths.ApplicationLogFileDefault, text);
                }
                if (AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.Both || AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.DatabaseOnly)
                {
                    LocalLogDatabase.WriteLog(LocalLogType.Exception, message);
                }
            }
            catch (Exception ex)
            {
                // A failure while writing is shown in a dialog only in debug mode; otherwise it is
                // swallowed so that logging an exception cannot throw.
                if (ProcessProvider.IsDebugMode)
                {
                    AppServices.Dialogs.ShowMessage(ex.ToString(), false);
                }
            }
        }

        /// <summary>
        /// Group create, modify and remove all write a LogMessage named by info.Name directly to
        /// the current data source, with no license gate and no offline fallback.
        /// </summary>
        public static void LogEntityCreated(ConnectionInfo2 info)
        {
            if (info == null)
            {
                return;
            }

            LogMessage entry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.GroupAdded, info.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(entry);
        }

        public static void LogEntityModified(ConnectionInfo2 info)
        {
            if (info == null)
            {
                return;
            }

            LogMessage entry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.GroupUpdated, info.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(entry);
        }

        public static void LogEntityRemoved(ConnectionInfo2 info)
        {
            if (info == null)
            {
                return;
            }

            LogMessage entry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.GroupDeleted, info.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(entry);
        }

        /// <summary>
        /// string.Format throws if logEntry is null or references more placeholders than objs
        /// holds, so this overload can throw where the plain overload returns silently.
        /// </summary>
        public static void LogMessage(string logEntry, params object[] objs)
        {
            LogMessage(string.Format(logEntry, objs));
        }

        /// <summary>
        /// Same sink selection as LogException(string), tagged Information in the database. Unlike
        /// that method, write failures are not caught here.
        /// </summary>
        public static void LogMessage(string logEntry)
        {
            if (string.IsNullOrEmpty(logEntry))
            {
                return;
            }

            string text = String.Format(StringTable.ReadString(523078), DateTimeHumanizer.FormatDate(DateTime.Now, false), DateTimeHumanizer.FormatDateCustom(DateTime.Now, true), logEntry);

            if (AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.Both || AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.FileOnly)
            {
                AppendToFile(AppPaths.ApplicationLogFileDefault, text);
            }
            if (AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.Both || AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.DatabaseOnly)
            {
                LocalLogDatabase.WriteLog(LocalLogType.Information, logEntry);
            }
        }

        /// <summary>
        /// new Win32Exception() with no argument takes the last Win32 error code, so this must run
        /// right after the failing native call, before another call overwrites the code.
        /// </summary>
        public static void LogWin32Error(DebugLevel debugLevel = DebugLevel.Debug)
        {
            if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(debugLevel))
            {
                WriteDebugLog((new Win32Exception()).Message, debugLevel, false);
            }
        }

        /// <summary>
        /// Both connections must be non-null. The second one's expanded name fills the chosen
        /// template, which depends on whether the run came through the web authentication page.
        /// </summary>
        public static void LogMacroScript(Connection connection, Connection authConnection, bool authenticationWebPage = false)
        {
            if (connection == null)
            {
                return;
            }

            if (authConnection == null)
            {
                return;
            }

            string m_s = authenticationWebPage ? CountryCodes.LogMessage_MacroScriptToolXExecutedViaRDMAgent : CountryCodes.LogMessage_MacroScriptToolXExecuted;
            string s = String.Format(m_s, authConnection.NameExpanded);

            WriteConnectionLog(String.Format(StringTable.ReadString(523117), s, connection.NameFormatted));
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            // Run is null in this entry; the overload below performs the online, data source and
            // offline dispatch.
            LogMacroScript(new ConnectionMoveRequest(connection, ConnectionHelper.CurrentDataSourceId, s, null));
        }

        /// <summary>
        /// Shared dispatcher for the macro-script overloads. The offline path stores the entry
        /// through LogConnectionComment.
        /// </summary>
        public static void LogMacroScript(ConnectionMoveRequest entry)
        {
            if (entry == null)
            {
                return;
            }

            try
            {
                if (OfflineManager.IsOnlineRequested)
                {
                    OfflineManager.LogConnectionComment(entry);
                }
                else
                {
                    ConnectionHelper.CurrentDataSource.Log.LogMacroScript(entry);
                }
            }
            catch
            {
                OfflineManager.LogConnectionComment(entry);
            }
        }

        /// <summary>
        /// Here the reason text goes into both the local line and the entry, and run is kept on the
        /// entry as given.
        /// </summary>
        public static void LogMacroScript(Connection connection, string reason, string run)
        {
            if (connection == null)
            {
                return;
            }

            WriteConnectionLog(String.Format(StringTable.ReadString(523138), CountryCodes.LogMessage_MacroScriptTool, connection.NameFormatted, reason));
            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            ConnectionMoveRequest entry = new ConnectionMoveRequest(connection, ConnectionHelper.CurrentDataSourceId, reason, run);
            LogMacroScript(entry);
        }

        /// <summary>
        /// The three repository methods differ only in the PolicyException message kind passed to
        /// LogRepositoryEntityChanged.
        /// </summary>
        public static void LogRepositoryEntityCreated(RepositoryEntity repo)
        {
            LogRepositoryEntityChanged(repo, ConnectionLogMessage.PolicyExceptionAdded);
        }

        public static void LogRepositoryEntityUpdated(RepositoryEntity repo)
        {
            LogRepositoryEntityChanged(repo, ConnectionLogMessage.PolicyExceptionEdited);
        }

        public static void LogRepositoryEntityDeleted(RepositoryEntity repo)
        {
            LogRepositoryEntityChanged(repo, ConnectionLogMessage.PolicyExceptionDeleted);
        }

        /// <summary>
        /// The role's UserSecurity.Name is logged, so UserSecurity must not be null on a non-null
        /// role. The same holds for the update and delete variants.
        /// </summary>
        public static void LogRoleCreated(RoleEntity user)
        {
            if (user == null)
            {
                return;
            }

            LogMessage userLogEntry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.RoleAdded, user.UserSecurity.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(userLogEntry);
        }

        public static void LogRoleUpdated(RoleEntity user)
        {
            if (user == null)
            {
                return;
            }

            LogMessage userLogEntry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.RoleUpdated, user.UserSecurity.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(userLogEntry);
        }

        public static void LogRoleDeleted(RoleEntity user)
        {
            if (user == null)
            {
                return;
            }

            LogMessage userLogEntry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.RoleDeleted, user.UserSecurity.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(userLogEntry);
        }

        /// <summary>
        /// With filter true, an exception that ExceptionFilter handles is not logged at all.
        /// Passing false logs every exception.
        /// </summary>
        public static void LogError(Exception ex, bool filter = true)
        {
            if (ex == null)
            {
                return;
            }

            if (filter && ExceptionFilter.HandleException(ex))
            {
                return;
            }

            string msg = ex.ToString();
            if (AppConfig.ActionQueueSettings.DisableStackTrace)
            {
                msg = ex.Message;
            }

            LogError(msg);
        }

        /// <summary>
        /// The profiler entry is written before the empty check, so even an empty message reaches
        /// the profiler while the file and database are skipped.
        /// </summary>
        public static void LogError(string s)
        {
            AppServices.Profiler.WriteDebugLog(StringTable.ReadString(523169) + s, ProfilerLevel.CODE_PROFILER);

            if (string.IsNullOrEmpty(s))
            {
                return;
            }

            string text = String.Format(StringTable.ReadString(523186), DateTimeHumanizer.FormatDate(DateTime.Now, false), DateTimeHumanizer.FormatDateCustom(DateTime.Now, true), s);

            if (AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.Both || AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.FileOnly)
            {
                AppendToFile(AppPaths.ApplicationLogFileDefault, text);
            }
            if (AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.Both || AppConfig.ActionQueueSettings.LocalLogRecord == LocalLogRecordType.DatabaseOnly)
            {
                LocalLogDatabase.WriteLog(LocalLogType.Error, s);
            }

            // The dialog decision works as follows: with the profiler enabled and Error level off,
            // no dialog appears. With the profiler disabled, a dialog appears when Error level is
            // on or the process is in debug mode.
            if (AppServices.Profiler.IsEnabled && !AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Error))
            {
                return;
            }

            if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Error) || ProcessProvider.IsDebugMode)
            {
                AppServices.Dialogs.ShowMessage(ErrorMessages.LogErrorSilent + s, false);
            }
        }

        /// <summary>
        /// Only creation forwards an optional subject; update and delete always pass null.
        /// </summary>
        public static void LogUserCreated(UserEntity user, string subject = null)
        {
            if (user == null)
            {
                return;
            }

            LogMessage userLogEntry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.UserAdded, user.UserSecurity.Name, subject);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(userLogEntry);
        }

        public static void LogUserUpdated(UserEntity user)
        {
            if (user == null)
            {
                return;
            }

            LogMessage userLogEntry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.UserUpdated, user.UserSecurity.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(userLogEntry);
        }

        public static void LogUserDeleted(UserEntity user)
        {
            if (user == null)
            {
                return;
            }

            LogMessage userLogEntry = new LogMessage(AppSettings.DataSource, ConnectionLogMessage.UserDeleted, user.UserSecurity.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(userLogEntry);
        }

        /// <summary>
        /// Either connection may be null: the names fall back to empty strings. With dgConn null,
        /// ShouldLog still returns true, so the data-source event is built around a null
        /// connection.
        /// </summary>
        public static void LogVpnDisconnected(Connection dgConn, Connection vpnConn)
        {
            string connectionName = string.Empty;
            if (dgConn != null)
            {
                connectionName = String.Format(StringTable.ReadString(523241), dgConn.NameExpanded);
            }

            if (AppConfig.ActionQueueSettings.LogConnection == LogConnectionType.Activated)
            {
                string vpnName = string.Empty;
                if (vpnConn != null)
                {
                    vpnName = vpnConn.VPNName;
                }

                string logEntry = String.Format(StringTable.ReadString(523254), DateTimeHumanizer.FormatDate(DateTime.Now, false), DateTimeHumanizer.FormatDateCustom(DateTime.Now, true), CountryCodes.LogMessage_CloseVPN, vpnName, connectionName);
                // The VPN text line is written here directly rather than through
                // WriteConnectionLog, but with the same LogConnection gate.
                AppendToFile(AppPaths.LogsFolder, logEntry);
            }

            if (!LogEnabled || !ShouldLog(dgConn))
            {
                return;
            }

            LogVpnDisconnected(new IConnectionStartEvent(dgConn, ConnectionHelper.CurrentDataSourceId));
        }

        /// <summary>
        /// The dispatcher ignores a null entry. The offline path uses LogDataSourceEvent.
        /// </summary>
        public static void LogVpnDisconnected(IConnectionStartEvent entry)
        {
            if (entry == null)
            {
                return;
            }

            try
            {
                if (OfflineManager.IsOnlineRequested)
                {
                    OfflineManager.LogDataSourceEvent(entry);
                }
                else
                {
                    ConnectionHelper.CurrentDataSource.Log.LogVpnDisconnected(entry);
                }
            }
            catch
            {
                OfflineManager.LogDataSourceEvent(entry);
            }
        }

        /// <summary>
        /// connection and connection.VPN are dereferenced in the text-line branch, so both must be
        /// non-null whenever connection logging is Activated.
        /// </summary>
        public static void LogVpnConnecting(Connection connection)
        {
            if (AppConfig.ActionQueueSettings.LogConnection == LogConnectionType.Activated)
            {
                string logEntry = String.Format(StringTable.ReadString(523299), DateTimeHumanizer.FormatDate(DateTime.Now, false), DateTimeHumanizer.FormatDateCustom(DateTime.Now, true), CountryCodes.LogMessage_OpenVPN, connection.NameExpanded, connection.VPN.VPNName);
                AppendToFile(AppPaths.LogsFolder, logEntry);
            }

            if (!LogEnabled || !ShouldLog(connection))
            {
                return;
            }

            LogVpnConnecting(new IConnectionStopEvent(connection, ConnectionHelper.CurrentDataSourceId));
        }

        /// <summary>
        /// Unlike the other dispatchers, there is no null check on entry; the event is passed as-is
        /// to the offline LogConnectionStart or to the data source's LogVpnConnecting.
        /// </summary>
        public static void LogVpnConnecting(IConnectionStopEvent entry)
        {
            try
            {
                if (OfflineManager.IsOnlineRequested)
                {
                    OfflineManager.LogConnectionStart(entry);
                }
                else
                {
                    ConnectionHelper.CurrentDataSource.Log.LogVpnConnecting(entry);
                }
            }
            catch
            {
                OfflineManager.LogConnectionStart(entry);
            }
        }

        /// <summary>
        /// Every exception from the append is swallowed, so a missing folder, locked file or bad
        /// path loses the line without any signal to the caller.
        /// </summary>
        public static void AppendToFile(string file, string msg)
        {
            try
            {
                File.AppendAllText(file, msg);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a string column holding DurationString and records its name in the existing source
        /// column's ExtendedProperties, so a grid can map the raw column to its display column.
        /// </summary>
        private static void FormatDataTable_Duration(DataTable dataTable)
        {
            if (dataTable == null)
            {
                return;
            }

            DataColumn dataTableCol = dataTable.Columns.Add(StringTable.ReadString(523350), typeof(string));
            dataTable.Columns[StringTable.ReadString(522414)].ExtendedProperties.Add(StringTable.ReadString(523379), StringTable.ReadString(523350));

            foreach (DataRow row in dataTable.Rows)
            {
                // Rows marked Deleted are skipped because reading their current values would throw
                // DeletedRowInaccessibleException.
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                ILogEntryData rowSource = new ILogEntryData(row);            
                row[dataTableCol] = rowSource.DurationString;
            }
        }

        /// <summary>
        /// Adds two columns: a display string and an int copy of the log id. Only the int column is
        /// tagged with the display column's name, which differs from the other formatters that tag
        /// an existing source column.
        /// </summary>
        private static void FormatDataTable_LogId(DataTable dataTable)
        {
            if (dataTable == null)
            {
                return;
            }

            DataColumn col = dataTable.Columns.Add(StringTable.ReadString(523392), typeof(string));
            DataColumn colData = dataTable.Columns.Add(StringTable.ReadString(522435), typeof(int));
            colData.ExtendedProperties.Add(StringTable.ReadString(523379), StringTable.ReadString(523392));

            foreach (DataRow row in dataTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                ILogEntryData rowSource = new ILogEntryData(row);
                row[col] = rowSource.ConnectionLogIdString;
                row[colData] = rowSource.ConnectionLogInt;
            }
        }

        /// <summary>
        /// Fills the added start-date column per row. Local formats StartDateUniversalTime as
        /// stored, LocalToday converts MaxStartDateUniversalTime from UTC, Universal formats that
        /// maximum unchanged, and Relative leaves the cell null.
        /// </summary>
        private static void FormatDataTable_LogDateTime(DataTable dataTable, ConnectionLogGridDateKind dateKind)
        {
            if (dataTable == null)
            {
                return;
            }

            // The format info comes from EnumFormatter.CurrentCulture, not from the thread
            // culture, so grid dates follow that setting.
            DateTimeFormatInfo dateTimeFormat = EnumFormatter.CurrentCulture.DateTimeFormat;
            DataColumn col = dataTable.Columns.Add(StringTable.ReadString(523448), typeof(string));
            dataTable.Columns[StringTable.ReadString(7012)].ExtendedProperties.Add(StringTable.ReadString(523379), StringTable.ReadString(523448));

            foreach (DataRow row in dataTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                ILogEntryData rowSource = new ILogEntryData(row);                
                switch (dateKind)
                {
                    case ConnectionLogGridDateKind.Local:
                        row[col] = rowSource.StartDateUniversalTime.HasValue ? rowSource.StartDateUniversalTime.Value.ToString(dateTimeFormat) : string.Empty;
                        break;
                    case ConnectionLogGridDateKind.LocalToday:
                        DateTime? dtConvert = DateUtils.ConvertUtcToLocalTime(rowSource.MaxStartDateUniversalTime);
                        row[col] = dtConvert.HasValue ? dtConvert.Value.ToString(dateTimeFormat) : string.Empty;
                        break;
                    case ConnectionLogGridDateKind.Universal:
                        row[col] = rowSource.MaxStartDateUniversalTime.HasValue ? rowSource.MaxStartDateUniversalTime.Value.ToString(dateTimeFormat) : string.Empty;
                        break;
                    case ConnectionLogGridDateKind.Relative:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Mirror of the start-date formatter using the connection-lost times. A row with no lost
        /// time gets an empty string in every mode except Relative, where the cell stays null.
        /// </summary>
        private static void FormatDataTable_ConnectionLostDateTime(DataTable dataTable, ConnectionLogGridDateKind dateKind)
        {
            if (dataTable == null)
            {
                return;
            }

            DateTimeFormatInfo dateTimeFormat = EnumFormatter.CurrentCulture.DateTimeFormat;
            DataColumn col = dataTable.Columns.Add(StringTable.ReadString(523417), typeof(string));
            
            dataTable.Columns[StringTable.ReadString(522391)].ExtendedProperties.Add(StringTable.ReadString(523379), StringTable.ReadString(523417));

            foreach (DataRow row in dataTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                ILogEntryData rowSource = new ILogEntryData(row);
                switch (dateKind)
                {
                    case ConnectionLogGridDateKind.Local:
                        row[col] = rowSource.ConnectionLostUniversalTime.HasValue ? rowSource.ConnectionLostUniversalTime.Value.ToString(dateTimeFormat) : string.Empty;
                        break;
                    case ConnectionLogGridDateKind.LocalToday:
                        DateTime? dtConvert = DateUtils.ConvertUtcToLocalTime(rowSource.MaxConnectionLostUniversalTime);
                        row[col] = dtConvert.HasValue ? dtConvert.Value.ToString(dateTimeFormat) : string.Empty;
                        break;
                    case ConnectionLogGridDateKind.Universal:
                        row[col] = rowSource.MaxConnectionLostUniversalTime.HasValue ? rowSource.MaxConnectionLostUniversalTime.Value.ToString(dateTimeFormat) : string.Empty;
                        break;
                    case ConnectionLogGridDateKind.Relative:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Private-vault connections are logged only when IncludePrivateVaultLogs is set; every
        /// other connection, and null, is always allowed.
        /// </summary>
        private static bool ShouldLog(Connection connection)
        {
            if (connection == null || !AdminOverrides.IsPrivateVault(connection))
            {
                return true;
            }
            return AdminOverrides.IsPrivateVault(connection) && AppSettings.Settings.IncludePrivateVaultLogs;
        }

        /// <summary>
        /// The handler never throws: a ThreadAbortException goes through the level-gated
        /// HandleThreadAbort, anything else through the filtered LogError, and any failure inside
        /// is swallowed.
        /// </summary>
        private static void MonoTouch_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // A non-Exception object yields null here, and LogError then returns without
                // writing.
                Exception ex = e.ExceptionObject as Exception;

                if (ex is ThreadAbortException)
                {
                    HandleThreadAbort(ex);
                }
                else
                {
                    LogError(ex, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Single-cell counterpart of FormatDataTable_ConnectionLostDateTime with the same choice
        /// per date kind, so the grid cell and the table column agree.
        /// </summary>
        private static string FormatConnectionLostDate(ILogEntryData row, ConnectionLogGridDateKind dateKind)
        {
            DateTimeFormatInfo dateTimeFormat = EnumFormatter.CurrentCulture.DateTimeFormat;
            DateTime? dt = null;
            switch (dateKind)
            {
                case ConnectionLogGridDateKind.Local:
                    dt = row.ConnectionLostUniversalTime;
                    break;
                case ConnectionLogGridDateKind.LocalToday:
                    dt = DateUtils.ConvertUtcToLocalTime(row.MaxConnectionLostUniversalTime);
                    break;
                case ConnectionLogGridDateKind.Universal:
                    dt = row.MaxConnectionLostUniversalTime;
                    break;
                case ConnectionLogGridDateKind.Relative:
                default:
                    break;
            }

            return dt.HasValue ? dt.Value.ToString(dateTimeFormat) : string.Empty;
        }

        /// <summary>
        /// Single-cell counterpart of FormatDataTable_LogDateTime; Relative or any unknown kind
        /// yields an empty string.
        /// </summary>
        private static string FormatStartDate(ILogEntryData row, ConnectionLogGridDateKind dateKind)
        {
            DateTimeFormatInfo dateTimeFormat = EnumFormatter.CurrentCulture.DateTimeFormat;
            DateTime? dt = null;
            switch (dateKind)
            {
                case ConnectionLogGridDateKind.Local:
                    dt = row.StartDateUniversalTime;
                    break;
                case ConnectionLogGridDateKind.LocalToday:
                    dt = DateUtils.ConvertUtcToLocalTime(row.MaxStartDateUniversalTime);
                    break;
                case ConnectionLogGridDateKind.Universal:
                    dt = row.MaxStartDateUniversalTime;
                    break;
                case ConnectionLogGridDateKind.Relative:
                default:
                    break;
            }

            return dt.HasValue ? dt.Value.ToString(dateTimeFormat) : string.Empty;
        }

        private static string GetPath(Connection connection)
        {
            return ConnectionLabels.GetPath(connection);
        }

        /// <summary>
        /// Shared by the three repository methods; a null repository is ignored, and the write has
        /// no license gate or offline fallback.
        /// </summary>
        private static void LogRepositoryEntityChanged(RepositoryEntity repo, ConnectionLogMessage logMessage)
        {
            if (repo == null)
            {
                return;
            }

            LogMessage entry = new LogMessage(AppSettings.DataSource, logMessage, repo.Name, null);
            ConnectionHelper.CurrentDataSource.Log.LogEvent(entry);
        }

        /// <summary>
        /// Handling order: a matching ObjectDisposedException is only debug-logged; some exceptions
        /// are dropped; the rest are logged, and a dialog is shown unless the filter handled the
        /// exception or offline use applies. If any step throws, a fatal message is shown and the
        /// application terminates.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                if (e.Exception is ObjectDisposedException && e.Exception.Message.Contains(StringTable.ReadString(523483)))
                {
                    string msg = e.Exception.ToString();
                    if (AppConfig.ActionQueueSettings.DisableStackTrace)
                    {
                        msg = e.Exception.Message;
                    }

                    WriteDebugLog(msg, DebugLevel.Debug, false);
                    return;
                }

                // && binds tighter than ||, so the method returns either for an
                // InvalidOperationException whose message matches, or for any exception whose
                // stack trace lacks the given text.
                if (e.Exception is InvalidOperationException && e.Exception.Message.Contains(StringTable.ReadString(523524)) || !e.Exception.StackTrace.Contains(StringTable.ReadString(523734)))
                {
                    return;
                }

                if (LogException(e.Exception))
                {
                    return;
                }

                // When OfflineManager says offline use applies, the exception stays logged but no
                // dialog is shown.
                if (OfflineManager.ShouldUseOffline())
                {
                    return;
                }

                AppServices.Dialogs.ShowException(e.Exception);
            }
            catch (Exception ex)
            {
                try
                {
                    AppServices.Dialogs.ShowMessage(string.Format(ErrorMessages.FatalError, ex, ex.StackTrace), false);
                }
                finally
                {
                    // In finally, termination happens even if showing the fatal message itself
                    // throws.
                    NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
                }
            }
        }

        /// <summary>
        /// Every connection text line passes through here. Nothing is written unless LogConnection
        /// is exactly Activated, and each line is prefixed with the formatted date and time.
        /// </summary>
        private static void WriteConnectionLog(string message)
        {
            if (AppConfig.ActionQueueSettings.LogConnection != LogConnectionType.Activated)
            {
                return;
            }

            string logEntry = String.Format(StringTable.ReadString(523757), DateTimeHumanizer.FormatDate(DateTime.Now, false), DateTimeHumanizer.FormatDateCustom(DateTime.Now, true), message);
            AppendToFile(AppPaths.LogsFolder, logEntry);
        }

        /// <summary>
        /// Thin reporting helpers that forward a non-null entry to a dialog or to the forced-close
        /// log. ReportError checks Connectivity.IsOnlineRequested, while ReportConnectionClosed
        /// checks OfflineManager.IsOnlineRequested.
        /// </summary>
        public static class ErrorReporter
        {
            public static void ReportError(ILogEntryData entry)
            {
                if (entry != null && !AppServices.Connectivity.IsOnlineRequested)
                {
                    AppServices.Dialogs.ShowError(entry);
                }
            }

            public static void ReportConnectionClosed(ILogEntryData entry)
            {
                // The entry's Id goes through LogConnectionClosedById, so the closed event is
                // logged as Forced against the current data source.
                if (entry != null && !OfflineManager.IsOnlineRequested)
                {
                    ConnectionLogHelper.LogConnectionClosedById(entry.Id.ToString());
                }
            }

            /// <summary>
            /// Warning, info and debug reports show a dialog for any non-null entry, with no online
            /// check.
            /// </summary>
            public static void ReportWarning(ILogEntryData entry)
            {
                if (entry == null)
                {
                    return;
                }

                AppServices.Dialogs.ShowWarning(entry);
            }

            public static void ReportInfo(ILogEntryData entry)
            {
                if (entry == null)
                {
                    return;
                }

                AppServices.Dialogs.ShowInfo(entry);
            }

            public static void ReportDebug(ILogEntryData entry)
            {
                if (entry == null)
                {
                    return;
                }

                AppServices.Dialogs.ShowDebug(entry);
            }
        }
    }
}

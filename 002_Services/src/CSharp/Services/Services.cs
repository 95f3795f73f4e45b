/*
 * Provides two log data sources for a connection tree. One reports itself disabled. The other
 * forwards log reads, writes and deletes to the Client of its parent RDMSConnectionDataSource.
 * Connection events become RDMOLogEntry objects, stamped with the Windows user, machine name and
 * group security string, and are sent through RecordConnectionStatus. Deletes go through
 * RegisterKeepAlive to Client.DeleteLogs. Many calls return early, with null for reads, while
 * OfflineManager.IsOnlineRequested is set. Log details come back encrypted and are decrypted by
 * the active security provider.
 */
namespace App.Connections {
    using System;
    using System.Data;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using System.Xml;
    using System.Windows;
    using System.IO;
    using System.ServiceModel.Security.Tokens;

    using Daldevel.RemoteDesktopManager;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Entities;

    /// <summary>
    /// Overrides only IsEnabled, returning false, and takes all other behaviour from
    /// LogDataSourceBase.
    /// </summary>
    public class DisabledLogDataSource : LogDataSourceBase
    {
        public override bool IsEnabled
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Keeps no state of its own and reaches the server only through ConnectionDataSource, so it
    /// works only when Parent is an RDMSConnectionDataSource.
    /// </summary>
    public class ConnectionLogDataSource : DataSourceBase2
    {
        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsFiltering
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsSecurityGroups
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsClearing
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The as cast gives null when Parent is another node type, and every Client call below
        /// would then throw NullReferenceException.
        /// </summary>
        protected RDMSConnectionDataSource ConnectionDataSource
        {
            get
            {
                return this.Parent as RDMSConnectionDataSource;
            }
        }

        #region Connection records

        /// <summary>
        /// The three DeleteLogs overloads differ only in which arguments are non-null: none, the
        /// connection, or the connection and the record. The client date is always passed as null.
        /// </summary>
        public override void DeleteLogs()
        {
            this.RegisterKeepAlive(null, null, null);
        }

        public override void DeleteLogs(Guid connectionID)
        {
            this.RegisterKeepAlive(connectionID, null, null);
        }

        public override void DeleteLogs(Guid connectionID, int connectionRecordId)
        {
            this.RegisterKeepAlive(connectionID, connectionRecordId, null);
        }

        /// <summary>
        /// Like GetMachineNames, GetGroupNames, GetLogStatistics and the category-based GetLogs,
        /// this queries the client without checking OfflineManager.
        /// </summary>
        public override string[] GetUserNames()
        {
            return ConnectionDataSource.Client.GetUserNames();
        }

        public override DataTable GetConnectionLogs(Guid connectionID)
        {
            // While IsOnlineRequested is set, this returns null rather than an empty table, so
            // callers must handle null.
            if (OfflineManager.IsOnlineRequested)
                return null;
            return ConnectionDataSource.Client.GetConnectionLogs(connectionID);
        }

        public override string GetLogDetails(Guid connectionID, int connectionRecordId)
        {
            if (OfflineManager.IsOnlineRequested)
                return null;

            // The server returns the stored details still encrypted. A null or empty string
            // returns null before any decryption is tried.
            var Do = ConnectionDataSource.Client.GetLogDetails(connectionID, connectionRecordId); 
            if (string.IsNullOrEmpty(Do))
                return null;

            // Decryption is keyed by the parent node and the connection id. The direct cast throws
            // InvalidCastException if Parent is not a DataSourceNode.
            return SecurityProviders.ActiveProvider.Decrypt((DataSourceNode)this.Parent, connectionID, Do);
        }

        public override DataTable GetAllLogs()
        {
            if (OfflineManager.IsOnlineRequested)
                return null;
            return ConnectionDataSource.Client.GetAllLogs();
        }

        public override DataTable GetFilteredLogs(LogFilter logFilter)
        {
            if (OfflineManager.IsOnlineRequested)
                return null;

            // The LogFilter fields are copied one by one, so a field added to LogFilter is not
            // sent until it is copied here. Both the local and the UTC date bounds are passed on.
            RDMOLogFilter filter = new RDMOLogFilter();
            filter.ConnectionId = logFilter.ConnectionID;
            filter.StartDate = logFilter.StartDate;
            filter.EndDate = logFilter.EndDate;
            filter.StartDateUTC = logFilter.StartDateUTC;
            filter.EndDateUTC = logFilter.EndDateUTC;
            filter.LoggedUserName = logFilter.LoggedUserName;
            filter.MachineName = logFilter.MachineName;
            filter.UserName = logFilter.UserName;
            filter.GroupName = logFilter.GroupName;
            filter.Message = logFilter.Message;
            filter.Comment = logFilter.Comment;
            filter.Prompt = logFilter.Prompt;

            string Xml = ConnectionDataSource.Client.GetLogs(filter);

            DataTable Logs = new DataTable();
            // Null or empty XML gives an empty DataTable with no columns, unlike the null returned
            // when offline. With DTD processing prohibited and no resolver, XML that contains a
            // DTD raises an exception instead of being read.
            if (Xml != null)
                if (!string.IsNullOrEmpty(Xml))
                    Logs.ReadXml(XmlReader.Create(new StringReader(Xml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
        
            return Logs;
        }

        public override string[] GetMachineNames()
        {
            return ConnectionDataSource.Client.GetMachineNames();
        }

        public override DataTable GetConnectionHistory(Guid connectionID)
        {
            if (OfflineManager.IsOnlineRequested)
                return null;
            return ConnectionDataSource.Client.GetConnectionHistory(connectionID);
        }

        public override DataTable GetLogStatistics()
        {
            return ConnectionDataSource.Client.GetLogStatistics();
        }

        public override DataTable GetLogs(LogMessageCategory? category, LogMessageType? type, DateTime? startDate, DateTime? endDate, string userName, string computerName)
        {
            // Enum filters are sent as their underlying integer values. A missing filter stays
            // null instead of defaulting to 0.
            int? intType = null;
            int? intMessageType = null;
            if (category != null)
                intType = (int)category.Value;
            if (type != null)
                intMessageType = (int)type.Value;
            return ConnectionDataSource.Client.GetLogs(intType, intMessageType, startDate, endDate, userName, computerName);
        }

        public override string[] GetGroupNames()
        {
            return ConnectionDataSource.Client.GetGroupNames();
        }

        public override void CloseLogEntry(ILogEndEvent recordItem)
        {
            // Besides being skipped when offline, a null record is ignored quietly.
            if (OfflineManager.IsOnlineRequested || recordItem == null)
                return;

            // The as cast gives null if recordItem does not implement ILogEventInfo, and reading
            // EndDateTime would then throw. If no end time was recorded, the local DateTime.Now is
            // used, not UTC.
            DateTime? dtEnd = (recordItem as ILogEventInfo).EndDateTime;
            if (dtEnd == null)
                dtEnd = DateTime.Now;

            SaveResult sr = ConnectionDataSource.Client.RecordConnectionEnd(recordItem, dtEnd.Value, recordItem.ClosePrompt);
        }

        public override void SaveLogEntry(ILogEntryData recordItem)
        {
            // This checks IsEnabled but not the offline state. The mapped entry is sent as a
            // connection error.
            if (!IsEnabled || recordItem == null)
                return;

            RDMOLogEntry entry = RdmoMapper.ToLogEntry(recordItem);
            SaveResult SR = ConnectionDataSource.Client.RecordConnectionError(entry);
        }

        /// <summary>
        /// A start event is logged with MessageType OpeningError. Only this overload checks
        /// IsEnabled itself, and RecordConnectionStatus checks it again.
        /// </summary>
        protected override void WriteLogEntry(IConnectionStartEvent recordItem)
        {
            if (OfflineManager.IsOnlineRequested || recordItem == null || !IsEnabled)
                return;

            ILogEventInfo rci = (recordItem as ILogEventInfo);
            // This assumes the event also implements IConnectionEvent and carries a Connection. If
            // not, reading Name or ID below throws.
            Connection c = (recordItem as IConnectionEvent).Connection;

            // The group security string is derived from the connection and stored in the
            // SecurityGoup field of the entry.
            string groupSecurity = GetGroupSecurityString(c) as String;
            RDMOLogEntry Entry = new RDMOLogEntry();
            // Each call creates a new Guid, so logging the same event twice produces two separate
            // entries.
            Entry.ID = Guid.NewGuid();
            Entry.UserName = SecurityContext.WindowsUserName;
            Entry.MachineName = System.Environment.MachineName;
            Entry.Message = rci.Message;
            Entry.MessageType = ConnectionLogMessage.OpeningError;
            Entry.ConnectionName = c.Name;
            Entry.ConnectionTypeName = c.ConnectionTypeName;
            Entry.ConnectionID = c.ID;
            Entry.Comment = rci.Comment;
            Entry.StartDateTime = rci.StartDateTime;
            Entry.EndDateTime = null;
            Entry.GroupName = c.GroupMain;
            Entry.Prompt = null;
            Entry.SecurityGoup = groupSecurity;
            Entry.SupportClose = null;
            Entry.CloseMode = null;
            Entry.OpenMode = null;
            Entry.HostName = c.Host;
            Entry.IsEmbedded = null;

            RecordConnectionStatus(Entry);
        }

        /// <summary>
        /// A stop event is logged with MessageType ClosingError. Apart from that, the entry has the
        /// same shape as a start entry.
        /// </summary>
        protected override void WriteLogEntry(IConnectionStopEvent recordItem)
        {
            if (OfflineManager.IsOnlineRequested || recordItem == null)
                return;
            ILogEventInfo rci = (recordItem as ILogEventInfo);
            Connection c = (recordItem as IConnectionEvent).Connection;
            string groupSecurity = GetGroupSecurityString(c) as String;
            RDMOLogEntry Entry = new RDMOLogEntry();
            Entry.ID = Guid.NewGuid();
            Entry.UserName = SecurityContext.WindowsUserName;
            Entry.MachineName = System.Environment.MachineName;
            Entry.Message = rci.Message;
            Entry.MessageType = ConnectionLogMessage.ClosingError;
            Entry.ConnectionName = c.Name;
            Entry.ConnectionTypeName = c.ConnectionTypeName;
            Entry.ConnectionID = c.ID;
            Entry.Comment = rci.Comment;
            Entry.StartDateTime = rci.StartDateTime;
            Entry.EndDateTime = null;
            Entry.GroupName = c.GroupMain;
            Entry.Prompt = null;
            Entry.SecurityGoup = groupSecurity;
            Entry.SupportClose = null;
            Entry.CloseMode = null;
            Entry.OpenMode = null;
            Entry.HostName = c.Host;
            Entry.IsEmbedded = null;
            RecordConnectionStatus(Entry);
        }

        /// <summary>
        /// The caller supplies the message type. The argument is not checked for null, so a null
        /// connection throws. SupportClose is false here instead of null.
        /// </summary>
        protected override void WriteLogEntry(IConnectionEvent connection, ConnectionLogMessage logInterruptionType)
        {
            if (OfflineManager.IsOnlineRequested)
                return;
            Connection c = connection.Connection;
            string groupSecurity = GetGroupSecurityString(c) as String;
            RDMOLogEntry Entry = new RDMOLogEntry();
            Entry.ID = Guid.NewGuid();
            Entry.UserName = SecurityContext.WindowsUserName;
            Entry.MachineName = System.Environment.MachineName;
            Entry.Message = (connection as ILogEventInfo).Message;
            Entry.MessageType = logInterruptionType;
            Entry.ConnectionName = c.Name;
            Entry.ConnectionTypeName = c.ConnectionTypeName;
            Entry.ConnectionID = c.ID;
            Entry.StartDateTime = (connection as ILogEventInfo).StartDateTime;
            Entry.EndDateTime = null;
            Entry.Comment = (connection as ILogEventInfo).Comment;
            Entry.GroupName = c.GroupMain;
            Entry.Prompt = null;
            Entry.SecurityGoup = groupSecurity;
            Entry.SupportClose = false;
            Entry.CloseMode = null;
            Entry.OpenMode = null;
            Entry.HostName = c.Host;
            Entry.IsEmbedded = null;
            RecordConnectionStatus(Entry);
        }

        protected override void WriteLogEntry(IConnectionResultEvent recordItem)
        {
            if (OfflineManager.IsOnlineRequested || recordItem == null)
                return;
            ILogEventInfo rci = (recordItem as ILogEventInfo);
            Connection c = (recordItem as IConnectionEvent).Connection;
            string groupSecurity = GetGroupSecurityString(c) as String;
            RDMOLogEntry Entry = new RDMOLogEntry();
            // If the event carries a ResultID, the entry reuses it so the stored id matches the
            // caller's. Otherwise a new Guid is created.
            if (!recordItem.ResultID.HasValue)
                Entry.ID = Guid.NewGuid();
            else
                Entry.ID = recordItem.ResultID.Value;
            Entry.UserName = SecurityContext.WindowsUserName;
            Entry.MachineName = System.Environment.MachineName;
            Entry.Message = rci.Message;
            Entry.MessageType = ConnectionLogMessage.OpeningConnection;
            Entry.ConnectionName = c.Name;
            Entry.ConnectionTypeName = c.ConnectionTypeName;
            Entry.ConnectionID = c.ID;
            Entry.StartDateTime = rci.StartDateTime;
            Entry.EndDateTime = null;
            Entry.Comment = rci.Comment;
            Entry.GroupName = c.GroupMain;
            // Only result entries carry Prompt, SupportClose, OpenMode and IsEmbedded. The other
            // overloads leave these null, apart from SupportClose false for interruptions.
            Entry.Prompt = recordItem.Prompt;
            Entry.SecurityGoup = groupSecurity;
            Entry.SupportClose = recordItem.SupportClose;
            Entry.CloseMode = null;
            // The open mode is stored as its integer enum value.
            Entry.OpenMode = (int)recordItem.OpenConnectionMode;
            Entry.HostName = c.Host;
            Entry.IsEmbedded = recordItem.IsEmbedded;
            RecordConnectionStatus(Entry);
        }

        /// <summary>
        /// This is the one send path for all event entries. It returns without calling the server
        /// when IsEnabled is false, which for this class never happens.
        /// </summary>
        private void RecordConnectionStatus(RDMOLogEntry recordItem)
        {
            if (!IsEnabled)
                return;
            SaveResult sr = ConnectionDataSource.Client.RecordConnectionStatus(recordItem);
        }

        /// <summary>
        /// This only forwards the delete request to Client.DeleteLogs, and skips it while offline.
        /// All shown callers leave clientDateTime null.
        /// </summary>
        private void RegisterKeepAlive(Guid? connectionID, int? connectionRecordId, DateTime? clientDateTime = null)
        {
            if (OfflineManager.IsOnlineRequested)
                return;
            ConnectionDataSource.Client.DeleteLogs(connectionID, connectionRecordId, clientDateTime);
        }
        #endregion
    }
}

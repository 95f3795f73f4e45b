using System;
using System.Data;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The activity log of a data source (who opened which entry, changes, administration messages).
	/// The public Log* methods are what the application calls; the protected Write/Close/Save methods are
	/// where a data source that stores a log (RDMS, RDMO) writes it. This base stores nothing and reads nothing.
	/// </summary>
	public class DataSourceBase2
	{
		/// <summary>
		/// The data source the log belongs to.
		/// </summary>
		public DataSource2 Parent { get; set; }

		#region Capabilities

		public virtual bool IsEnabled
		{
			get { return false; }
		}

		/// <summary>
		/// The entries can be exported up to a date (ExportToXml) and merged back (SaveToDatabase).
		/// </summary>
		public virtual bool IsAvailable
		{
			get { return false; }
		}

		/// <summary>
		/// The log is stored and the data source settings allow entry logs.
		/// </summary>
		public virtual bool IsLogEnabled
		{
			get
			{
				if (!IsEnabled)
				{
					return false;
				}

				DataSourceSettings settings = ConnectionHelper.Settings;
				return settings == null || settings.AllowConnectionLogs;
			}
		}

		/// <summary>
		/// Deleted entries are kept in a history table.
		/// </summary>
		public virtual bool IsHistoryEnabled
		{
			get { return false; }
		}

		public virtual bool SupportsFiltering
		{
			get { return false; }
		}

		public virtual bool SupportsSecurityGroups
		{
			get { return false; }
		}

		public virtual bool SupportsClearing
		{
			get { return false; }
		}

		public virtual bool SupportsLogDeletion
		{
			get { return SupportsClearing; }
		}

		#endregion

		#region Logging (called by the application)

		public void LogConnecting(IConnectionResultEvent resultEvent)
		{
			if (resultEvent != null && IsEnabled)
			{
				WriteLogEntry(resultEvent);
			}
		}

		public void LogDisconnected(ILogEndEvent endEvent)
		{
			if (endEvent != null && IsEnabled)
			{
				CloseLogEntry(endEvent);
			}
		}

		public void LogVpnConnecting(IConnectionStopEvent stopEvent)
		{
			if (stopEvent != null && IsEnabled)
			{
				WriteLogEntry(stopEvent);
			}
		}

		public void LogVpnDisconnected(IConnectionStartEvent startEvent)
		{
			if (startEvent != null && IsEnabled)
			{
				WriteLogEntry(startEvent);
			}
		}

		public void LogMacroScript(ConnectionMoveRequest request)
		{
			LogConnectionEvent(request, ConnectionLogMessage.OpeningConnection);
		}

		public void LogInfo(ConnectionLogEntryInfo entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.OpeningConnection);
		}

		public void LogCredentialsSentToPlugin(ConnectionLogEntryCredentialsSent entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.OpeningConnection);
		}

		public void LogEntryAdded(ConnectionLogEntryAdded entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.GroupAdded);
		}

		public void LogEntryEdited(ConnectionLogEntryEdited entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.GroupUpdated);
		}

		public void LogEntryDeleted(ConnectionLogEntryDeleted entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.GroupDeleted);
		}

		public void LogEntryExported(ConnectionLogEntryExported entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.Exported);
		}

		public void LogEntryShortcutAdded(ConnectionLogEntryShortcutAdded entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.GroupAdded);
		}

		public void LogEntryShortcutDeleted(ConnectionLogEntryShortcutDeleted entry)
		{
			LogConnectionEvent(entry, ConnectionLogMessage.GroupDeleted);
		}

		/// <summary>
		/// Writes an administration message (user, role, group, repository change).
		/// </summary>
		public void LogEvent(LogMessage message)
		{
			if (message == null || !IsEnabled)
			{
				return;
			}

			ILogEntryData entry = new ILogEntryData();
			entry.ID = Guid.NewGuid();
			entry.MessageType = (int)message.MessageType;
			entry.Message = message.Message;
			entry.Comment = message.Comment;
			entry.StartDateTime = message.StartDateTimeUtc;
			entry.EndDateTime = message.StartDateTimeUtc;
			entry.UserName = SecurityContext.WindowsUserName;
			entry.MachineName = Environment.MachineName;
			SaveLogEntry(entry);
		}

		public void Write(LogMessage message)
		{
			LogEvent(message);
		}

		private void LogConnectionEvent(IConnectionEvent connectionEvent, ConnectionLogMessage messageType)
		{
			if (connectionEvent == null || connectionEvent.Connection == null || !IsEnabled)
			{
				return;
			}

			WriteLogEntry(connectionEvent, messageType);
		}

		#endregion

		#region Storage (overridden by the data sources that keep a log)

		protected virtual void WriteLogEntry(IConnectionResultEvent recordItem)
		{
		}

		protected virtual void WriteLogEntry(IConnectionStartEvent recordItem)
		{
		}

		protected virtual void WriteLogEntry(IConnectionStopEvent recordItem)
		{
		}

		protected virtual void WriteLogEntry(IConnectionEvent connection, ConnectionLogMessage messageType)
		{
		}

		public virtual void CloseLogEntry(ILogEndEvent recordItem)
		{
		}

		public virtual void SaveLogEntry(ILogEntryData recordItem)
		{
		}

		/// <summary>
		/// Security group of an entry, written with its log rows so that the log can be filtered by group.
		/// </summary>
		protected object GetGroupSecurityString(Connection connection)
		{
			if (connection == null || connection.SecurityGroup == Guid.Empty)
			{
				return null;
			}

			return connection.SecurityGroup.ToString();
		}

		#endregion

		#region Export up to a date

		/// <summary>
		/// Writes the entries changed up to the date to an XML file; false when the data source can't.
		/// </summary>
		public virtual bool ExportToXml(TimestampArgs args, string fileName)
		{
			return false;
		}

		/// <summary>
		/// Merges the entries changed up to the date into the database; false when the data source can't.
		/// </summary>
		public virtual bool SaveToDatabase(TimestampArgs args)
		{
			return false;
		}

		#endregion

		#region Reading and deleting

		public virtual DataTable GetAllLogs()
		{
			return null;
		}

		public virtual DataTable GetConnectionLogs(Guid connectionID)
		{
			return null;
		}

		public virtual DataTable GetConnectionHistory(Guid connectionID)
		{
			return null;
		}

		public virtual DataTable GetFilteredLogs(LogFilter logFilter)
		{
			return null;
		}

		public virtual DataTable GetLogs(LogMessageCategory? category, LogMessageType? type, DateTime? startDate, DateTime? endDate, string userName, string computerName)
		{
			return null;
		}

		public virtual DataTable GetLogStatistics()
		{
			return null;
		}

		/// <summary>
		/// Sessions of an entry that are still open (log rows without an end).
		/// </summary>
		public virtual DataTable GetOpenedSessions(Guid connectionID)
		{
			DataTable logs = GetConnectionLogs(connectionID);
			if (logs == null)
			{
				return null;
			}

			DataTable opened = logs.Clone();
			foreach (DataRow row in logs.Rows)
			{
				ILogEntryData entry = new ILogEntryData(row);
				if (entry.SupportClose != false && !entry.EndDateTime.HasValue)
				{
					opened.ImportRow(row);
				}
			}

			return opened;
		}

		public virtual string GetLogDetails(Guid connectionID, int connectionRecordId)
		{
			return null;
		}

		public virtual string[] GetUserNames()
		{
			return new string[0];
		}

		public virtual string[] GetMachineNames()
		{
			return new string[0];
		}

		public virtual string[] GetGroupNames()
		{
			return new string[0];
		}

		public virtual void DeleteLogs()
		{
		}

		public virtual void DeleteLogs(Guid connectionID)
		{
		}

		public virtual void DeleteLogs(Guid connectionID, int connectionRecordId)
		{
		}

		/// <summary>
		/// Deletes the log rows of a date range; false when the log can't delete rows.
		/// </summary>
		public virtual bool DeleteLogs(TimestampArgs args)
		{
			return false;
		}

		/// <summary>
		/// Administrator purge of the log rows of a date range.
		/// </summary>
		public virtual void PurgeLogs(TimestampArgs args, string parameter)
		{
			DeleteLogs(args);
		}

		#endregion
	}
}

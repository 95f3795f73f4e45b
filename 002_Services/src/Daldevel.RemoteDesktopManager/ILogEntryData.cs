using System;
using System.Data;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// One row of an activity log (a logged session or message), read from a log table row or filled by the caller.
	/// </summary>
	public class ILogEntryData
	{
		#region Column names

		public const string IDColumn = "ID";
		public const string LogIDColumn = "ConnectionLogID";
		public const string ConnectionIDColumn = "ConnectionID";
		public const string MessageTypeColumn = "MessageType";
		public const string MessageColumn = "Message";
		public const string CommentColumn = "Comment";
		public const string PromptColumn = "Prompt";
		public const string ClosePromptColumn = "ClosePrompt";
		public const string DataColumn = "Data";
		public const string OpenModeColumn = "OpenMode";
		public const string CloseModeColumn = "CloseMode";
		public const string CostColumn = "Cost";
		public const string StatusColumn = "Status";
		public const string StartDateTimeColumn = "StartDateTime";
		public const string MaxStartDateTimeColumn = "MaxStartDateTime";
		public const string EndDateTimeColumn = "EndDateTime";
		public const string ConnectionLostDateTimeColumn = "ConnectionLostDateTime";
		public const string MaxConnectionLostDateTimeColumn = "MaxConnectionLostDateTime";
		public const string ActivityDurationColumn = "ActivityDuration";
		public const string SupportCloseColumn = "SupportClose";
		public const string IsEmbeddedColumn = "IsEmbedded";
		public const string UserNameColumn = "UserName";
		public const string MachineNameColumn = "MachineName";
		public const string ConnectionNameColumn = "ConnectionName";
		public const string ConnectionTypeNameColumn = "ConnectionTypeName";
		public const string GroupNameColumn = "GroupName";
		public const string HostNameColumn = "HostName";

		#endregion

		public ILogEntryData()
		{
		}

		/// <summary>
		/// Reads the values of a log table row; columns the table does not have stay empty.
		/// </summary>
		public ILogEntryData(DataRow row)
		{
			if (row == null)
			{
				return;
			}

			Row = row;
			ID = GetGuid(row, IDColumn) ?? Guid.Empty;
			ConnectionLogInt = GetInt(row, LogIDColumn);
			ConnectionID = GetGuid(row, ConnectionIDColumn);
			MessageType = GetInt(row, MessageTypeColumn);
			Message = GetString(row, MessageColumn);
			Comment = GetString(row, CommentColumn);
			Prompt = GetString(row, PromptColumn);
			ClosePrompt = GetString(row, ClosePromptColumn);
			Data = GetString(row, DataColumn);
			OpenMode = GetInt(row, OpenModeColumn);
			CloseMode = GetInt(row, CloseModeColumn);
			Cost = GetInt(row, CostColumn);
			Status = GetInt(row, StatusColumn);
			StartDateTime = GetDate(row, StartDateTimeColumn);
			MaxStartDateUniversalTime = GetDate(row, MaxStartDateTimeColumn) ?? StartDateTime;
			EndDateTime = GetDate(row, EndDateTimeColumn);
			ConnectionLostUniversalTime = GetDate(row, ConnectionLostDateTimeColumn);
			MaxConnectionLostUniversalTime = GetDate(row, MaxConnectionLostDateTimeColumn) ?? ConnectionLostUniversalTime;
			ActivityDuration = GetInt(row, ActivityDurationColumn);
			SupportClose = GetBool(row, SupportCloseColumn);
			IsEmbedded = GetBool(row, IsEmbeddedColumn);
			UserName = GetString(row, UserNameColumn);
			MachineName = GetString(row, MachineNameColumn);
			ConnectionName = GetString(row, ConnectionNameColumn);
			ConnectionTypeName = GetString(row, ConnectionTypeNameColumn);
			GroupName = GetString(row, GroupNameColumn);
			HostName = GetString(row, HostNameColumn);
		}

		#region Properties

		/// <summary>
		/// The row the values were read from (null when built by code).
		/// </summary>
		public DataRow Row { get; private set; }

		public Guid ID { get; set; }

		public Guid Id
		{
			get { return ID; }
		}

		/// <summary>
		/// Sequential number of the log row.
		/// </summary>
		public int? ConnectionLogInt { get; set; }

		public string ConnectionLogIdString
		{
			get
			{
				return ConnectionLogInt.HasValue ? ConnectionLogInt.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
			}
		}

		public Guid? ConnectionID { get; set; }

		public int? MessageType { get; set; }

		public string Message { get; set; }

		public string Comment { get; set; }

		public string Prompt { get; set; }

		public string ClosePrompt { get; set; }

		public string Data { get; set; }

		public int? OpenMode { get; set; }

		public int? CloseMode { get; set; }

		public int? Cost { get; set; }

		public int? Status { get; set; }

		/// <summary>
		/// Start of the session, in universal time.
		/// </summary>
		public DateTime? StartDateTime { get; set; }

		public DateTime? StartDateUniversalTime
		{
			get { return StartDateTime; }
		}

		/// <summary>
		/// Latest start of the sessions grouped in the row (the start itself for a single session), in universal time.
		/// </summary>
		public DateTime? MaxStartDateUniversalTime { get; set; }

		public DateTime? EndDateTime { get; set; }

		/// <summary>
		/// When the session was last seen alive, in universal time.
		/// </summary>
		public DateTime? ConnectionLostUniversalTime { get; set; }

		public DateTime? MaxConnectionLostUniversalTime { get; set; }

		/// <summary>
		/// Seconds the session was active.
		/// </summary>
		public int? ActivityDuration { get; set; }

		public bool? SupportClose { get; set; }

		public bool? IsEmbedded { get; set; }

		public string UserName { get; set; }

		public string MachineName { get; set; }

		public string ConnectionName { get; set; }

		public string ConnectionTypeName { get; set; }

		public string GroupName { get; set; }

		public string HostName { get; set; }

		/// <summary>
		/// Length of the session as text (h:mm:ss): the active time when known, else end minus start.
		/// </summary>
		public string DurationString
		{
			get
			{
				TimeSpan? duration = null;
				if (ActivityDuration.HasValue && ActivityDuration.Value > 0)
				{
					duration = TimeSpan.FromSeconds(ActivityDuration.Value);
				}
				else if (StartDateTime.HasValue && EndDateTime.HasValue && EndDateTime.Value >= StartDateTime.Value)
				{
					duration = EndDateTime.Value - StartDateTime.Value;
				}

				if (!duration.HasValue)
				{
					return string.Empty;
				}

				TimeSpan value = duration.Value;
				return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", (int)value.TotalHours, value.Minutes, value.Seconds);
			}
		}

		#endregion

		#region Row readers

		private static object GetValue(DataRow row, string column)
		{
			if (row.Table == null || !row.Table.Columns.Contains(column) || row.RowState == DataRowState.Deleted)
			{
				return null;
			}

			object value = row[column];
			return value == DBNull.Value ? null : value;
		}

		private static string GetString(DataRow row, string column)
		{
			object value = GetValue(row, column);
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static int? GetInt(DataRow row, string column)
		{
			object value = GetValue(row, column);
			if (value == null)
			{
				return null;
			}

			int result;
			if (value is IConvertible && int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			return null;
		}

		private static bool? GetBool(DataRow row, string column)
		{
			object value = GetValue(row, column);
			if (value == null)
			{
				return null;
			}

			if (value is bool)
			{
				return (bool)value;
			}

			int? number = GetInt(row, column);
			if (number.HasValue)
			{
				return number.Value != 0;
			}

			bool result;
			return bool.TryParse(value.ToString(), out result) ? result : (bool?)null;
		}

		private static Guid? GetGuid(DataRow row, string column)
		{
			object value = GetValue(row, column);
			if (value == null)
			{
				return null;
			}

			if (value is Guid)
			{
				return (Guid)value;
			}

			Guid result;
			return Guid.TryParse(value.ToString(), out result) ? result : (Guid?)null;
		}

		private static DateTime? GetDate(DataRow row, string column)
		{
			object value = GetValue(row, column);
			if (value == null)
			{
				return null;
			}

			if (value is DateTime)
			{
				return (DateTime)value;
			}

			DateTime result;
			return DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result) ? result : (DateTime?)null;
		}

		#endregion
	}
}

using System;
using System.Data;
using System.IO;
using System.Xml;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// The activity log of a Remote Desktop Manager Online data source: the records are written to and read from the
	/// online service through the data source's client. Logging also needs the data source to allow it
	/// (<see cref="DataSourceAllowConnectionLogs"/>, from the online data source information).
	/// </summary>
	public class RdmoConnectionLog : DataSourceBase2
	{
		/// <summary>
		/// Whether the online data source allows connection logs (its subscription and settings).
		/// </summary>
		public bool DataSourceAllowConnectionLogs { get; set; }

		public override bool IsEnabled
		{
			get { return DataSourceAllowConnectionLogs && Client != null; }
		}

		public override bool SupportsFiltering
		{
			get { return true; }
		}

		public override bool SupportsSecurityGroups
		{
			get { return true; }
		}

		public override bool SupportsClearing
		{
			get { return true; }
		}

		protected RDMOConnectionDataSource ConnectionDataSource
		{
			get { return Parent as RDMOConnectionDataSource; }
		}

		private IRDMOClient Client
		{
			get { return ConnectionDataSource == null ? null : ConnectionDataSource.Client; }
		}

		#region Writing

		protected override void WriteLogEntry(IConnectionResultEvent recordItem)
		{
			if (OfflineManager.IsOnlineRequested || recordItem == null || !IsEnabled)
			{
				return;
			}

			RDMOLogEntry entry = CreateEntry(recordItem, ConnectionLogMessage.OpeningConnection);
			if (recordItem.ResultID.HasValue)
			{
				entry.ID = recordItem.ResultID.Value;
			}

			entry.Prompt = recordItem.Prompt;
			entry.SupportClose = recordItem.SupportClose;
			entry.IsEmbedded = recordItem.IsEmbedded;
			entry.OpenMode = (int)recordItem.OpenConnectionMode;
			Client.AddLogEntry(entry);
		}

		protected override void WriteLogEntry(IConnectionStartEvent recordItem)
		{
			if (OfflineManager.IsOnlineRequested || recordItem == null || !IsEnabled)
			{
				return;
			}

			Client.AddLogEntry(CreateEntry(recordItem, ConnectionLogMessage.OpeningConnection));
		}

		protected override void WriteLogEntry(IConnectionStopEvent recordItem)
		{
			if (OfflineManager.IsOnlineRequested || recordItem == null || !IsEnabled)
			{
				return;
			}

			Client.AddLogEntry(CreateEntry(recordItem, ConnectionLogMessage.OpeningError));
		}

		protected override void WriteLogEntry(IConnectionEvent connection, ConnectionLogMessage messageType)
		{
			if (OfflineManager.IsOnlineRequested || connection == null || !IsEnabled)
			{
				return;
			}

			Client.AddLogEntry(CreateEntry(connection, messageType));
		}

		public override void CloseLogEntry(ILogEndEvent recordItem)
		{
			if (OfflineManager.IsOnlineRequested || recordItem == null || !IsEnabled)
			{
				return;
			}

			Guid id;
			if (!Guid.TryParse(recordItem.ResultID, out id))
			{
				return;
			}

			Client.UpdateLogEntry4(id, recordItem.EndDateTime, recordItem.ClosePrompt);
		}

		public override void SaveLogEntry(ILogEntryData recordItem)
		{
			if (recordItem == null || !IsEnabled)
			{
				return;
			}

			Client.AddLogEntry(RdmoMapper.ToLogEntry(recordItem));
		}

		private RDMOLogEntry CreateEntry(IConnectionEvent connectionEvent, ConnectionLogMessage messageType)
		{
			Connection connection = connectionEvent.Connection;
			var entry = new RDMOLogEntry
			{
				ID = Guid.NewGuid(),
				UserName = SecurityContext.WindowsUserName,
				MachineName = Environment.MachineName,
				Message = connectionEvent.Message,
				Comment = connectionEvent.Comment,
				MessageType = messageType,
				StartDateTime = connectionEvent.StartDateTime,
				EndDateTime = connectionEvent.EndDateTime
			};

			if (connection != null)
			{
				entry.ConnectionID = connection.ID;
				entry.ConnectionName = connection.Name;
				entry.ConnectionTypeName = connection.ConnectionTypeName;
				entry.GroupName = connection.GroupMain;
				entry.HostName = connection.Host;
				entry.SecurityGoup = GetGroupSecurityString(connection) as string;
			}

			return entry;
		}

		#endregion

		#region Reading and deleting

		public override DataTable GetConnectionLogs(Guid connectionID)
		{
			return GetFilteredLogs(new RDMOLogFilter { ConnectionId = connectionID });
		}

		public override DataTable GetAllLogs()
		{
			return GetFilteredLogs(new RDMOLogFilter());
		}

		public override DataTable GetFilteredLogs(LogFilter logFilter)
		{
			if (logFilter == null)
			{
				return null;
			}

			return GetFilteredLogs(new RDMOLogFilter
			{
				ConnectionId = logFilter.ConnectionID,
				StartDate = logFilter.StartDate,
				EndDate = logFilter.EndDate,
				StartDateUTC = logFilter.StartDateUTC,
				EndDateUTC = logFilter.EndDateUTC,
				LoggedUserName = logFilter.LoggedUserName,
				MachineName = logFilter.MachineName,
				UserName = logFilter.UserName,
				GroupName = logFilter.GroupName,
				Message = logFilter.Message,
				Comment = logFilter.Comment,
				Prompt = logFilter.Prompt
			});
		}

		public override DataTable GetConnectionHistory(Guid connectionID)
		{
			if (OfflineManager.IsOnlineRequested || Client == null)
			{
				return null;
			}

			return Client.GetHistory(connectionID);
		}

		public override string GetLogDetails(Guid connectionID, int connectionRecordId)
		{
			if (OfflineManager.IsOnlineRequested || Client == null)
			{
				return null;
			}

			return Client.GetHistoryData(connectionID, connectionRecordId);
		}

		public override string[] GetUserNames()
		{
			return Client == null ? new string[0] : Client.GetUserNames();
		}

		public override string[] GetMachineNames()
		{
			return Client == null ? new string[0] : Client.GetMachineNames();
		}

		public override string[] GetGroupNames()
		{
			return Client == null ? new string[0] : Client.GetGroupNames();
		}

		public override void DeleteLogs()
		{
			DeleteHistory(null, null);
		}

		public override void DeleteLogs(Guid connectionID)
		{
			DeleteHistory(connectionID, null);
		}

		public override void DeleteLogs(Guid connectionID, int connectionRecordId)
		{
			DeleteHistory(connectionID, connectionRecordId);
		}

		private void DeleteHistory(Guid? connectionID, int? historyID)
		{
			if (OfflineManager.IsOnlineRequested || Client == null)
			{
				return;
			}

			Client.DeleteHistory(connectionID, historyID, null);
		}

		/// <summary>
		/// The log records matching a filter, read from the XML table the service returns.
		/// </summary>
		private DataTable GetFilteredLogs(RDMOLogFilter filter)
		{
			if (OfflineManager.IsOnlineRequested || Client == null)
			{
				return null;
			}

			RDMOLogEntries entries = Client.GetLogEntries(filter);
			var logs = new DataTable();
			if (entries != null && !string.IsNullOrEmpty(entries.Data))
			{
				logs.ReadXml(XmlReader.Create(new StringReader(entries.Data), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
			}

			return logs;
		}

		#endregion
	}
}

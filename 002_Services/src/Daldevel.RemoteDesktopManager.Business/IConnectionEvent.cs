using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An activity-log event about an entry of a data source (base of every logged event).
	/// </summary>
	public class IConnectionEvent : ILogEventInfo
	{
		public IConnectionEvent()
		{
			StartDateTime = DateTime.Now;
			StartDateTimeUtc = DateTime.UtcNow;
		}

		public IConnectionEvent(Connection connection, string message, string comment)
			: this(connection, ConnectionHelper.CurrentDataSourceId, message, comment)
		{
		}

		public IConnectionEvent(Connection connection, string dataSourceID)
			: this(connection, dataSourceID, null, null)
		{
		}

		public IConnectionEvent(Connection connection, string dataSourceID, string message, string comment)
			: this()
		{
			Connection = connection;
			DataSourceID = dataSourceID;
			Message = message;
			Comment = comment;
		}

		public Connection Connection { get; set; }

		/// <summary>
		/// ID of the data source the entry belongs to (Guid as text).
		/// </summary>
		public string DataSourceID { get; set; }

		public string Message { get; set; }

		public string Comment { get; set; }

		public DateTime StartDateTime { get; set; }

		public DateTime StartDateTimeUtc { get; set; }

		public DateTime? EndDateTime { get; set; }

		public DateTime? EndDateTimeUtc { get; set; }
	}
}

using System;
using System.Xml.Serialization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An activity-log event recorded while offline (saved in an encrypted file of the offline folder)
	/// and written to the data source log when it is online again.
	/// </summary>
	[Serializable]
	public class OfflineData
	{
		public OfflineData()
		{
		}

		public OfflineData(LogConnectionInfoType logType)
		{
			LogType = logType;
		}

		public LogConnectionInfoType LogType { get; set; }

		public string DataSourceID { get; set; }

		/// <summary>
		/// ID (Guid as text) of the entry the event is about.
		/// </summary>
		public string ConnectionID { get; set; }

		[XmlIgnore]
		public Connection Connection
		{
			get
			{
				if (string.IsNullOrEmpty(ConnectionID))
				{
					return null;
				}

				return ConnectionHelper.FindConnectionById(ConnectionID);
			}
		}

		public string Message { get; set; }

		public string Comment { get; set; }

		public string Prompt { get; set; }

		public string ClosePrompt { get; set; }

		/// <summary>
		/// ID (Guid as text) of the opening event a closing event refers to.
		/// </summary>
		public string ResultID { get; set; }

		[XmlIgnore]
		public Guid? ResultIDAsGuid
		{
			get
			{
				Guid id;
				return Guid.TryParse(ResultID, out id) ? id : (Guid?)null;
			}
		}

		public DateTime StartDateTime { get; set; }

		public DateTime StartDateTimeUtc { get; set; }

		public DateTime EndDateTime { get; set; }

		public DateTime EndDateTimeUtc { get; set; }

		/// <summary>
		/// Seconds the session was active.
		/// </summary>
		public int? ActiveTime { get; set; }

		public LogConnectionClosedMode CloseMode { get; set; }

		public OpenConnectionMode OpenConnectionMode { get; set; }

		public bool IsEmbedded { get; set; }

		public bool SupportClose { get; set; }
	}
}

using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// An administration message of the activity log (user, role, group, repository changes...), not tied to an entry.
	/// </summary>
	public class LogMessage : ILogEventInfo
	{
		public LogMessage(string dataSource, ConnectionLogMessage messageType, string name, string subject)
		{
			DataSource = dataSource;
			MessageType = messageType;
			Name = name;
			Subject = subject;
			StartDateTime = DateTime.Now;
			StartDateTimeUtc = DateTime.UtcNow;
		}

		/// <summary>
		/// The data source (ID or name) the message is about.
		/// </summary>
		public string DataSource { get; private set; }

		public ConnectionLogMessage MessageType { get; private set; }

		/// <summary>
		/// Name of the object (user, role, group, repository) the message is about.
		/// </summary>
		public string Name { get; private set; }

		public string Subject { get; private set; }

		public DateTime StartDateTime { get; private set; }

		public DateTime StartDateTimeUtc { get; private set; }

		public string Message
		{
			get
			{
				return string.IsNullOrEmpty(Name) ? MessageType.ToString() : MessageType + ": " + Name;
			}
		}

		public string Comment
		{
			get { return Subject; }
		}

		public DateTime? EndDateTime
		{
			get { return StartDateTime; }
		}
	}
}

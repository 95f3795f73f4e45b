using System;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when a session opened by an <see cref="IConnectionResultEvent"/> is closed.
	/// </summary>
	public class ILogEndEvent : IConnectionEvent
	{
		public ILogEndEvent(string resultID, string dataSourceID, Connection connection, string closePrompt, int? activeTime)
			: base(connection, dataSourceID)
		{
			ResultID = resultID;
			ClosePrompt = closePrompt;
			ActiveTime = activeTime.GetValueOrDefault();
			EndDateTime = DateTime.Now;
			EndDateTimeUtc = DateTime.UtcNow;
		}

		/// <summary>
		/// ID (Guid as text) of the opening event this event closes.
		/// </summary>
		public string ResultID { get; set; }

		/// <summary>
		/// Comment typed by the user when the session was closed.
		/// </summary>
		public string ClosePrompt { get; set; }

		/// <summary>
		/// Seconds the session was active.
		/// </summary>
		public int ActiveTime { get; set; }

		public LogConnectionClosedMode CloseMode { get; set; }

		/// <summary>
		/// End of the session (always known for an end event).
		/// </summary>
		public new DateTime EndDateTime
		{
			get { return base.EndDateTime ?? StartDateTime; }
			set { base.EndDateTime = value; }
		}

		public new DateTime EndDateTimeUtc
		{
			get { return base.EndDateTimeUtc ?? StartDateTimeUtc; }
			set { base.EndDateTimeUtc = value; }
		}

		/// <summary>
		/// The end of the session as a log entry, to update the entry written when it was opened.
		/// </summary>
		public RDMOLogEntry ToLogEntryEndInfo()
		{
			Guid id;
			RDMOLogEntry entry = new RDMOLogEntry();
			if (Guid.TryParse(ResultID, out id))
			{
				entry.ID = id;
			}
			entry.EndDateTime = EndDateTime;
			entry.ClosePrompt = ClosePrompt;
			entry.ActivityDuration = ActiveTime;
			entry.CloseMode = (int)CloseMode;
			return entry;
		}
	}
}

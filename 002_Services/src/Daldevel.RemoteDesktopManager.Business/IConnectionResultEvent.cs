using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is opened (or viewed): the start of a logged session, closed later by an <see cref="ILogEndEvent"/> with the same result ID.
	/// </summary>
	public class IConnectionResultEvent : IConnectionEvent
	{
		public IConnectionResultEvent(Connection connection, string dataSourceID, string message, string hostUserName, Guid? resultID)
			: base(connection, dataSourceID, message, null)
		{
			HostUserName = hostUserName;
			ResultID = resultID;
			SupportClose = true;
		}

		public string HostUserName { get; set; }

		public Guid? ResultID { get; set; }

		public string Prompt { get; set; }

		public bool SupportClose { get; set; }

		public bool IsEmbedded { get; set; }

		public OpenConnectionMode OpenConnectionMode { get; set; }
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One saved version of an entry.
	/// </summary>
	[Serializable]
	public class ConnectionHistoryEntity
	{
		public int ID { get; set; }

		public Guid ConnectionID { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public int ConnectionType { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedUserName { get; set; }

		public string ModifiedLoggedUserName { get; set; }

		public string ModifiedMachineName { get; set; }
	}
}

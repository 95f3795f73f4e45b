using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One saved version of a security group.
	/// </summary>
	[Serializable]
	public class GroupInfoHistoryEntity
	{
		public int ID { get; set; }

		public Guid GroupInfoID { get; set; }

		public string Name { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedUserName { get; set; }

		public string ModifiedLoggedUserName { get; set; }
	}
}

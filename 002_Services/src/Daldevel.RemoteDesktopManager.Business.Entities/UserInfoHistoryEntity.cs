using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One saved version of a user.
	/// </summary>
	[Serializable]
	public class UserInfoHistoryEntity
	{
		public int ID { get; set; }

		public Guid UserInfoID { get; set; }

		public string Name { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedUserName { get; set; }

		public string ModifiedLoggedUserName { get; set; }
	}
}

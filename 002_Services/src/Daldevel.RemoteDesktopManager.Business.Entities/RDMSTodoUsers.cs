using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A to-do assignment sent to a Remote Desktop Manager Server (named like the assignment columns of its to-do table).
	/// </summary>
	[Serializable]
	public class RDMSTodoUsers
	{
		public Guid TodoUsersID { get; set; }

		public Guid TodoUsersTodoID { get; set; }

		public Guid TodoUsersConnectionID { get; set; }

		public Guid? TodoUsersUserInfoID { get; set; }

		public string TodoUsersComment { get; set; }

		public int TodoUsersStatus { get; set; }

		public TodoUsersEntity TodoUsersEntity()
		{
			return new TodoUsersEntity
			{
				ID = TodoUsersID,
				TodoID = TodoUsersTodoID,
				ConnectionID = TodoUsersConnectionID,
				UserInfoID = TodoUsersUserInfoID,
				Comment = TodoUsersComment,
				Status = TodoUsersStatus
			};
		}
	}
}

using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A to-do given to a user, with its state and the user's comment; read from a to-do table row
	/// (the assignment columns are prefixed with TodoUsers).
	/// </summary>
	[Serializable]
	public class TodoAssignment
	{
		public TodoAssignment()
		{
			ID = Guid.NewGuid();
			CreationTime = DateTime.Now;
		}

		public TodoAssignment(DataRow row)
		{
			ID = EntityRowReader.Get<Guid>(row, "TodoUsersID");
			TodoID = EntityRowReader.Get<Guid>(row, "TodoUsersTodoID");
			ConnectionID = EntityRowReader.Get<Guid>(row, "TodoUsersConnectionID");
			UserInfoID = EntityRowReader.Get<Guid?>(row, "TodoUsersUserInfoID");
			Comment = EntityRowReader.Get<string>(row, "TodoUsersComment");
			Status = EntityRowReader.Get<int>(row, "TodoUsersStatus");
			CreationTime = EntityRowReader.Get<DateTime>(row, "TodoUsersCreationTime");
			UpdateTime = EntityRowReader.Get<DateTime?>(row, "TodoUsersUpdateTime");
		}

		public Guid ID { get; set; }

		public Guid TodoID { get; set; }

		public Guid ConnectionID { get; set; }

		public Guid? UserInfoID { get; set; }

		public string Comment { get; set; }

		public int Status { get; set; }

		public DateTime CreationTime { get; set; }

		public DateTime? UpdateTime { get; set; }
	}
}

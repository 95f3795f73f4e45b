using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A to-do item sent to a Remote Desktop Manager Server.
	/// </summary>
	[Serializable]
	public class RDMSTodo
	{
		public Guid ID { get; set; }

		public Guid ConnectionID { get; set; }

		public string Name { get; set; }

		public string Data { get; set; }

		public DateTime? DueDate { get; set; }

		public int Priority { get; set; }

		public Guid? PrimaryTodoUsersID { get; set; }

		/// <summary>
		/// The user saving the to-do.
		/// </summary>
		public Guid? UserInfoID { get; set; }

		public TodoEntity TodoEntity()
		{
			return new TodoEntity
			{
				ID = ID,
				ConnectionID = ConnectionID,
				Name = Name,
				Data = Data,
				DueDate = DueDate,
				Priority = Priority,
				PrimaryTodoUsersID = PrimaryTodoUsersID,
				UserInfoID = UserInfoID
			};
		}
	}
}

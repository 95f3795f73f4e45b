using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A to-do item as the server web API carries it.
	/// </summary>
	[Serializable]
	public class TodoEntity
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
	}
}

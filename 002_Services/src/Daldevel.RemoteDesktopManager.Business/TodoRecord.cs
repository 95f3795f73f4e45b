using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A to-do item of an entry: what to do, when, how urgent; read from a to-do table row.
	/// </summary>
	[Serializable]
	public class TodoRecord
	{
		public TodoRecord()
		{
			ID = Guid.NewGuid();
			CreationTime = DateTime.Now;
		}

		/// <summary>
		/// Reads the to-do part of a row of the to-do table (joined with its assignments).
		/// </summary>
		public TodoRecord(DataRow row)
		{
			ID = EntityRowReader.Get<Guid>(row, "ID");
			ConnectionID = EntityRowReader.Get<Guid>(row, "ConnectionID");
			Name = EntityRowReader.Get<string>(row, "Name");
			Description = EntityRowReader.Get<string>(row, "Description");
			Data = EntityRowReader.Get<string>(row, "Data");
			DueDate = EntityRowReader.Get<DateTime?>(row, "DueDate");
			Priority = EntityRowReader.Get<int>(row, "Priority");
			CreationTime = EntityRowReader.Get<DateTime>(row, "CreationTime");
			UpdateTime = EntityRowReader.Get<DateTime?>(row, "UpdateTime");
			OwnerID = EntityRowReader.Get<Guid?>(row, "OwnerID");
			PrimaryTodoUsersID = EntityRowReader.Get<Guid?>(row, "PrimaryTodoUsersID");
		}

		public Guid ID { get; set; }

		public Guid ConnectionID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string Data { get; set; }

		public DateTime? DueDate { get; set; }

		public int Priority { get; set; }

		public DateTime CreationTime { get; set; }

		public DateTime? UpdateTime { get; set; }

		public Guid? OwnerID { get; set; }

		/// <summary>
		/// The assignment of the user the to-do was first given to.
		/// </summary>
		public Guid? PrimaryTodoUsersID { get; set; }
	}
}

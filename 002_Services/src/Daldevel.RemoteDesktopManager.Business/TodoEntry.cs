using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A to-do item with the users it is assigned to.
	/// </summary>
	[Serializable]
	public class TodoEntry
	{
		public TodoEntry()
		{
			Assignments = new List<TodoAssignment>();
		}

		public TodoEntry(TodoRecord todo, TodoAssignment assignment)
			: this()
		{
			Todo = todo;
			if (assignment != null)
			{
				Assignments.Add(assignment);
			}
		}

		public TodoRecord Todo { get; set; }

		public List<TodoAssignment> Assignments { get; set; }
	}
}

using System;
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Storage of the to-do items of a data source. The base stores none; the data sources that keep
	/// to-do items override its members.
	/// </summary>
	public class RepositoryBase
	{
		/// <summary>
		/// The data source the to-do items belong to.
		/// </summary>
		public DataSource2 Parent { get; set; }

		public virtual bool SupportsTodos
		{
			get { return IsEnabled; }
		}

		public virtual bool IsEnabled
		{
			get { return false; }
		}

		/// <summary>
		/// Removes the to-do items of an entry that is being deleted, in the transaction of the deletion.
		/// </summary>
		public void DeleteConnectionTodos(Connection connection, IDbTransaction transaction)
		{
			if (connection == null)
			{
				return;
			}

			SaveConnectionTodos(connection, transaction);
		}

		/// <summary>
		/// Writes the to-do state of an entry that is being deleted (nothing to do for the base).
		/// </summary>
		public virtual void SaveConnectionTodos(Connection connection, IDbTransaction transaction)
		{
			DeleteByConnection(connection, transaction);
		}

		public virtual void DeleteByConnection(Connection connection, IDbTransaction transaction)
		{
		}

		public virtual List<TodoEntry> GetTodos(TodoFilter filter)
		{
			return LoadTodos(filter);
		}

		public virtual List<TodoEntry> LoadTodos(TodoFilter filter)
		{
			return new List<TodoEntry>();
		}

		public virtual void SaveTodo(TodoRecord todo)
		{
		}

		public virtual void SaveTodoUsers(TodoAssignment assignment)
		{
			SaveAssignment(assignment);
		}

		public virtual void SaveAssignment(TodoAssignment assignment)
		{
		}

		public virtual bool TodoExists(Guid id)
		{
			return false;
		}

		public virtual bool AssignmentExists(Guid id)
		{
			return false;
		}
	}
}

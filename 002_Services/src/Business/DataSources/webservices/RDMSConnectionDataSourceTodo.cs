using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using System.Data;
using Daldevel.Utils;

namespace App.Connections
{
    public class RdmsTodoDataSource : RepositoryBase
    {
        public override bool SupportsTodos
        {
            get { return true; }
        }

        /// <summary>
        /// Parent must be an RDMSConnectionDataSource; otherwise the as cast gives null and each
        /// use of Client below throws.
        /// </summary>
        protected RDMSConnectionDataSource ConnectionDataSource
        {
            get { return Parent as RDMSConnectionDataSource; }
        }

        public override void SaveConnectionTodos(Connection con, IDbTransaction tran)
        {
        }

        public override List<TodoEntry> GetTodos(TodoFilter proxy)
        {
            // A null filter yields null rather than an empty list, as does a null table from the
            // service.
            if (proxy == null)
                return null;


            RDMSTodoFilter filter = new RDMSTodoFilter();
            filter.TodoID = proxy.TodoID;
            filter.ConnectionID = proxy.ConnectionID;
            filter.UserInfoIDs = proxy.UserInfoID;
            filter.DueStartDateTime = proxy.DueStartDateTime;
            filter.DueEndDateTime = proxy.DueEndDateTime;
            filter.CreationStartDateTime = proxy.CreationStartDateTime;
            filter.CreationEndDateTime = proxy.CreationEndDateTime;
            filter.Active = proxy.Active;

            // Status values are sent as ints; a null or empty Status leaves the filter's status
            // unset.
            if (!ArrayUtils.IsNullOrEmpty(proxy.Status))
                filter.Status = proxy.Status.Cast<int>().ToArray();

            DataTable table = ConnectionDataSource.Client.GetTodo(filter);
            if (table == null)
                return null;

            Dictionary<Guid, TodoEntry> items = new Dictionary<Guid, TodoEntry>();

            foreach (DataRow row in table.Rows)
            {
                TodoRecord todo = new TodoRecord(row);
                TodoAssignment users = new TodoAssignment(row);

                if (items.ContainsKey(todo.ID))
                {
                    TodoEntry item = items[todo.ID];
                    item.Assignments.Add(users);
                    continue;
                }

                TodoEntry entityItem = new TodoEntry(todo, users);
                items.Add(todo.ID, entityItem);
            }

            return items.Values.ToList();
        }

        public override void SaveTodo(TodoRecord todo)
        {
            if (todo == null)
                return;

            RDMSTodo entity = new RDMSTodo();
            entity.ConnectionID = todo.ConnectionID;
            entity.Data = todo.Data;
            entity.DueDate = todo.DueDate;
            entity.ID = todo.ID;
            entity.Name = todo.Name;
            entity.PrimaryTodoUsersID = todo.PrimaryTodoUsersID;
            entity.Priority = todo.Priority;
            // The owner is taken from the current security context, not from the record.
            entity.UserInfoID = SecurityContext.UserInfoID;

            SaveResult result = ConnectionDataSource.Client.SaveTodo(entity);
            // A failure is only shown to the user as the string table message followed by the
            // result; the caller gets no signal.
            if (result != SaveResult.Saved)
            {
                AppServices.Dialogs.ShowError(string.Concat(StringTable.ReadString(527283), result), false);
            }
        }

        public override void SaveTodoUsers(TodoAssignment todoUsers)
        {
            if(todoUsers == null)
                return;

            RDMSTodoUsers entity = new RDMSTodoUsers();
            entity.TodoUsersComment = todoUsers.Comment;
            entity.TodoUsersConnectionID = todoUsers.ConnectionID;
            entity.TodoUsersID = todoUsers.ID;
            entity.TodoUsersStatus = todoUsers.Status;
            entity.TodoUsersTodoID = todoUsers.TodoID;
            entity.TodoUsersUserInfoID = todoUsers.UserInfoID;

            SaveResult result = ConnectionDataSource.Client.SaveTodoUsers(entity);
            if (result != SaveResult.Saved)
            {
                AppServices.Dialogs.ShowError(string.Concat(StringTable.ReadString(527360), result), false);
            }
        }
    }
}

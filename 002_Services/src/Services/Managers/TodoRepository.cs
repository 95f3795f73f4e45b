using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public abstract class TodoRepository : RepositoryBase
    {
        /// <summary>
        /// The answer is fixed, so this repository is enabled whatever the database state.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The cast with as yields null when Parent is not a DatabaseDataSource, and every method
        /// below would then fail with a NullReferenceException on its first use of Database.
        /// </summary>
        protected DatabaseDataSource Database
        {
            get { return Parent as DatabaseDataSource; }
        }

        /// <summary>
        /// Both statements take the same connection ID and run in the given transaction, so they
        /// commit or roll back together. Each command gets its own parameter array because an
        /// ADO.NET parameter object can belong to only one command's collection at a time.
        /// </summary>
        public override void DeleteByConnection(Connection entry, System.Data.IDbTransaction transaction)
        {
            IDbDataParameter[] parameters = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(entry.ID)) };
            IDbDataParameter[] parameters2 = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(entry.ID)) };
            int resultInformation = Database.ExecuteNonQuery(StringTable.ReadString(223686), transaction, parameters, -1);
            int resultStatus = Database.ExecuteNonQuery(StringTable.ReadString(223789), transaction, parameters2, -1);
        }

        /// <summary>
        /// Returns null when the filter is null and when the query throws, and an empty list when
        /// no rows match, so callers must handle both outcomes. Each filter field that is set adds
        /// one or more parameters plus one condition string. Unset fields add nothing.
        /// </summary>
        public override List<TodoEntry> LoadTodos(TodoFilter parameter)
        {
            if (parameter == null)
            {
                return null;
            }
            
            List<IDbDataParameter> parameters = new List<IDbDataParameter>();
            
            List<string> filters = new List<string>();

            if (parameter.TodoID.HasValue)
            {
                parameters.Add(Database.CreateParameter(StringTable.ReadString(223864), Database.ToDbValue(parameter.TodoID)));
                filters.Add(StringTable.ReadString(223879));
            }


            if (parameter.ConnectionID.HasValue)
            {
                parameters.Add(Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(parameter.ConnectionID)));
                filters.Add(StringTable.ReadString(223900));
            }

            // A multi-value filter gets numbered parameters. For three user IDs the names are the
            // StringTable prefix plus 0, 1 and 2. filterListID joins their actual ParameterName
            // values with a separator, giving name0, separator, name1, separator, name2.
            if (!ArrayUtils.IsNullOrEmpty(parameter.UserInfoID))
            {
                int parameterCount = 0;
                string filterListID = null;
                parameter.UserInfoID.ForEach(x =>
                {
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(593719) + parameterCount.ToString(), Database.ToDbValue(x)));
                    parameterCount += 1;
                    // The null check keeps the separator from being placed before the first name.
                    // Later entries append the separator and then the newest parameter's name.
                    filterListID = (filterListID == null ? string.Empty : filterListID + StringTable.ReadString(56572)) + parameters[parameters.Count - 1].ParameterName;
                });

                // With exactly one value a fixed condition string is used and filterListID goes
                // unused. Otherwise the joined name list is wrapped between two StringTable
                // fragments.
                if (parameter.UserInfoID.Length == 1)
                {
                    filters.Add(StringTable.ReadString(223937));
                }
                else
                {
                    filters.Add(StringTable.ReadString(223988) + filterListID + StringTable.ReadString(224041));
                }
            }

            if (!ArrayUtils.IsNullOrEmpty(parameter.Status))
            {
                int parameterCount = 0;
                string filterListStatus = null;
                // Same numbering scheme as the user IDs, except the status value is passed
                // straight to CreateParameter without ToDbValue.
                parameter.Status.ForEach(x =>
                {
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(226336) + parameterCount.ToString(), x));
                    parameterCount += 1;
                    filterListStatus = (filterListStatus == null ? string.Empty : filterListStatus + StringTable.ReadString(56572)) + parameters[parameters.Count - 1].ParameterName;
                });

                if (parameter.Status.Length == 1)
                {
                    filters.Add(StringTable.ReadString(224048));
                }
                else
                {
                    filters.Add(StringTable.ReadString(224091) + filterListStatus + StringTable.ReadString(224041));
                }
            }

            // The due-date condition is added only when both ends of the range are set. A start
            // without an end, or the reverse, filters nothing.
            if (parameter.DueStartDateTime.HasValue)
            {
                if (parameter.DueEndDateTime.HasValue)
                {
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(224136), parameter.DueStartDateTime));
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(224171), parameter.DueEndDateTime));
                    filters.Add(StringTable.ReadString(224202));
                }
            }

            if (parameter.CreationStartDateTime.HasValue)
            {
                if (parameter.CreationEndDateTime.HasValue)
                {
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(224257), parameter.CreationStartDateTime));
                    parameters.Add(Database.CreateParameter(StringTable.ReadString(224302), parameter.CreationEndDateTime));
                    filters.Add(StringTable.ReadString(224343));
                }
            }

            if (parameter.Active.HasValue)
            {
                parameters.Add(Database.CreateParameter(StringTable.ReadString(224408), parameter.Active));
                filters.Add(StringTable.ReadString(224431));
            }

            // The query starts from a fixed base text. The fragment appended next goes in only
            // when at least one parameter was added, and every parameter is added together with a
            // filter, so a filterless query gets just the base text.
            StringBuilder sb = new StringBuilder(StringTable.ReadString(224460));

            if (parameters.Count > 0)
            {
                sb.AppendLine(StringTable.ReadString(224652));
            }

            // Filters are written in order. Every filter but the last is followed by a separator
            // line, and the last one by a bare newline. For three filters: f0 separator, f1
            // separator, f2 newline. A single filter gets only the newline.
            for (int indexFilter = 0; indexFilter < filters.Count; indexFilter++)
            {
                sb.Append(filters[indexFilter]);
                if (filters.Count > 1)
                {
                    if (indexFilter < filters.Count - 1)
                    {
                        sb.AppendLine(StringTable.ReadString(78273));
                        continue;
                    }
                }

                sb.AppendLine(string.Empty);
            }

            DataTable items = null;
            try
            {
                items = Database.ExecuteDataTable(sb.ToString(), parameters.ToArray());
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and items stays null, so the method
                // returns null below.
                AppServices.ErrorLogger.LogError(ex);
            }
            
            if (items == null)
            {
                return null;
            }

            Dictionary<Guid, TodoEntry> rtValue = new Dictionary<Guid, TodoEntry>();

            foreach (DataRow row in items.Rows)
            {
                TodoRecord Information = new TodoRecord(row);
                TodoAssignment Status = new TodoAssignment(row);

                if (rtValue.ContainsKey(Information.ID))
                {
                    TodoEntry IvgInformation = rtValue[Information.ID];
                    IvgInformation.Assignments.Add(Status);
                }
                else
                {
                    TodoEntry conn = new TodoEntry(Information, Status);
                    rtValue.Add(Information.ID, conn);
                }
            }

            return rtValue.Values.ToList();
        }

        /// <summary>
        /// Two round trips are made: an existence query, then an insert or an update. The current
        /// user from SecurityContext is stored on both paths. A null argument does nothing.
        /// </summary>
        public override void SaveTodo(TodoRecord tInformation)
        {
            if (tInformation == null)
            {
                return;
            }

            if (!TodoExists(tInformation.ID))
            {
                // CreationTime is stamped here on the record itself, so the caller's object shows
                // the stored value after the call.
                tInformation.CreationTime = DateTime.Now;
                IDbDataParameter[] parameters = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(tInformation.ID)), Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(tInformation.ConnectionID)), Database.CreateParameter(StringTable.ReadString(84653), tInformation.CreationTime), Database.CreateParameter(StringTable.ReadString(224667), tInformation.DueDate), Database.CreateParameter(StringTable.ReadString(79751), tInformation.Name), Database.CreateParameter(StringTable.ReadString(224684), tInformation.Priority), Database.CreateParameter(StringTable.ReadString(79167), tInformation.Description), Database.CreateParameter(StringTable.ReadString(83051), Database.ToDbValue(SecurityContext.UserInfoID)), Database.CreateParameter(StringTable.ReadString(78847), tInformation.UpdateTime), Database.CreateParameter(StringTable.ReadString(224703), Database.ToDbValue(tInformation.OwnerID))};
                int result = Database.ExecuteNonQuery(StringTable.ReadString(224742), parameters);
                
                // Any affected-row count other than 1 is only logged, and no exception reaches the
                // caller.
                if (result != 1)
                {
                    ConnectionLogHelper.LogError(string.Format(StringTable.ReadString(225526), result));
                }
            }
            else
            {
                // The update path stamps UpdateTime and leaves CreationTime out of its parameter
                // list, so the stored creation time is not sent again.
                tInformation.UpdateTime = DateTime.Now;

                IDbDataParameter[] parameters = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(126896), Database.ToDbValue(tInformation.ConnectionID)), Database.CreateParameter(StringTable.ReadString(224667), tInformation.DueDate), Database.CreateParameter(StringTable.ReadString(79751), tInformation.Name), Database.CreateParameter(StringTable.ReadString(224684), tInformation.Priority), Database.CreateParameter(StringTable.ReadString(79167), tInformation.Description), Database.CreateParameter(StringTable.ReadString(83051), Database.ToDbValue(SecurityContext.UserInfoID)), Database.CreateParameter(StringTable.ReadString(78847), tInformation.UpdateTime), Database.CreateParameter(StringTable.ReadString(224703), Database.ToDbValue(tInformation.OwnerID)), Database.CreateParameter(StringTable.ReadString(78956), Database.ToDbValue(tInformation.ID))};
                int no = Database.ExecuteNonQuery(StringTable.ReadString(225656), parameters);

                if (no != 1)
                {
                    ConnectionLogHelper.LogError(string.Format(StringTable.ReadString(226068), no));
                }
            }
        }

        /// <summary>
        /// Follows the same exists-then-insert-or-update pattern as SaveTodo, but the affected-row
        /// counts are not checked or logged.
        /// </summary>
        public override void SaveAssignment(TodoAssignment tStatus)
        {
            if (tStatus == null)
            {
                return;
            }

            if (!AssignmentExists(tStatus.ID))
            {
                tStatus.CreationTime = DateTime.Now;
                IDbDataParameter[] parameters = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(226198), Database.ToDbValue(tStatus.ID)), Database.CreateParameter(StringTable.ReadString(226223), Database.ToDbValue(tStatus.TodoID)), Database.CreateParameter(StringTable.ReadString(226256), Database.ToDbValue(tStatus.ConnectionID)), Database.CreateParameter(StringTable.ReadString(218846), Database.ToDbValue(tStatus.UserInfoID)), Database.CreateParameter(StringTable.ReadString(226301), tStatus.Comment), Database.CreateParameter(StringTable.ReadString(226336), tStatus.Status), Database.CreateParameter(StringTable.ReadString(226369), tStatus.CreationTime), Database.CreateParameter(StringTable.ReadString(226414), tStatus.UpdateTime)};
                int id = Database.ExecuteNonQuery(StringTable.ReadString(226459), parameters);
            }
            else
            {
                // Unlike the to-do update, this update also sends CreationTime, so whatever value
                // the caller's object holds is written back.
                tStatus.UpdateTime = DateTime.Now;
                IDbDataParameter[] parameters = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(226223), Database.ToDbValue(tStatus.TodoID)), Database.CreateParameter(StringTable.ReadString(226256), Database.ToDbValue(tStatus.ConnectionID)), Database.CreateParameter(StringTable.ReadString(218846), Database.ToDbValue(tStatus.UserInfoID)), Database.CreateParameter(StringTable.ReadString(226301), tStatus.Comment), Database.CreateParameter(StringTable.ReadString(226336), tStatus.Status), Database.CreateParameter(StringTable.ReadString(226369), tStatus.CreationTime), Database.CreateParameter(StringTable.ReadString(226414), tStatus.UpdateTime), Database.CreateParameter(StringTable.ReadString(226198), Database.ToDbValue(tStatus.ID))};
                int rq = Database.ExecuteNonQuery(StringTable.ReadString(227245), parameters);
            }
        }

        /// <summary>
        /// The scalar count is turned into a bool, so any count above zero means the row exists.
        /// This decides whether SaveTodo inserts or updates.
        /// </summary>
        public override bool TodoExists(Guid id)
        {
            IDbDataParameter[] parameters = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(78539), Database.ToDbValue(id)) };
            int count = Database.ExecuteScalar(StringTable.ReadString(227753), parameters);
            return count > 0;
        }

        public override bool AssignmentExists(Guid id)
        {
            IDbDataParameter[] parameters = new IDbDataParameter[] { Database.CreateParameter(StringTable.ReadString(227826), Database.ToDbValue(id)) };
            int count = Database.ExecuteScalar(StringTable.ReadString(227851), parameters);
            return count > 0;
        }
    }
}

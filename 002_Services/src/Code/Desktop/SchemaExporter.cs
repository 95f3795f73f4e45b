/*
 * Wraps MySQL access for a schema: it creates the schema from an embedded script when a check
 * query reports it missing, runs non-query commands, exports schema metadata as an XML string, and
 * tests a connection string. All SQL text comes from byte members of Tables, decoded as UTF-8. The
 * class keeps no state. Each method opens and closes its own connection, except the transaction
 * overload of NonQuery, which borrows the caller's connection. EnsureSchemaCreated calls
 * IsSchemaInstalled first and then runs its script through that transaction overload.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace App.Connections {

    public static class SchemaExporter {
        /// <summary>
        /// Returns early when IsSchemaInstalled reports the schema present. Exceptions from that
        /// check are not caught here. Only MySqlException from opening, executing or committing is
        /// caught, and it is shown as an error dialog instead of being rethrown, so callers cannot
        /// tell success from failure.
        /// </summary>
        public static void EnsureSchemaCreated(string database, string connectionString) {
            if (SchemaExporter.IsSchemaInstalled(database, connectionString))
                return;

            using MySqlConnection con = new MySqlConnection(connectionString);
            try {
                con.Open();

                MySqlTransaction tran = con.BeginTransaction();
                // The database name replaces the {0} placeholder in the script. Any literal braces
                // in the script must be doubled, or string.Format throws a FormatException, which
                // the MySqlException handler does not catch.
                string query = string.Format(Encoding.UTF8.GetString(Tables.database), database);
                // Passing null parameters means none are added. The transaction supplies the
                // connection opened above.
                _ = SchemaExporter.NonQuery(query, null, tran);


                tran.Commit();
            } catch (MySqlException ex) {
                AppServices.Dialogs.ShowError(ErrorMessages.FailedToCreateSchema + ex.Message, false);
            }
        }

        /// <summary>
        /// Runs the command on the transaction's own connection, so the caller owns opening,
        /// committing and disposing it. A null transaction returns -1 without running anything.
        /// Otherwise the result is ExecuteNonQuery's affected-row count.
        /// </summary>
        public static int NonQuery(string sql, MySqlParameter[] parameters, MySqlTransaction transaction) {
            MySqlConnection cn;
            if (transaction is null) {
                return -1;
            } else {
                cn = transaction.Connection;
            }

            MySqlCommand cmd = cn.CreateCommand();
            cmd.Transaction = transaction;
            // A null or empty array skips AddRange entirely.
            if (!Daldevel.Utils.ArrayUtils.IsNullOrEmpty(parameters)) {
                cmd.Parameters.AddRange(parameters);
            }

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sql;
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Opens a fresh connection for this single command. The finally block closes it even when
        /// execution throws, and the using block then disposes it. The command is not enlisted in
        /// any transaction.
        /// </summary>
        public static int NonQuery(string sql, IDbDataParameter[] parameters, string connectionString) {
            using (MySqlConnection cn = new MySqlConnection(connectionString)) {
                cn.Open();
                try {
                    MySqlCommand cmd = cn.CreateCommand();
                    if (!Daldevel.Utils.ArrayUtils.IsNullOrEmpty(parameters)) {
                        cmd.Parameters.AddRange(parameters);
                    }

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sql;
                    return cmd.ExecuteNonQuery();
                } finally {
                    cn.Close();
                }
            }
        }

        /// <summary>
        /// Shorthand for the overload above with no parameters.
        /// </summary>
        public static int NonQuery(string sql, string connectionString) {
            return NonQuery(sql, null, connectionString);
        }

        /// <summary>
        /// Runs one batch that must return seven result sets in a fixed order. They are: the server
        /// row (Id, connection, version), columns, triggers, procedures, functions, constraint
        /// summaries and constraint columns. Any change to the query's order or column names must
        /// be matched here, because sets are read by index and columns by name.
        /// </summary>
        public static string ExportSchema(string connectionString) {
            MySqlDataAdapter adapter = new MySqlDataAdapter(Encoding.UTF8.GetString(Tables.tableSchema), connectionString);
            DataSet ds = new DataSet();
            int rowsAffected = adapter.Fill(ds);

            // Reads only the first row of the first set. An empty set throws
            // IndexOutOfRangeException. The direct casts also throw if column 0 is not a 32-bit
            // int or columns 1 and 2 are not strings.
            int Id = (int)ds.Tables[0].Rows[0][0];
            string connection = (string)ds.Tables[0].Rows[0][1];
            string version = (string)ds.Tables[0].Rows[0][2];

            // Field<string> turns DBNull into null. Length uses long? so a DBNull length becomes
            // null and its element is later omitted.
            List<ColumnInfo> columns = ds.Tables[1].Rows.Cast<DataRow>().Select(dr => new ColumnInfo {
                Table = dr.Field<string>("Table"),
                Name = dr.Field<string>("Name"),
                Default = dr.Field<string>("Default"),
                Nullable = dr.Field<string>("Nullable"),
                Type = dr.Field<string>("Type"),
                Length = dr.Field<long?>("Length"),
            }).ToList();

            List<TriggerInfo> triggers = ds.Tables[2].Rows.Cast<DataRow>().Select(dr => new TriggerInfo {
                Table = dr.Field<string>("Table"),
                Name = dr.Field<string>("Name"),
                Timing = dr.Field<string>("Timing"),
                Event = dr.Field<string>("Event"),
                Orientation = dr.Field<string>("Orientation"),
                Code = dr.Field<string>("Code"),
            }).ToList();

            List<ParameterInfo2> procedures = ds.Tables[3].Rows.Cast<DataRow>().Select(dr => new ParameterInfo2 {
                Name = dr.Field<string>("Name"),
                Type = dr.Field<string>("Type"),
                DataType = dr.Field<string>("DataType"),
                Code = dr.Field<string>("Code"),
            }).ToList();

            List<RoutineInfo> functions = ds.Tables[4].Rows.Cast<DataRow>().Select(dr => new RoutineInfo {
                Name = dr.Field<string>("Name"),
                Code = dr.Field<string>("Code"),
            }).ToList();

            List<ColumnSummary> columnSummaries = ds.Tables[5].Rows.Cast<DataRow>().Select(dr => new ColumnSummary {
                Table = dr.Field<string>("Table"),
                Name = dr.Field<string>("Name"),
                Type = dr.Field<string>("Type"),
            }).ToList();

            // Position is read as a non-nullable long, so a DBNull ORDINAL_POSITION throws. The
            // result column "Column" maps to ColumnName.
            List<ForeignKeyInfo> foreignKeys = ds.Tables[6].Rows.Cast<DataRow>().Select(dr => new ForeignKeyInfo {
                Table = dr.Field<string>("Table"),
                Name = dr.Field<string>("Name"),
                ColumnName = dr.Field<string>("Column"),
                Position = dr.Field<long>("ORDINAL_POSITION"),
                ReferencedTable = dr.Field<string>("ReferencedTable"),
                ReferencedColumn = dr.Field<string>("ReferencedColumn"),
            }).ToList();

            // The table list is taken only from the columns set, so a table that appears only in
            // triggers or constraints is never emitted. For example, column rows (b,x), (a,z),
            // (a,y) give tables a then b, and a's columns are written as y then z. Default is
            // omitted when null or empty, and Length when null. Constraint columns are matched on
            // both constraint name and table, then ordered by Position.
            var tables = columns
                .Select(c => c.Table);

            //distinct and ordered tables from schema
            var tablesDistinct = tables
                .Distinct()
                .OrderBy(t => t)
                .ToList();

            //construct xml
            XElement tablesElement = new XElement("Tables",
                from table in tablesDistinct
                let children = columns
                .Where(i => i.Table == table)
                select new XElement("Table",
                    new XElement("Name", table),
                    new XElement("Columns",
                        from child in children
                        orderby child.Name
                        select new XElement("Column",
                            new XElement("Name", child.Name),
                            string.IsNullOrEmpty(child.Default) ? null : new XElement("Default", child.Default),
                            new XElement("Nullable", child.Nullable),
                            new XElement("Type", child.Type),
                            child.Length == null ? null : new XElement("Length", child.Length)
                        )
                    ),
                    new XElement("Constraints",
                        from summary in columnSummaries
                        where summary.Table == table
                        orderby summary.Name
                        select new XElement("Constraint",
                            new XElement("Name", summary.Name),
                            new XElement("Type", summary.Type),
                            new XElement("Columns",
                                from constraint in foreignKeys
                                where constraint.Name == summary.Name && constraint.Table == summary.Table
                                orderby constraint.Position
                                select new XElement("Column",
                                    new XElement("Name", constraint.ColumnName),
                                    string.IsNullOrEmpty(constraint.ReferencedTable) ? null : new XElement("ReferencedTable", constraint.ReferencedTable),
                                    string.IsNullOrEmpty(constraint.ReferencedColumn) ? null : new XElement("ReferencedColumn", constraint.ReferencedColumn)
                                )
                            )
                        )
                    ),
                    new XElement("Triggers",
                        from trigger in triggers
                        where trigger.Table == table
                        orderby trigger.Name
                        select new XElement("Trigger",
                            new XElement("Name", trigger.Name),
                            new XElement("Timing", trigger.Timing),
                            new XElement("Event", trigger.Event),
                            new XElement("Orientation", trigger.Orientation),
                            new XElement("Code", new XCData(trigger.Code))
                        )
                    )
                )
            );

            // Version is written before Connection even though the query returns connection first.
            // Procedures and functions are sorted by name and are not grouped under tables.
            // Routine and trigger bodies go into CDATA so that characters such as < and & in SQL
            // are written without entity escaping.
            XElement root = new XElement("server",
                new XElement("Id", Id),
                new XElement("Version", version),
                new XElement("Connection", connection),
                tablesElement,
                new XElement("Procedures",
                        from proc in procedures
                        orderby proc.Name
                        select new XElement("Procedure",
                            new XElement("Name", proc.Name),
                            new XElement("Type", proc.Type),
                            new XElement("DataType", proc.DataType),
                            new XElement("Code", new XCData(proc.Code))
                        )
                    ),
                new XElement("Functions",
                        from proc in functions
                        orderby proc.Name
                        select new XElement("Function",
                            new XElement("Name", proc.Name),
                            new XElement("Code", new XCData(proc.Code))
                        )
                    )
            );
            // XElement.ToString produces indented XML without an XML declaration.
            return root.ToString();
        }

        public static bool IsSchemaInstalled(string database, string connectionString) {
            using MySqlConnection cn = new MySqlConnection(connectionString);
            cn.Open();
            try {
                MySqlCommand cmd = cn.CreateCommand();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = Encoding.UTF8.GetString(Tables.checkforZenmebex);
                cmd.Parameters.Add(new MySqlParameter("@database", database));

                var results = cmd.ExecuteScalar();
                bool exists = false;
                // Only a scalar whose string form is exactly "1" counts as installed. Null,
                // DBNull, 0 or 2 all give false.
                if (!Daldevel.Utils.DataSetUtils.IsNullOrDBNull(results)) {
                    exists = results.ToString() == "1";
                }
                return exists;
            } finally {
                cn.Close();
            }
        }

        /// <summary>
        /// Returns an empty string on success, or the exception message on failure. The
        /// MySqlConnection constructor runs before the try, so a malformed connection string throws
        /// instead of being returned as text.
        /// </summary>
        public static string TestConnection(string connectionString) {
            using (MySqlConnection con = new MySqlConnection(connectionString)) {
                try {
                    if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(Daldevel.RemoteDesktopManager.DebugLevel.Information)) {
                        MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder(connectionString);
                        // The builder is a separate copy, so masking its password only affects the
                        // message text, not the connection that is opened.
                        csb.Password = "*wasredacted*";
                        AppServices.Dialogs.ShowMessage(string.Format(ErrorMessages.UsingConnectionStringX, csb.ToString()));
                    }

                    con.Open();
                    MySqlCommand cmd = new MySqlCommand(Encoding.UTF8.GetString(Tables.testConnection), con);
                    // Success means the test query executed. The reader is never read, and it is
                    // released when the connection is disposed at the end of the using block.
                    MySqlDataReader rdr = cmd.ExecuteReader();

                    return string.Empty;
                } catch (Exception ex) {
                    return ex.Message;
                }
            }
        }

        /// <summary>
        /// One row of the columns result set, grouped by Table into a Table element.
        /// </summary>
        private class ColumnInfo {
            public string Default { get; set; }
            public long? Length { get; set; }
            public string Name { get; set; }
            public string Nullable { get; set; }
            public string Table { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// One constraint of a table. Name is also the key for finding its columns among the
        /// ForeignKeyInfo rows.
        /// </summary>
        private class ColumnSummary {
            public string Name { get; set; }
            public string Table { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// One column of a constraint. Position orders columns within the constraint. Empty or null
        /// Referenced values leave out the ReferencedTable and ReferencedColumn elements.
        /// </summary>
        private class ForeignKeyInfo {
            public string ColumnName { get; set; }
            public string Name { get; set; }
            public long Position { get; set; }
            public string ReferencedColumn { get; set; }
            public string ReferencedTable { get; set; }
            public string Table { get; set; }
        }

        /// <summary>
        /// One row of the procedures result set, written as a Procedure element with its Code in
        /// CDATA.
        /// </summary>
        private class ParameterInfo2 {
            public string Code { get; set; }
            public string DataType { get; set; }
            public string Name { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// One trigger row. Only triggers whose Table matches an exported table are written.
        /// </summary>
        private class TriggerInfo {
            public string Code { get; set; }
            public string Event { get; set; }
            public string Name { get; set; }
            public string Orientation { get; set; }
            public string Table { get; set; }
            public string Timing { get; set; }
        }

        /// <summary>
        /// Name and body of one function from the fifth result set.
        /// </summary>
        private class RoutineInfo {
            public string Code { get; set; }
            public string Name { get; set; }
        }
    }
}

using System;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
	public static class LocalLogDatabase
	{
		#region Fields

		/// <summary>
		/// Holds the result of the last QueryLogs call; GetLogLines and RowCount read it, so both
		/// are empty until a query has run.
		/// </summary>
		private static DataTable _logs;

		/// <summary>
		/// Set for the length of one WriteLog call so that a nested call made while writing is
		/// dropped rather than recursing.
		/// </summary>
		private static bool _writing;

		#endregion

		#region Properties

		/// <summary>
		/// Zero when no query has run yet.
		/// </summary>
		public static int RowCount { get { return _logs != null ? _logs.Rows.Count : 0; } }

		public static string PlatformName
		{
			get { return SystemUtils.RunningInX86 ? CountryCodes.A32bit : CountryCodes.A64bit; }
		}

		private static string ConnectionString
		{
			get { return SqliteDatabaseHelper.BuildConnectionString(AppPaths.ExecutableLogPath, null); }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Builds one trimmed line per row of the last query result; returns an empty list when
		/// nothing was queried or no rows matched.
		/// </summary>
		public static List<string> GetLogLines()
		{
			List<string> result = new List<string>();

			if (_logs == null || _logs.Rows.Count <= 0)
				return result;

			foreach (DataRow l in _logs.Rows)
			{
				var time = (DateTime)l[StringTable.ReadString(559471)];
				var message = string.Format(StringTable.ReadString(588216), StringTable.ReadString(588255) + time.ToString(DateFormats.GetDateTimeFormat(false, true)), l[StringTable.ReadString(579099)], FormatLogType(Convert.ToInt32(l[StringTable.ReadString(588258)])), l[StringTable.ReadString(588275)]);
				result.Add(message.Trim());
			}

			return result;
		}

		public static void Optimize()
		{
			CheckMigrations();

			int execute = SqliteDatabaseHelper.OptimizeTable(ConnectionString, StringTable.ReadString(588290));
		}

		/// <summary>
		/// The date condition depends on d2: Between needs both dates and adds nothing if EndDate
		/// is null.
		/// </summary>
		public static void DeleteLogs(LogFilter filter, DateRangeSelectionType d2)
		{
			CheckMigrations();

			List<string> where = new List<string>();

			List<SQLiteParameter> parameters = new List<SQLiteParameter>();
			if (filter.Type.Count > 0)
				where.Add(BuildTypeCondition(filter, parameters));
			if (filter.StartDate != null)
			{
				switch (d2)
				{
					case DateRangeSelectionType.Between:
						if (filter.EndDate != null)
						{
							where.Add(StringTable.ReadString(588311));
							// The range is widened to the start of the first day and the end of
							// the last one, so both days are fully included.
							parameters.Add(new SQLiteParameter(StringTable.ReadString(588400), DateUtils.GetStartOfDay(filter.StartDate.Value)));
							parameters.Add(new SQLiteParameter(StringTable.ReadString(588421), DateUtils.GetEndOfDay(filter.EndDate.Value)));
						}

						break;
					case DateRangeSelectionType.MoreThan:
						where.Add(StringTable.ReadString(588438));
						parameters.Add(new SQLiteParameter(StringTable.ReadString(588400), DateUtils.GetStartOfDay(filter.StartDate.Value)));
						break;
					case DateRangeSelectionType.LessThan:
						where.Add(StringTable.ReadString(588489));
						parameters.Add(new SQLiteParameter(StringTable.ReadString(588400), DateUtils.GetStartOfDay(filter.StartDate.Value)));
						break;
				}

			}

			string q = StringUtils.Concat(where.ToArray(), StringTable.ReadString(78273));
			// With no condition at all nothing is deleted, so an empty filter never clears the
			// whole table.
			if (q != string.Empty)
			{
				int result = SqliteDatabaseHelper.DeleteRows(ConnectionString, StringTable.ReadString(588290), q, parameters.ToArray());
			}
		}

		public static void DeleteLogsByIds(List<string> ids)
		{
			CheckMigrations();

			// All ids are parsed before any delete runs, so a non-numeric id throws
			// FormatException and nothing is removed.
			var id = ids.ConvertAll<int>(int.Parse);

			var par = new List<SQLiteParameter>();
			List<string> pnames = new List<string>();
			int total = 0;
			foreach (int i in id)
			{
				string pname = StringTable.ReadString(78956) + i.ToString(CultureInfo.CurrentCulture);
				pnames.Add(pname);
				par.Add(new SQLiteParameter(pname, i));


				total++;
				if (total == 99)
				{
					string query = string.Format(StringTable.ReadString(588546), StringUtils.Concat(id.ToArray(), StringTable.ReadString(56572)));
					int result = SqliteDatabaseHelper.DeleteRows(ConnectionString, StringTable.ReadString(588290), query,
																									 par.ToArray());

					total = 0;
					pnames.Clear();
				}
			}

			string query2 = string.Format(StringTable.ReadString(588546), StringUtils.Concat(id.ToArray(), StringTable.ReadString(56572)));
			int result2 = SqliteDatabaseHelper.DeleteRows(ConnectionString, StringTable.ReadString(588290), query2,
																									par.ToArray());
		}

		public static string FormatLogType(int value) { return EnumFormatter.GetDisplayName<LocalLogType>((LocalLogType)value); }

		public static void WriteLog(LocalLogType type, string message)
		{
			// The flag is checked before anything else, so the nested message is lost, not queued.
			if (_writing)
				return;

			_writing = true;
			try
			{
				CheckMigrations();

				List<SQLiteParameter> par = new List<SQLiteParameter>();
				par.Add(new SQLiteParameter(StringTable.ReadString(81501), ApplicationHost.DataDirectory + StringTable.ReadString(7398) + PlatformName));
				par.Add(new SQLiteParameter(StringTable.ReadString(588569), (int)type));
				par.Add(new SQLiteParameter(StringTable.ReadString(131931), message));
				int result = SqliteDatabaseHelper.ExecuteNonQuery(ConnectionString, StringTable.ReadString(588588), par.ToArray(), false);
			}
			finally
			{
				// Cleared in finally so that a failed write does not block every later write.
				_writing = false;
			}
		}

		public static DataTable QueryLogs(LogFilter filter)
		{
			CheckMigrations();

			List<string> where = new List<string>();

			List<SQLiteParameter> parameters = new List<SQLiteParameter>();
			if (filter.Type.Count > 0)
				where.Add(BuildTypeCondition(filter, parameters));
			// Message matching uses the same StringTable string on both sides of the text.
			if (!string.IsNullOrEmpty(filter.Message))
			{
				where.Add(StringTable.ReadString(588768));
				parameters.Add(new SQLiteParameter(StringTable.ReadString(131931), StringTable.ReadString(31078) + filter.Message + StringTable.ReadString(31078)));
			}
			// Unlike DeleteLogs, a start date alone adds no condition here; both dates must be
			// set.
			if (filter.StartDate != null)
			{
				if (filter.EndDate != null)
				{
					where.Add(StringTable.ReadString(588311));
					parameters.Add(new SQLiteParameter(StringTable.ReadString(588400), DateUtils.GetStartOfDay(filter.StartDate.Value)));
					parameters.Add(new SQLiteParameter(StringTable.ReadString(588421), DateUtils.GetEndOfDay(filter.EndDate.Value)));
				}
			}
			if (!string.IsNullOrEmpty(filter.Version))
			{
				where.Add(StringTable.ReadString(588811));
				parameters.Add(new SQLiteParameter(StringTable.ReadString(81501), filter.Version));
			}

			string q = BuildSelectQuery(where);
			_logs = SqliteDatabaseHelper.ExecuteQuery(ConnectionString, q, parameters.ToArray());
			return _logs;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs first in every public operation so none of them works against a missing log file;
		/// an existing file is used as is.
		/// </summary>
		static void CheckMigrations()
		{
			if (!SqliteDatabaseHelper.DatabaseExists(AppPaths.ExecutableLogPath))
				CreateDatabase();
		}

		static string BuildSelectQuery(List<string> where)
		{
			string result = StringTable.ReadString(588848);

			// Without conditions the query returns every row.
			if (where.Count >= 1)
				result += StringTable.ReadString(224652) + StringUtils.Concat(where.ToArray(), StringTable.ReadString(78273));

			return result;
		}

		static string BuildTypeCondition(LogFilter filter, List<SQLiteParameter> parameters)
		{
			List<string> p = new List<string>();
			int i = 0;
			while (i < filter.Type.Count)
			{
				// Parameter names carry the list index, e.g. three types give suffixes 0, 1 and 2;
				// they are added to the caller's shared list.
				p.Add(StringTable.ReadString(588897) + i.ToString(CultureInfo.CurrentCulture));

				parameters.Add(new SQLiteParameter(StringTable.ReadString(588569) + i.ToString(CultureInfo.CurrentCulture), filter.Type[i]));
				i++;
			}

			return StringTable.ReadString(556286) + StringUtils.Concat(p.ToArray(), StringTable.ReadString(588938)) + StringTable.ReadString(527280);
		}

		static void CreateDatabase()
		{
			System.Data.SQLite.SQLiteConnection.CreateFile(AppPaths.ExecutableLogPath);
			int result = SqliteDatabaseHelper.ExecuteNonQuery(ConnectionString, StringTable.ReadString(588947), false);
		}

		#endregion
	}
}

using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Threading;

namespace Daldevel.Utils
{
	/// <summary>
	/// Helpers over System.Data.SQLite: connection strings, commands on a connection string, and a process-wide
	/// reader/writer lock for the "Locked" variants (writers wait for readers; a reader keeps its read lock
	/// until it calls ReleaseLock on the same thread).
	/// The throwOnError flags: when false, a failing command is written to the trace and the method returns
	/// -1 (non-queries) or default(T) (scalars) instead of throwing.
	/// </summary>
	public static class SqliteDatabaseHelper
	{
		private static readonly ReaderWriterLockSlim databaseLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		#region Connection strings and files

		/// <summary>
		/// A connection string for the database file, with its password when one is given.
		/// </summary>
		public static string BuildConnectionString(string databasePath, string password)
		{
			SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
			builder.DataSource = databasePath;
			if (!string.IsNullOrEmpty(password))
			{
				builder.Password = password;
			}

			return builder.ConnectionString;
		}

		public static bool DatabaseExists(string databasePath)
		{
			return !string.IsNullOrEmpty(databasePath) && File.Exists(databasePath);
		}

		/// <summary>
		/// True when the file exists, opens with the connection string, passes SQLite's quick check and holds
		/// at least one table.
		/// </summary>
		public static bool IsDatabaseValid(string databasePath, string connectionString)
		{
			if (!DatabaseExists(databasePath) || new FileInfo(databasePath).Length == 0)
			{
				return false;
			}

			try
			{
				using (SQLiteConnection connection = new SQLiteConnection(connectionString))
				{
					connection.Open();
					using (SQLiteCommand check = new SQLiteCommand("PRAGMA quick_check", connection))
					{
						if (!string.Equals(Convert.ToString(check.ExecuteScalar(), CultureInfo.InvariantCulture), "ok", StringComparison.OrdinalIgnoreCase))
						{
							return false;
						}
					}

					using (SQLiteCommand tables = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'", connection))
					{
						return Convert.ToInt64(tables.ExecuteScalar(), CultureInfo.InvariantCulture) > 0;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "SQLite database {0} is not valid: {1}", databasePath, ex.Message));
				return false;
			}
		}

		/// <summary>
		/// True when the database of the connection string opens and can be read with this password.
		/// </summary>
		public static bool CheckPassword(string connectionString, SecureString password)
		{
			try
			{
				SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(connectionString);
				string clearPassword = StringUtils.FromSecureString(password);
				if (string.IsNullOrEmpty(clearPassword))
				{
					builder.Remove("Password");
				}
				else
				{
					builder.Password = clearPassword;
				}

				using (SQLiteConnection connection = new SQLiteConnection(builder.ConnectionString))
				{
					connection.Open();
					using (SQLiteCommand command = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master", connection))
					{
						command.ExecuteScalar();
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("SQLite password check failed: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Encrypts the database with the password of the connection string. Returns false when the connection
		/// string has no password or the SQLite library cannot encrypt (a build without an encryption codec).
		/// </summary>
		public static bool SecureDatabase(string connectionString)
		{
			try
			{
				SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(connectionString);
				string password = builder.Password;
				if (string.IsNullOrEmpty(password))
				{
					return false;
				}

				builder.Remove("Password");
				using (SQLiteConnection connection = new SQLiteConnection(builder.ConnectionString))
				{
					connection.Open();
					connection.ChangePassword(password);
				}

				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to encrypt the SQLite database: " + ex.Message);
				return false;
			}
		}

		#endregion

		#region Commands

		public static int ExecuteNonQuery(string connectionString, string commandText, bool throwOnError)
		{
			return ExecuteNonQuery(connectionString, commandText, null, throwOnError);
		}

		/// <summary>
		/// Runs a command in a transaction; returns the number of rows it changed.
		/// </summary>
		public static int ExecuteNonQuery(string connectionString, string commandText, SQLiteParameter[] parameters, bool throwOnError)
		{
			try
			{
				using (SQLiteConnection connection = new SQLiteConnection(connectionString))
				{
					connection.Open();
					using (SQLiteTransaction transaction = connection.BeginTransaction())
					using (SQLiteCommand command = CreateCommand(connection, commandText, parameters))
					{
						command.Transaction = transaction;
						int result = command.ExecuteNonQuery();
						transaction.Commit();
						return result;
					}
				}
			}
			catch (Exception ex)
			{
				if (throwOnError)
				{
					throw;
				}

				TraceError(ex, commandText);
				return -1;
			}
		}

		/// <summary>
		/// ExecuteNonQuery under the write lock.
		/// </summary>
		public static int ExecuteNonQueryLocked(string connectionString, string commandText, SQLiteParameter[] parameters, bool throwOnError)
		{
			databaseLock.EnterWriteLock();
			try
			{
				return ExecuteNonQuery(connectionString, commandText, parameters, throwOnError);
			}
			finally
			{
				databaseLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Runs a query and returns its rows in a table.
		/// </summary>
		public static DataTable ExecuteQuery(string connectionString, string commandText, SQLiteParameter[] parameters)
		{
			using (SQLiteConnection connection = new SQLiteConnection(connectionString))
			{
				connection.Open();
				using (SQLiteCommand command = CreateCommand(connection, commandText, parameters))
				using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
				{
					DataTable table = new DataTable();
					table.Locale = CultureInfo.InvariantCulture;
					adapter.Fill(table);
					return table;
				}
			}
		}

		/// <summary>
		/// Runs a query on the connection (opened when it is closed) and returns its reader; the caller closes it.
		/// </summary>
		public static SQLiteDataReader ExecuteQuery(SQLiteConnection connection, string commandText, SQLiteParameter[] parameters)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			if (connection.State != ConnectionState.Open)
			{
				connection.Open();
			}

			SQLiteCommand command = CreateCommand(connection, commandText, parameters);
			return command.ExecuteReader();
		}

		/// <summary>
		/// ExecuteQuery that takes the read lock; the lock stays held (also on this thread) until ReleaseLock.
		/// </summary>
		public static SQLiteDataReader ExecuteQueryLocked(SQLiteConnection connection, string commandText, SQLiteParameter[] parameters)
		{
			databaseLock.EnterReadLock();
			try
			{
				return ExecuteQuery(connection, commandText, parameters);
			}
			catch
			{
				databaseLock.ExitReadLock();
				throw;
			}
		}

		/// <summary>
		/// Releases the read lock that this thread took in ExecuteQueryLocked (nothing when it holds none).
		/// </summary>
		public static void ReleaseLock()
		{
			if (databaseLock.IsReadLockHeld)
			{
				databaseLock.ExitReadLock();
			}
		}

		/// <summary>
		/// The first column of the first row converted to T (default(T) for no row or NULL), the command
		/// running in a transaction when useTransaction.
		/// </summary>
		public static T ExecuteScalar<T>(string connectionString, string commandText, SQLiteParameter[] parameters, bool throwOnError, bool useTransaction)
		{
			try
			{
				using (SQLiteConnection connection = new SQLiteConnection(connectionString))
				{
					connection.Open();
					SQLiteTransaction transaction = useTransaction ? connection.BeginTransaction() : null;
					try
					{
						using (SQLiteCommand command = CreateCommand(connection, commandText, parameters))
						{
							command.Transaction = transaction;
							object value = command.ExecuteScalar();
							if (transaction != null)
							{
								transaction.Commit();
							}

							return ConvertValue<T>(value);
						}
					}
					finally
					{
						if (transaction != null)
						{
							transaction.Dispose();
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (throwOnError)
				{
					throw;
				}

				TraceError(ex, commandText);
				return default(T);
			}
		}

		/// <summary>
		/// ExecuteScalar under the read lock.
		/// </summary>
		public static T ExecuteScalarLocked<T>(string connectionString, string commandText, SQLiteParameter[] parameters, bool throwOnError)
		{
			databaseLock.EnterReadLock();
			try
			{
				return ExecuteScalar<T>(connectionString, commandText, parameters, throwOnError, false);
			}
			finally
			{
				databaseLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Deletes the rows of the table that match the WHERE condition; returns how many went.
		/// </summary>
		public static int DeleteRows(string connectionString, string tableName, string whereClause, SQLiteParameter[] parameters)
		{
			string commandText = "DELETE FROM " + QuoteName(tableName);
			if (!string.IsNullOrEmpty(whereClause))
			{
				commandText += " WHERE " + whereClause;
			}

			return ExecuteNonQuery(connectionString, commandText, parameters, true);
		}

		/// <summary>
		/// Rebuilds the table's indexes and statistics and compacts the database file; returns 0, or -1 on failure.
		/// </summary>
		public static int OptimizeTable(string connectionString, string tableName)
		{
			string name = QuoteName(tableName);
			try
			{
				using (SQLiteConnection connection = new SQLiteConnection(connectionString))
				{
					connection.Open();
					using (SQLiteCommand reindex = new SQLiteCommand("REINDEX " + name, connection))
					{
						reindex.ExecuteNonQuery();
					}

					using (SQLiteCommand analyze = new SQLiteCommand("ANALYZE " + name, connection))
					{
						analyze.ExecuteNonQuery();
					}

					// VACUUM cannot run inside a transaction.
					using (SQLiteCommand vacuum = new SQLiteCommand("VACUUM", connection))
					{
						vacuum.ExecuteNonQuery();
					}
				}

				return 0;
			}
			catch (Exception ex)
			{
				TraceError(ex, "REINDEX/ANALYZE/VACUUM " + name);
				return -1;
			}
		}

		/// <summary>
		/// Writes the command text and its parameter values to the trace.
		/// </summary>
		public static void LogCommandText(SQLiteCommand command)
		{
			if (command == null)
			{
				return;
			}

			StringBuilder builder = new StringBuilder("SQLite: ");
			builder.Append(command.CommandText);
			foreach (SQLiteParameter parameter in command.Parameters)
			{
				builder.AppendFormat(CultureInfo.InvariantCulture, "{0}  {1} = {2}", Environment.NewLine, parameter.ParameterName, parameter.Value == null ? "(null)" : Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
			}

			Trace.WriteLine(builder.ToString());
		}

		#endregion

		#region Private

		private static SQLiteCommand CreateCommand(SQLiteConnection connection, string commandText, SQLiteParameter[] parameters)
		{
			SQLiteCommand command = new SQLiteCommand(commandText, connection);
			if (parameters != null)
			{
				foreach (SQLiteParameter parameter in parameters)
				{
					if (parameter != null)
					{
						command.Parameters.Add((SQLiteParameter)parameter.Clone());
					}
				}
			}

			return command;
		}

		private static T ConvertValue<T>(object value)
		{
			if (value == null || value is DBNull)
			{
				return default(T);
			}

			if (value is T)
			{
				return (T)value;
			}

			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (type == typeof(Guid))
			{
				byte[] bytes = value as byte[];
				return (T)(object)(bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture)));
			}

			if (type.IsEnum)
			{
				return (T)Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}

			return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static string QuoteName(string name)
		{
			return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
		}

		private static void TraceError(Exception ex, string commandText)
		{
			Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "SQLite command failed ({0}): {1}", commandText, ex.Message));
		}

		#endregion
	}
}

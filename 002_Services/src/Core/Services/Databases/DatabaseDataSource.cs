/*
 * Provides an abstract base for data sources kept in a relational database and reached through
 * ADO.NET interfaces, with OLE DB objects as the default provider that subclasses replace by
 * overriding OpenConnection, CreateParameter and CreateDataAdapter. A family of Execute helpers
 * opens a connection or reuses a caller's connection or transaction, builds the command with
 * CreateCommand, adds parameters, calls the PrepareCommand hook and runs it inside a profiler
 * scope. Connections are saved by an insert-or-update loop keyed on whether a live row exists, and
 * loaded by one multi-result command whose text several Apply steps edit in a fixed order and
 * whose result sets are then read back one after another. Schema upgrades are an ordered list of
 * steps that subclasses register from the constructor; Upgrade optionally asks the user, then
 * RunUpgrade executes the steps from DatabaseVersion onward and records the new version after each
 * one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// Subclasses supply ConnectionString and RegisterUpgradeSteps, and may override the virtual
	/// SQL fragments, table prefix and provider factories so the shared query text and ADO.NET
	/// objects fit their database.
	/// </summary>
	public abstract class DatabaseDataSource : DataSource2
	{
		/// <summary>
		/// Position i holds the step that RunUpgrade executes to move the database from version i
		/// to i + 1, so list order, not a step's VersionNumber, decides execution order.
		/// </summary>
		readonly List<UpgradeScript> upgradeSteps = new List<UpgradeScript>();

		/// <summary>
		/// RegisterUpgradeSteps runs from this base constructor, before the subclass constructor
		/// body, so an override must not depend on state that body sets.
		/// </summary>
		protected DatabaseDataSource()
		{
			Initialize();
		}

		/// <summary>
		/// Used by OpenConnection when no timeout is given and returned unchanged by the base
		/// GetConnectionString.
		/// </summary>
		public abstract string ConnectionString
		{
			get;
		}

		protected abstract void RegisterUpgradeSteps();
		
		/// <summary>
		/// Held in escaped form exactly as assigned; decoding happens on every read of
		/// NormalizedConnectionString.
		/// </summary>
		string normalizedConnectionString;
		public string NormalizedConnectionString
		{
			get
			{
				if (string.IsNullOrEmpty(normalizedConnectionString))
				{
					return string.Empty;
				}
				
				// Tokens are decoded in order, (bs) to a backslash and then (qt) to a double
				// quote; e.g. a stored Path=C:(bs)db;Name=(qt)x(qt) reads back as
				// Path=C:\db;Name="x".
				string withBackslashes = StringUtils.NullToEmpty(normalizedConnectionString).Replace(@"(bs)", @"\");
				string withQuotes = withBackslashes.Replace(@"(qt)", @"""");
				return withQuotes;
			}
			set
			{
				normalizedConnectionString = value;
			}
		}

		/// <summary>
		/// Counts only steps added by AddUpgradeStep or LoadUpgradeScriptsFromDirectory;
		/// AddDisabledUpgradeStep leaves it unchanged. With AllowBetaDatabaseUpgrade set,
		/// UpgradeStepCount reports the full list instead, so disabled steps become part of the
		/// target version: 5 enabled and 2 disabled steps give 5 normally and 7 with beta upgrades
		/// allowed.
		/// </summary>
		int upgradeStepCount;
		[XmlIgnore]
		public int UpgradeStepCount
		{
			get
			{
				if (AllowBetaDatabaseUpgrade)
				{
					return upgradeSteps.Count;
				}
				
				return upgradeStepCount;
			}
			private set
			{
				upgradeStepCount = value;
			}
		}

		/// <summary>
		/// Besides widening UpgradeStepCount, this flag lets RunUpgrade execute disabled steps
		/// instead of stopping at the first one; CopySettingsTo carries it to another data source.
		/// </summary>
		bool allowBetaDatabaseUpgrade;
		public bool AllowBetaDatabaseUpgrade
		{
			get
			{
				return allowBetaDatabaseUpgrade;
			}
			set
			{
				allowBetaDatabaseUpgrade = value;
			}
		}
		
		/// <summary>
		/// Column expression for the connection type in session-cached loading: with user-session
		/// caching the UType column is aliased to ConnectionType, otherwise the plain
		/// ConnectionType column is used.
		/// </summary>
		public string SessionCacheTag
		{
			get
			{
				if (SessionCachingType == Daldevel.RemoteDesktopManager.SessionCachingType.UserSessions)
				{
					return "UType AS ConnectionType";
				}
				
				return "ConnectionType";
			}
		}

		string dbLoginUserName;
		public string DBLoginUserName
		{
			get
			{
				return dbLoginUserName;
			}
			set
			{
				dbLoginUserName = value;
			}
		}

		/// <summary>
		/// The getter returns SafeDBLoginPassword decrypted with GetPasswordKey, and the setter
		/// stores the given text encrypted with the same key; null or empty maps to an empty string
		/// in both directions. XmlIgnore keeps this computed view out of XML, so XML serialization
		/// carries only SafeDBLoginPassword's stored text.
		/// </summary>
		[XmlIgnore]
		public string EncryptedLoginPassword
		{
			get
			{
				if (string.IsNullOrEmpty(SafeDBLoginPassword))
				{
					return string.Empty;
				}
				
				return SecurityContext.DecryptString(SafeDBLoginPassword, GetPasswordKey());
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					SafeDBLoginPassword = string.Empty;
				}
				else
				{
					SafeDBLoginPassword = SecurityContext.EncryptString(value, GetPasswordKey());
				}
			}
		}

		/// <summary>
		/// Starts every comment line written into DBScriptFullUpgrade output; a dialect overrides
		/// it with its own comment marker.
		/// </summary>
		public virtual string ScriptCommentPrefix
		{
			get
			{
				return "USQL";
			}
		}

		public virtual string DBScriptFullUpgrade
		{
			get
			{
				// Reading this property assigns -1 to DatabaseVersion as a side effect; when the
				// value reads back as -1, the init block below is written and the step loop starts
				// at index 0, so the script rebuilds the schema from nothing.
				DatabaseVersion = -1;

				StringBuilder sb = new StringBuilder();

				// A subclass init script is written once, ahead of every step, and closed by the
				// separator with (bs) appended; the base DBScriptInit is null, which skips this
				// block.
				if (!string.IsNullOrEmpty(DBScriptInit))
				{
					if (DatabaseVersion <= 0)
					{
						sb.AppendLine(ScriptCommentPrefix + " Beginning database upgrade...");
						sb.AppendLine(DBScriptInit);
						sb.AppendLine(UpgradeScriptSeparator + @"(bs)");

					}
				}

				// -1 is mapped to index 0 so the loop never indexes upgradeSteps with a negative
				// value.
				int version = DatabaseVersion == -1 ? 0 : DatabaseVersion;

				// Each step is framed by separators and trimmed; e.g. with 3 steps and a start of
				// 0 the output holds "USQL Executing upgrade step 1" through "USQL Executing
				// upgrade step 3" with the default prefix, each followed by its statement.
				for (int i = version; i < UpgradeStepCount; i++)
				{
					UpgradeScript step = upgradeSteps[i];
					sb.AppendLine(ScriptCommentPrefix + " Executing upgrade step " + (i + 1));
					sb.AppendLine(UpgradeScriptSeparator);
					sb.AppendLine(TrimStatement(step.Statement));
					sb.AppendLine(UpgradeScriptSeparator + @"(bs)");

				}

				// Empty only when there is no init script and no step remains to write; then a
				// single comment line is returned and no version script is appended.
				if (sb.Length == 0)
				{
					return ScriptCommentPrefix + ErrorMessages.YourDatabaseIsAlreadyUpToDate;
				}

				sb.AppendLine(ScriptCommentPrefix + " Setting DatabaseVersion value...");
				// The ? in the version script is replaced as text with the step count, e.g. 12
				// steps turn the default script's tail into "values (12)"; invariant culture keeps
				// the number free of locale digit grouping.
				sb.AppendLine(UpgradeDatabaseVersionScript.Replace("?", UpgradeStepCount.ToString(CultureInfo.InvariantCulture)));
				sb.AppendLine(UpgradeScriptSeparator);

				return sb.ToString();
			}
		}

		/// <summary>
		/// Null by default, which leaves the init block out of DBScriptFullUpgrade.
		/// </summary>
		public virtual string DBScriptInit
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// Encrypted form of the database login password, written by the EncryptedLoginPassword
		/// setter and copied unchanged by CopySettingsTo.
		/// </summary>
		string safeDBLoginPassword;
		public string SafeDBLoginPassword
		{
			get
			{
				return safeDBLoginPassword;
			}
			set
			{
				safeDBLoginPassword = value;
			}
		}
		
		/// <summary>
		/// True only for the data source whose ID equals ConnectionHelper.CurrentDataSource.ID, and
		/// then it mirrors ConnectionHelper.IsReady; assigned values are discarded.
		/// </summary>
		[XmlIgnore]
		public override bool IsLogged
		{
			get
			{
				if (base.ID == ConnectionHelper.CurrentDataSource.ID)
				{
					return ConnectionHelper.IsReady;
				}
				
				return false;
			}
			set
			{
			}
		}
		
		/// <summary>
		/// A negative DatabaseVersion reports no upgrade; otherwise one is needed while the version
		/// is below UpgradeStepCount, e.g. version 3 with 5 steps gives true and 5 with 5 gives
		/// false. Upgrade checks this first, which keeps RunUpgrade from indexing the step list
		/// with a negative version.
		/// </summary>
		public override bool IsUpgradeRequired
		{
			get
			{
				int version = DatabaseVersion;

				if (version < 0)
				{
					return false;
				}
				
				return version < UpgradeStepCount;
			}
		}
		
		public virtual int MaxUpgradeRetry
		{
			get
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Upgrade ORs this with its silent argument, which skips the confirmation prompt and the
		/// success message.
		/// </summary>
		bool silentUpdate;
		[XmlIgnore]
		public bool SilentUpdate
		{
			get
			{
				return silentUpdate;
			}
			set
			{
				silentUpdate = value;
			}
		}
		
		/// <summary>
		/// Takes effect only when non-zero and in developer mode, where RunUpgrade uses it as the
		/// target version instead of UpgradeStepCount; e.g. 4 stops after the step at index 3.
		/// </summary>
		int stopAtStep;
		[XmlIgnore]
		public int StopAtStep
		{
			get
			{
				return stopAtStep;
			}
			set
			{
				stopAtStep = value;
			}
		}
		
		public override bool SupportOfflineMode
		{
			get
			{
				return true;
			}
		}
		
		bool useDBLogin;
		public bool UseDBLogin
		{
			get
			{
				return useDBLogin;
			}
			set
			{
				useDBLogin = value;
			}
		}
		
		/// <summary>
		/// Prepended to every table name built in this class and substituted for the [Sheet3] token
		/// in query text; empty by default.
		/// </summary>
		internal virtual string SQLTablePrefix
		{
			get
			{
				return "";
			}
		}
		
		/// <summary>
		/// These dialect hooks hold defaults that subclasses override to match their SQL syntax.
		/// </summary>
		protected virtual string SQLBackslash
		{
			get
			{
				return @"\";
			}
		}
		
		protected virtual string SQLConcatPrefix
		{
			get
			{
				return "";
			}
		}
		
		protected virtual string SQLConcatSeperator
		{
			get
			{
				return "+";
			}
		}
		
		protected virtual string SQLLikeEscape
		{
			get
			{
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Besides reading the highest version, ApplySessionCaching splices this text into the load
		/// query in place of a column fragment.
		/// </summary>
		protected virtual string SQLMaxVersion
		{
			get
			{
				return "SELECT MAX(VersionNumber) FROM " + SQLTablePrefix + "Version";
			}
		}
		
		protected virtual bool SupportAttachmentCount
		{
			get
			{
				return false;
			}
		}
		
		protected virtual bool SupportTodoOpenCount
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Empty by default; DBScriptFullUpgrade writes it between blocks and appends (bs) after
		/// each finished block.
		/// </summary>
		protected virtual string UpgradeScriptSeparator
		{
			get
			{
				return "";
			}
		}
		
		/// <summary>
		/// Replaces the whole version table with one row. The ? is filled as text by
		/// DBScriptFullUpgrade or bound as a parameter by SetUpgradeDatabaseVersion.
		/// </summary>
		public virtual string UpgradeDatabaseVersionScript
		{
			get
			{
				return "DELETE FROM " + SQLTablePrefix + "Version; INSERT INTO " + SQLTablePrefix + "Version (VersionNumber) values (?)";
			}
		}

		#region Tables of the SQL data sources (MySQL)

		/// <summary>
		/// Table names are built from SQLTablePrefix so each dialect can place the tables in its
		/// own schema or namespace.
		/// </summary>
		protected string ConnectionsTable
		{
			get { return SQLTablePrefix + "Connection"; }
		}

		protected string ConnectionsettingsTable
		{
			get { return SQLTablePrefix + "ConnectionSettings"; }
		}

		protected string VersionhistoryTable
		{
			get { return SQLTablePrefix + "Version"; }
		}

		protected string VersionColumn
		{
			get { return "VersionNumber"; }
		}

		protected string SQLSecurityTable
		{
			get { return SQLTablePrefix + "SecurityCache"; }
		}

		#endregion

		/// <summary>
		/// True unless configuration disables multi-thread loading; it gates the early return in
		/// EnsureDeserialized and the extra debug logging.
		/// </summary>
		static bool IsMultiThreadLoadingEnabled
		{
			get
			{
				return !AppConfig.ActionQueueSettings.DisableMultiThreadLoading;
			}
		}
		
		/// <summary>
		/// Joins conditions with " AND ", e.g. ["a = 1", "b = 2"] gives "a = 1 AND b = 2"; null or
		/// empty input gives an empty string.
		/// </summary>
		public static string JoinWithSeparator( List<string> item )
		{
			if (item == null || item.Count == 0)
			{
				return string.Empty;
			}
			
			StringBuilder sb = new StringBuilder();
			
			for (int i = 0; i < item.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(@" AND ");
				}
				
				sb.Append(item[i]);
			}
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Used from catch blocks: a failing rollback is swallowed so that the original exception
		/// is the one logged and shown.
		/// </summary>
		public static void RollbackQuietly( IDbTransaction transaction )
		{
			if (transaction == null)
			{
				return;
			}
			
			try
			{
				transaction.Rollback();
			}
			catch
			{
			}
		}

		/// <summary>
		/// INSERT INTO .. (guid)
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		public static object GuidOrDbNull( string guid )
		{
			// Null, empty, or any text that StringUtils.ToGuid maps to Guid.Empty becomes
			// DBNull.Value; other text is parsed into a Guid.
			if (string.IsNullOrEmpty(guid) || (StringUtils.ToGuid(guid) == Guid.Empty))
			{
				return DBNull.Value;
			}
			
			return new Guid(guid);
		}

		public override void CopySettingsTo( DataSource2 serv )
		{
			if (serv == null)
			{
				return;
			}
			
			// Base settings are copied first, and the database login settings follow only when the
			// target is also a DatabaseDataSource.
			base.CopySettingsTo(serv);
			
			DatabaseDataSource target = serv as DatabaseDataSource;
			
			if (target == null)
			{
				return;
			}
			
			target.AllowBetaDatabaseUpgrade = AllowBetaDatabaseUpgrade;
			target.UseDBLogin = UseDBLogin;
			// The password is copied in its encrypted form, so both objects decrypt it with the
			// same key.
			target.SafeDBLoginPassword = SafeDBLoginPassword;
			target.DBLoginUserName = DBLoginUserName;
		}

		/// <summary>
		/// Create a non initialized IDbCommand. Overide this functions to create it using other client API.
		/// </summary>
		public virtual IDbCommand CreateCommand( string item, IDbConnection con )
		{
			// Only the text is attached; callers set transaction, timeout and parameters and call
			// PrepareCommand before executing.
			IDbCommand cmd = con.CreateCommand();
			cmd.CommandText = item;
			
			return cmd;
		}
		
		/// <summary>
		/// Return a connection using the current data source connection string.
		/// </summary>
		/// <returns></returns>
		public IDbConnection OpenConnection( int timeOut = -1, bool isWizardContext = false )
		{
			// -1 means no explicit timeout and uses ConnectionString; any other value goes through
			// GetConnectionString, which in this class ignores it. The returned connection is not
			// opened, so callers call Open and dispose it.
			string connectionString;

			if (timeOut == -1)
			{
				connectionString = ConnectionString;
			}
			else
			{
				connectionString = GetConnectionString(timeOut);
			}

			// Wizard contexts pass the string through TransformConnectionString, which this class
			// returns unchanged.
			if (isWizardContext)
			{
				connectionString = TransformConnectionString(connectionString);
			}
			
			return OpenConnection(connectionString);
		}
		
		/// <summary>
		/// Return a connection using the current data source connection string.
		/// </summary>
		/// <returns></returns>
		public virtual IDbConnection OpenConnection( string connectionString )
		{
			// Null or empty gives null; otherwise a new, closed OleDbConnection that the caller
			// owns.
			if (string.IsNullOrEmpty(connectionString))
			{
				return null;
			}
			
			return new OleDbConnection(connectionString);
		}

		/// <summary>
		/// Create a data parameter and assign a type.
		/// </summary>
		/// <param name="parameterName"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public virtual IDbDataParameter CreateParameter( string parameterName, object value )
		{
			IDbDataParameter param = CreateParameter();
			param.ParameterName = parameterName;

			// A null value is sent as DBNull.Value so the database receives SQL NULL;
			// AddCommandParameter does not do this conversion.
			if (value == null)
			{
				value = DBNull.Value;
			}

			param.Value = value;

			return param;
		}

		public override bool DeleteConnection( Connection connection )
		{
			if (connection == null)
			{
				return false;
			}
				
			// Callers get false rather than an exception when no connection can be created.
			using (IDbConnection networkConnection = OpenConnection())
			{
				if (networkConnection == null)
				{
					return false;
				}

				networkConnection.Open();

				IDbTransaction networkTransaction = networkConnection.BeginTransaction();

				try
				{
					Todo.DeleteConnectionTodos(connection, networkTransaction);

					DeleteConnectionRows(connection, networkTransaction);

					Attachment.DeleteConnectionAttachments(connection, networkTransaction);
					
					networkTransaction.Commit();
					return true;
				}
				catch (Exception ex)
				{
					// On any failure the transaction is rolled back, the exception logged and
					// shown, and false returned.
					RollbackQuietly(networkTransaction);
					bool flag = AppServices.ErrorLogger.LogException(ex);
					AppServices.Dialogs.ShowMessage(ex.ToString());
				}
			}
			
			return false;
		}

		/// <summary>
		/// Specialized query. Valid for INSERT UPDATE DELETE
		/// </summary>
		public int ExecuteNonQuery( string sqlQuery )
		{
			return ExecuteNonQuery(sqlQuery, (IDbDataParameter[])null);
		}

		/// <summary>
		/// Specialized query. Valid for INSERT UPDATE DELETE
		/// </summary>
		public int ExecuteNonQuery( string sqlQuery, IDbDataParameter[] parameters )
		{
			// Opens a private connection, runs the statement and disposes both, so the statement
			// runs outside any caller's transaction; the result is the provider's affected-row
			// count.
			int rowAffecteds;

			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbConnection con = OpenConnection())
				{
					con.Open();

					using (IDbCommand cmd = CreateCommand(sqlQuery, con))
					{
						if (parameters != null)
						{
							AddParameters(cmd, parameters);
						}

						PrepareCommand(cmd);

						rowAffecteds = cmd.ExecuteNonQuery();
					}
				}
			}
			return rowAffecteds;
		}

		/// <summary>
		/// Specialized query. Valid for INSERT UPDATE DELETE
		/// </summary>
		public int ExecuteNonQuery( string sqlQuery, IDbTransaction transaction )
		{
			return ExecuteNonQuery(sqlQuery, transaction, null, -1);
		}

		/// <summary>
		/// Specialized query. Valid for INSERT UPDATE DELETE
		/// </summary>
		public int ExecuteNonQuery( string sqlQuery, IDbTransaction transaction, IDbDataParameter[] parameters, int commandTimeOutSeconds = -1 )
		{
			// Runs on the transaction's own connection, and cmd.Transaction is set because ADO.NET
			// providers reject a command on a connection with a pending local transaction unless
			// it is enlisted in it.
			IDbConnection connexion = transaction.Connection;

			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, connexion))
				{
					cmd.Transaction = transaction;

					// -1 keeps the provider's default command timeout.
					if (commandTimeOutSeconds != -1)
					{
						cmd.CommandTimeout = commandTimeOutSeconds;
					}

					// AddParameters accepts null, so callers may pass no parameters.
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					return cmd.ExecuteNonQuery();
				}
			}
		}

		public int ExecuteNonQuery( string sqlQuery, IDbConnection connexion, IDbDataParameter[] parameters, int commandTimeOutSeconds = -1 )
		{
			// The caller supplies an already opened connection and keeps ownership; it is not
			// closed here.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, connexion))
				{
					AddParameters(cmd, parameters);

					if (commandTimeOutSeconds != -1)
					{
						cmd.CommandTimeout = commandTimeOutSeconds;
					}

					PrepareCommand(cmd);

					return cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Specialized query. Valid for SELECT
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <returns></returns>
		public IDataReader ExecuteReader( string sqlQuery, IDbConnection con, IDbDataParameter[] parameters )
		{
			// The command is disposed in finally once ExecuteReader has returned; the reader and
			// connection stay with the caller, who disposes the reader before the connection.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				IDbCommand cmd = CreateCommand(sqlQuery, con);

				try
				{
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					return cmd.ExecuteReader();
				}
				finally
				{
					if (cmd != null)
					{
						cmd.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Specialized query. Valid for SELECT COUNT(*)
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <returns></returns>
		public T ExecuteScalar<T>( string sqlQuery, IDbTransaction transaction, IDbDataParameter[] parameters )
		{
			// DBNull gives default(T); otherwise (T)val is an unboxing cast, so T must be exactly
			// the CLR type the provider returns, e.g. a count that arrives as int needs T = int,
			// not long.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, transaction.Connection))
				{
					cmd.Transaction = transaction;
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					object val = cmd.ExecuteScalar();

					if (val == DBNull.Value)
					{
						return default(T);
					}
					else
					{
						return (T)val;
					}
				}
			}
		}
		
		/// <summary>
		/// Specialized query. Valid for SELECT COUNT(*)
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <returns></returns>
		public T ExecuteScalar<T>( string sqlQuery )
		{
			// Delegates with no parameters to the overload that opens its own connection.
			return ExecuteScalar<T>(sqlQuery, (IDbDataParameter[])null);
		}
		
		/// <summary>
		/// Specialized query. Valid for SELECT COUNT(*)
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <returns></returns>
		public T ExecuteScalar<T>( string sqlQuery, IDbDataParameter[] parameters )
		{
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				// Opens and disposes its own connection, so the query sees only committed data
				// from other transactions.
				using (IDbConnection con = OpenConnection())
				{
					con.Open();

					using (IDbCommand cmd = CreateCommand(sqlQuery, con))
					{
						if (parameters != null)
						{
							AddParameters(cmd, parameters);
						}

						PrepareCommand(cmd);

						object val = cmd.ExecuteScalar();

						if (val == DBNull.Value)
						{
							return default(T);
						}
						else
						{
							return (T)val;
						}
					}
				}
			}
		}

		/// <summary>
		/// Specialized query. Valid for SELECT COUNT(*)
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <returns></returns>
		public T ExecuteScalar<T>( string sqlQuery, IDbConnection con, IDbDataParameter[] parameters )
		{
			// Uses the caller's open connection without a transaction and leaves it open.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, con))
				{
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					object val = cmd.ExecuteScalar();

					if (val == DBNull.Value)
					{
						return default(T);
					}
					else
					{
						return (T)val;
					}
				}
			}
		}

		/// <summary>
		/// Specialized query. Valid for SELECT COUNT(*)
		/// </summary>
		public int ExecuteScalar( string sqlQuery, IDbTransaction transaction, IDbDataParameter[] parameters )
		{
			// Convert.ToInt32 accepts any numeric type the provider returns, e.g. a long or
			// decimal count of 7 gives 7; DBNull, and null when no row comes back, both give 0.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, transaction.Connection))
				{
					cmd.Transaction = transaction;
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					object val = cmd.ExecuteScalar();

					if (val == DBNull.Value)
					{
						return 0;
					}

					return Convert.ToInt32(val);
				}
			}
		}

		/// <summary>
		/// Specialized query. Valid for SELECT COUNT(*)
		/// </summary>
		public int ExecuteScalar( string sqlQuery, IDbDataParameter[] parameters )
		{
			// Same conversion as the transaction overload, but on a connection opened and disposed
			// here.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbConnection con = OpenConnection())
				{
					con.Open();

					using (IDbCommand cmd = CreateCommand(sqlQuery, con))
					{
						AddParameters(cmd, parameters);

						PrepareCommand(cmd);

						object val = cmd.ExecuteScalar();

						if (val == DBNull.Value)
						{
							return 0;
						}

						return Convert.ToInt32(val);
					}
				}
			}
		}

		/// <summary>
		/// Specialized query. Valid for SELECT COUNT(*)
		/// </summary>
		public int ExecuteScalar( string sqlQuery, IDbConnection con, IDbDataParameter[] parameters )
		{
			// Same conversion on the caller's open connection, which stays open.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, con))
				{
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					object val = cmd.ExecuteScalar();

					if (val == DBNull.Value)
					{
						return 0;
					}

					return Convert.ToInt32(val);
				}
			}
		}

		public virtual int ExecuteScript( string sqlQuery, IDbConnection networkConnection )
		{
			// Scripts get a fixed 300-second timeout here and 600 seconds in the transaction
			// overload, since schema statements can run longer than the provider default.
			return ExecuteNonQuery(sqlQuery, networkConnection, null, 300);
		}

		public virtual int ExecuteScript( string sqlQuery, IDbTransaction transaction )
		{
			return ExecuteNonQuery(sqlQuery, transaction, null, 600);
		}

		/// <summary>
		/// Load every connection in the database.
		/// </summary>
		/// <returns></returns>
		public override Connection[] GetConnections()
		{
			// Loading runs in two phases: raw rows are read while the connection is open, and
			// deserialization, cache bookkeeping and the repository check happen after it is
			// disposed.
			using (Profiler.BeginProfile("c4fbcee4064c40026be255e2c78bdec3b73c11ab8b9", true, ProfilerLevel.Normal))
			{
				byte[] intelligentCacheID;
				List<Connection> connections;
				int count;
				Guid? guid;
				List<CacheRecord> res;

				using (IDbConnection networkConnection = OpenConnection())
				{
					if (networkConnection == null)
					{
						return new Connection[0];
					}

					// CreateLoadCommand opens the connection and builds a multi-result query;
					// ReadConnectionData reads its result sets in the order that query emits them.
					using (IDbCommand cmd = CreateLoadCommand(networkConnection))
					{
						using (Profiler.BeginProfile(GetProfileName(cmd.CommandText), true, ProfilerLevel.Detailed))
						{
							res = ReadConnectionData(cmd, out connections, out intelligentCacheID, out count, out guid);
						}
					}
				}

				// The cache ID bytes read from the database are kept as hex text for the next
				// load.
				IntelligentCacheID = StringUtils.ByteArrayToHexString(intelligentCacheID);
				// Frozen stubs were already placed in connections by ReadConnectionData, so fully
				// deserialized connections are appended after them.
				DeserializeConnections(res, connections);
				LogIntelligentCacheStats(count, connections);

				// ReadRepositoryID yields null only when the repository result set is empty or
				// holds NULL; the user is warned and loading ends with CancelledException.
				if (guid == null)
				{
					bool shown = AppServices.Dialogs.ShowWarning(ErrorMessages.RepositoryDoesNotExist, false);
					throw new CancelledException();
				}

				// Records are disposed only after their connections have been taken into the
				// result list.
				foreach (CacheRecord record in res)
				{
					record.Dispose();
				}

				if (connections != null)
				{
					return connections.ToArray();
				}

				return new Connection[0];
			}
		}
		
		/// <summary>
		/// Specialized query. Valid for SELECT...
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public DataTable ExecuteDataTable( string sqlQuery, IDbDataParameter[] parameters = null )
		{
			// The DataTable is disconnected, so it stays usable after the connection and command
			// are disposed; Tables[0] is the first result set.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbConnection networkConnection = OpenConnection())
				{
					networkConnection.Open();

					IDbCommand command = CreateCommand(sqlQuery, networkConnection);

					try
					{
						AddParameters(command, parameters);

						PrepareCommand(command);

						IDbDataAdapter da = CreateDataAdapter(command);
						DataSet dataSet = new DataSet();
						int rows = da.Fill(dataSet);
						return dataSet.Tables[0];
					}
					finally
					{
						if (command != null)
						{
							command.Dispose();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Specialized query. Valid for SELECT...
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public DataTable ExecuteDataTable( string sqlQuery, IDbDataParameter[] parameters, IDbConnection con )
		{
			// A null connection returns null instead of throwing; the transaction overload does
			// the same for a null transaction.
			if (con == null)
			{
				return null;
			}
			
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, con))
				{
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					IDbDataAdapter da = CreateDataAdapter(cmd);
					DataSet dataSet = new DataSet();
					int rows = da.Fill(dataSet);
					return dataSet.Tables[0];
				}
			}
		}
		
		/// <summary>
		/// Specialized query. Valid for SELECT...
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public DataTable ExecuteDataTable( string sqlQuery, IDbDataParameter[] parameters, IDbTransaction transaction )
		{
			if (transaction == null)
			{
				return null;
			}
			
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbCommand cmd = CreateCommand(sqlQuery, transaction.Connection))
				{
					cmd.Transaction = transaction;
					AddParameters(cmd, parameters);

					PrepareCommand(cmd);

					IDbDataAdapter da = CreateDataAdapter(cmd);
					DataSet dataSet = new DataSet();
					int rows = da.Fill(dataSet);
					return dataSet.Tables[0];
				}
			}
		}

		/// <summary>
		/// Returns fixed settings naming the Azure security provider; nothing is read from the
		/// database.
		/// </summary>
		public override DataSourceSettings GetDataSourceSettings()
		{
			return new DataSourceSettings() { SecurityProviderName = AzureSecurityProvider.ProviderName };
		}

		/// <summary>
		/// Specialized query. Valid for SELECT
		/// </summary>
		/// <param name="sqlQuery"></param>
		/// <returns></returns>
		public string[] QueryStringColumn(string sqlQuery, IDbDataParameter[] parameters )
		{
			// Reads the first column only, skipping NULL and empty values; GetString requires that
			// column to hold strings.
			using (Profiler.BeginProfile(GetProfileName(sqlQuery), true, ProfilerLevel.Detailed))
			{
				using (IDbConnection con = OpenConnection())
				{
					con.Open();

					using (IDbCommand cmd = CreateCommand(sqlQuery, con))
					{
						AddParameters(cmd, parameters);

						PrepareCommand(cmd);

						List<string> result = new List<string>();
						using (IDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								if (rdr.IsDBNull(0))
								{
									continue;
								}

								string guid = rdr.GetString(0);

								if (!string.IsNullOrEmpty(guid))
								{
									result.Add(guid);
								}
							}
						}

						return result.ToArray();
					}
				}
			}
		}

		/// <summary>
		/// Process passed value to build a valid SQL statement
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public virtual object ToDbValue( object o )
		{
			// Normalizes values for parameters: null, a Guid? without value and empty strings
			// become DBNull.Value; Guids become uppercase text, e.g.
			// 0f8fad5b-d9cb-469f-a165-70867728950e gives 0F8FAD5B-D9CB-469F-A165-70867728950E;
			// other strings are uppercased; everything else passes through unchanged.
			if (o == null)
			{
				return DBNull.Value;
			}
			
			if (o is Nullable<Guid>)
			{
				if (((Nullable<Guid>)o).HasValue == false)
				{
					return DBNull.Value;
				}
				else
				{
					o = ((Nullable<Guid>)o).Value;
				}
			}
			
			if (o is Guid)
			{
				return ((Guid)o).ToString().ToUpper();
			}

			string val = o as string;
			
			if (val != null)
			{
				if (string.IsNullOrEmpty(val))
				{
					return DBNull.Value;
				}
				
				return val.ToUpper();
			}
			
			return o;
		}

		public virtual string GetSchemaDump()
		{
			return null;
		}

		public override bool IsConnectionStringChanged()
		{
			// With no stored key the connection string counts as changed.
			if (string.IsNullOrEmpty(LastConnectionKey))
			{
				return true;
			}

			// Comparison ignores case; e.g. a stored key "ABC" against a subclass key "abc" is
			// unchanged, while against the base GetCurrentKey result "" it is changed.
			string currentKey = GetCurrentKey();
			return !StringUtils.AreCaseInsensitiveEquals(LastConnectionKey, currentKey);
		}

		public override bool IsSessionCacheStale()
		{
			// Only user-session caching with intelligent caching consults the session key; stale
			// means GetSessionCacheKey is not an empty cache ID. Other cases defer to the base
			// class.
			if (SessionCachingType == Daldevel.RemoteDesktopManager.SessionCachingType.UserSessions)
			{
				if (SupportIntelligentCaching)
				{
					byte[] key = GetSessionCacheKey();
					return !IsEmptyCacheID(key);
				}
			}

			return base.IsSessionCacheStale();
		}

		/// <summary>
		/// Replaces all registered steps with files from a directory; false when the directory does
		/// not exist or no file matches, leaving the current steps untouched.
		/// </summary>
		public bool LoadUpgradeScriptsFromDirectory( string directory )
		{
			if (!Directory.Exists(directory))
			{
				return false;
			}

			string[] files = Directory.GetFiles(directory, StringTable.ReadString(78331));

			if (ArrayUtils.IsNullOrEmpty(files))
			{
				return false;
			}

			// Names are sorted as strings, so numeric prefixes must be zero-padded to sort in
			// order: "002" before "010", whereas "10" would come before "2". WriteUpgradeScripts
			// writes names padded to three digits.
			Array.Sort(files, StringComparer.InvariantCulture);
			// The list and the counter are reset together so UpgradeStepCount matches the loaded
			// files.
			upgradeSteps.Clear();
			UpgradeStepCount = 0;

			foreach (string file in files)
			{
				string statement = File.ReadAllText(file);
				string fileName = Path.GetFileName(file);

				if (string.IsNullOrEmpty(fileName))
				{
					continue;
				}

				int separatorIndex = fileName.IndexOf(StringTable.ReadString(9320), StringComparison.Ordinal);

				// A file whose separator is missing (-1) or sits within the first three characters
				// ends the load; steps read so far are kept and true is still returned.
				if (separatorIndex < 3)
				{
					break;
				}

				// The prefix before the separator becomes the step's VersionNumber; a non-numeric
				// prefix makes int.Parse throw FormatException.
				int version = int.Parse(fileName.Substring(0, separatorIndex));
				UpgradeScript script = new UpgradeScript(statement, version);
				UpgradeStepCount++;
				upgradeSteps.Add(script);
			}

			return true;
		}

		/// <summary>
		/// Every execution path in this class calls this hook after parameters are added and just
		/// before executing, including the load command.
		/// </summary>
		public virtual void PrepareCommand( IDbCommand cmd )
		{
		}

		public override bool? RemoveConnection( Connection connection )
		{
			// Writes the single connection through the insert-or-update loop in its own
			// transaction; returns that loop's result (true when the row already existed), or null
			// for a null connection, no connection, or a failure that was rolled back.
			using (Profiler.BeginProfile(StringTable.ReadString(78342), true, ProfilerLevel.Normal))
			{
				if (connection == null)
				{
					return null;
				}

				using (IDbConnection networkConnection = OpenConnection())
				{
					if (networkConnection == null)
					{
						return null;
					}

					networkConnection.Open();

					using (IDbTransaction transaction = networkConnection.BeginTransaction())
					{
						try
						{
							bool result = DeleteConnections(new Connection[] { connection }, transaction, SecurityProviders.ActiveProvider);
							transaction.Commit();
							return result;
						}
						catch (Exception ex)
						{
							RollbackQuietly(transaction);
							bool flag = AppServices.ErrorLogger.LogException(ex);
							AppServices.Dialogs.ShowMessage(ex.ToString());
							return null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds or updates the entry: RemoveConnection writes it (true when it existed).
		/// </summary>
		public override bool? SaveConnection( Connection connection )
		{
			return RemoveConnection(connection);
		}

		/// <summary>
		/// Adds or updates the entries in one transaction (DeleteConnections writes them).
		/// </summary>
		public override bool SaveConnections( Connection[] connections )
		{
			return DeleteConnections(connections);
		}

		public override void SetSecurityToken( string token )
		{
			// Without a current user, the administrator is initialized first; if that fails,
			// nothing is saved.
			if (!SecurityContext.UserInfoID.HasValue)
			{
				if (!Security.InitializeAdministrator())
				{
					return;
				}

				string pendingToken = token;
				bool loaded = SecurityContext.LoadIntegratedUser(this);
				// The token is copied before LoadIntegratedUser and then handed to
				// OverrideApplier; SavePrivateNote below runs in both branches.
				OverrideApplier.SecurityToken = pendingToken;
			}

			SavePrivateNote(token);
		}

		/// <summary>
		/// Writes every connection in one transaction through the insert-or-update overload;
		/// returns true after commit whether or not any row existed, and false for null input, no
		/// connection, or a rolled-back failure.
		/// </summary>
		public override bool DeleteConnections( Connection[] connections )
		{
			if (connections == null)
			{
				return false;
			}

			using (IDbConnection networkConnection = OpenConnection())
			{
				if (networkConnection == null)
				{
					return false;
				}

				networkConnection.Open();

				using (IDbTransaction transaction = networkConnection.BeginTransaction())
				{
					try
					{
						bool result = DeleteConnections(connections, transaction, SecurityProviders.ActiveProvider);
						transaction.Commit();
						return true;
					}
					catch (Exception ex)
					{
						RollbackQuietly(transaction);
						bool flag = ConnectionLogHelper.LogException(ex);
						AppServices.Dialogs.ShowMessage(ex.ToString());
						return false;
					}
				}
			}
		}

		public bool DeleteConnections( IEnumerable<Connection> connections, IDbTransaction transaction, IConnectionSerializer serializer )
		{
			bool anyExisting = false;
			// The sequence is materialized once so the loop and AfterConnectionsSaved see the same
			// connections.
			List<Connection> list = connections.ToList();

			foreach (Connection connection in list)
			{
				// A row with status 262143 does not count as existing, so such a connection gets a
				// new inserted row.
				bool exists = HasConnection(connection.ID, transaction);

				if (exists)
				{
					UpdateConnection(connection, transaction, serializer);
				}
				else
				{
					InsertConnection(connection, transaction, serializer);
				}

				// The result is true when at least one connection already existed; e.g. one update
				// and two inserts give true, an empty list gives false.
				anyExisting = anyExisting || exists;
			}

			// Runs after every connection is written and inside the same transaction, so subclass
			// work commits or rolls back with them.
			AfterConnectionsSaved(list, transaction);
			return anyExisting;
		}

		public void WriteUpgradeScripts( string directory )
		{
			foreach (UpgradeScript script in upgradeSteps)
			{
				// Names use the VersionNumber padded to three digits, e.g. 7 gives "007" and 1234
				// stays "1234", so LoadUpgradeScriptsFromDirectory sorts them back in order.
				// Existing files are overwritten.
				string fileName = Path.Combine(directory, script.VersionNumber.ToString(CultureInfo.InvariantCulture).PadLeft(3, '0') + StringTable.ReadString(78389));
				string statement = script.Statement;

				if (statement != null)
				{
					statement = statement.Trim();
				}

				// Null or blank statements are written as fixed text from the string table instead
				// of an empty file.
				if (string.IsNullOrEmpty(statement))
				{
					statement = StringTable.ReadString(65);
				}

				File.WriteAllText(fileName, statement);
			}
		}

		public void DumpSchema( string message = null )
		{
			try
			{
				string schemaDump = string.Empty;
				// The dump is built under a wait dialog; the base GetSchemaDump returns null, so
				// subclasses override it to send a real schema.
				AppServices.Dialogs.ShowWaitProgress(string.Empty, () => schemaDump = GetSchemaDump(), null);

				// The thank-you message appears only when the support request reports success; any
				// exception is logged and shown as a warning.
				if (CloudAccount.SendSupportRequest(schemaDump, message, null))
				{
					AppServices.Dialogs.ShowMessage(ErrorMessages.YourDatabaseSchemaWasSentToUsForAnalysisThankYou);
				}
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				bool shown = AppServices.Dialogs.ShowWarning(string.Format(ErrorMessages.SchemaDumpFailedWithErrorXXY, Environment.NewLine, ex.Message), false);
			}
		}

		public override bool SupportsSchemaDump()
		{
			return true;
		}

		public override bool Upgrade( bool silent, IUpgradeLogger logger = null )
		{
			// An up-to-date or negative database version returns success without prompting.
			if (!IsUpgradeRequired)
			{
				return true;
			}

			silent = silent || SilentUpdate;

			if (!silent)
			{
				string question = string.Format(StringTable.ReadString(78414), new object[] { ErrorMessages.ADatabaseUpgradeIsRequiredIfYouDontUpgradeTheDataSourceWillNotBeAvailableUpgradeNow, Environment.NewLine, Labels.lblDataSourceName, Name, Labels.lblCurrentVersion, DatabaseVersion, Labels.lblTargetVersion, UpgradeStepCount });

				// When the user declines, success is still reported if configuration allows
				// non-upgraded data sources.
				if (!AppServices.Dialogs.AskQuestion(question, false))
				{
					if (AppConfig.ActionQueueSettings.AllowNonUpgradedDataSource)
					{
						return true;
					}

					return false;
				}
			}

			try
			{
				string title = silent ? ErrorMessages.InitializingDataSource : ErrorMessages.UpgradingDatabase;
				// RunUpgrade executes under a wait dialog whose title depends on silent mode.
				AppServices.Dialogs.ShowWaitProgress(title, () => RunUpgrade(silent, logger), null);
				return true;
			}
			catch (Exception ex)
			{
				// An exception reaching this catch is logged, passed to the logger callback and
				// shown, and false is returned; steps already completed keep the version
				// RunUpgrade recorded.
				ConnectionLogHelper.LogError(ex, true);
				ConnectionLogHelper.InvokeCallback(StringTable.ReadString(78493) + ex, logger);
				AppServices.Dialogs.ShowError(ErrorMessages.ADatabaseUpgradeIsRequiredConnectTo + ex.Message);
				return false;
			}
		}

		public virtual void SetUpgradeDatabaseVersion( int version, IDbConnection connection )
		{
			string sql = UpgradeDatabaseVersionScript;
			// The version is bound as a parameter to the script's ? rather than written into the
			// text; the connection overload uses a 120-second timeout.
			IDbDataParameter[] parameters = new IDbDataParameter[] { CreateParameter(StringTable.ReadString(78506), version) };
			int res = ExecuteNonQuery(sql, connection, parameters, 120);
		}

		public virtual void SetUpgradeDatabaseVersion( int version, IDbTransaction transaction )
		{
			string sql = UpgradeDatabaseVersionScript;
			// Same binding inside the caller's transaction, with the provider's default timeout.
			IDbDataParameter[] parameters = new IDbDataParameter[] { CreateParameter(StringTable.ReadString(78506), version) };
			int res = ExecuteNonQuery(sql, transaction, parameters, -1);
		}

		/// <summary>
		/// Hook called by the insert-or-update loop after all connections are written, with the
		/// same transaction.
		/// </summary>
		internal virtual void AfterConnectionsSaved( IEnumerable<Connection> connections, IDbTransaction transaction )
		{
		}

		protected static void AddParameters( IDbCommand cmd, IDbDataParameter[] parameters )
		{
			// Null or empty arrays add nothing, which lets callers pass null for no parameters.
			if (ArrayUtils.IsNullOrEmpty(parameters))
			{
				return;
			}
			
			foreach (IDbDataParameter item in parameters)
			{
				int index = cmd.Parameters.Add(item);
			}
		}
		
		/// <summary>
		/// Specialized replacement for reading a guid; return an empty guid when the value is not found.
		/// </summary>
		protected static Guid ReadGuid( IDataReader reader, int index)
		{
			// NULL columns and a null reader give Guid.Empty instead of null.
			Guid? result = ReadNullableGuid(reader, index);
			
			if (result == null)
			{
				return Guid.Empty;
			}
			
			return result.Value;
		}
		
		/// <summary>
		/// A null reader or NULL column gives 0; GetInt32 requires the column to hold a 32-bit
		/// integer.
		/// </summary>
		protected static int ReadInt( IDataReader reader, int index )
		{
			if (reader == null)
			{
				return 0;
			}
			
			if (reader.IsDBNull(index))
			{
				return 0;
			}
			
			return reader.GetInt32(index);
		}

		/// <summary>
		/// Specialized replacement for reading a guid.
		/// various version of .Net Framework don't return the same data type when Guid are stored in the database. 
		/// This function handle both cases.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		protected static Guid? ReadNullableGuid( IDataReader reader, int index )
		{
			// Values not already a Guid are parsed from their string form, e.g. a text column
			// holding GUID text; unparsable text throws FormatException.
			if (reader == null)
			{
				return null;
			}
			
			if (reader.IsDBNull(index))
			{
				return null;
			}
			
			object val = reader.GetValue(index);
			
			if (val is Guid)
			{
				return (Guid)val;
			}
			
			return new Guid(val.ToString());
		}
		
		/// <summary>
		/// A null reader or NULL column gives null; GetString requires a string column.
		/// </summary>
		protected static string ReadString( IDataReader reader, int index )
		{
			if (reader == null)
			{
				return null;
			}
			
			if (reader.IsDBNull(index))
			{
				return null;
			}
			
			return reader.GetString(index);
		}
		
		/// <summary>
		/// The value is stored as given, so a null stays null rather than becoming DBNull.Value.
		/// </summary>
		protected void AddCommandParameter( IDbCommand cmd, string name, object value )
		{
			if (cmd == null)
			{
				return;
			}
			
			IDbDataParameter p = cmd.CreateParameter();
			p.ParameterName = name;
			p.Value = value;
			
			int res = cmd.Parameters.Add(p);
		}

		/// <summary>
		/// Called after the step has executed; RunUpgrade logs an exception from it and continues.
		/// </summary>
		protected virtual void OnUpgradeStepStarted( UpgradeScript di )
		{
		}
		
		/// <summary>
		/// The success message is skipped in silent mode.
		/// </summary>
		protected virtual void OnUpgradeFinished( bool silent )
		{
			if (silent)
			{
				return;
			}
			
			AppServices.Dialogs.ShowMessage(CountryCodes.DatabaseUpgradeSuccessful);
		}

		/// <summary>
		/// Called before the step executes; an exception from it is logged and the step still runs.
		/// </summary>
		protected virtual void OnUpgradeStepExecuting( UpgradeScript di )
		{
		}

		/// <summary>
		/// Called first in RunUpgrade and not wrapped in a try, so an exception here stops the
		/// upgrade before any step runs.
		/// </summary>
		protected virtual void OnUpgradeStarting( bool silent )
		{
		}

		/// <summary>
		/// Indicate if a connection exists in the database.
		/// </summary>
		/// <returns></returns>
		protected bool HasConnection( Guid guid, IDbTransaction transaction )
		{
			// The ID goes through ToDbValue, so it is matched as uppercase GUID text; rows with
			// status 262143 are excluded, as in every read in this class.
			IDbDataParameter[] parameters = new IDbDataParameter[]{CreateParameter("p1", ToDbValue(guid))};
			int res = ExecuteScalar(string.Format(@"SELECT COUNT(*) FROM " + SQLTablePrefix + "Connection WHERE (status <> 262143) AND (ID = ?)"), transaction, parameters);
			
			return (res > 0);
		}

		/// <summary>
		/// Create a data adapter selecting with the IDbCommand.
		/// </summary>
		/// <returns></returns>
		protected virtual IDbDataAdapter CreateDataAdapter( IDbCommand cmd )
		{
			// Builds an OLE DB adapter to match the OleDbConnection that OpenConnection(string)
			// creates; a subclass changing the provider overrides this too.
			IDbDataAdapter da = new OleDbDataAdapter();
			da.SelectCommand = cmd;
			return da;
		}
		
		/// <summary>
		/// Create a non initialized data parameter.
		/// Overide this function to create with other client API.
		/// </summary>
		/// <returns></returns>
		protected virtual IDbDataParameter CreateParameter()
		{
			// Default parameters are OLE DB ones; with OLE DB text commands the ? placeholders
			// bind by position, so the order parameters are added decides binding and their names
			// do not.
			return new OleDbParameter();
		}

		protected override ConnectionDataSourceBase CreateLogger()
		{
			// Supplies UserDataAccess as the logger for this data source.
			return new UserDataAccess();
		}

		protected virtual void DeleteConnectionRows( Connection connection, IDbTransaction transaction )
		{
			// With history enabled, a history row is added in the same transaction before the
			// connection row is changed.
			if (Log.IsHistoryEnabled)
			{
				string sqlQuery2 = string.Format("INSERT INTO " + SQLTablePrefix + "History ([Date],ID,LastModified,GroupName,Internet) VALUES (?, ?, ?, ?, ?)");
				List<IDbDataParameter> parameters = new List<IDbDataParameter>();
				
				parameters.Add(CreateParameter("p1", DateTime.Now.ToUniversalTime()));
				parameters.Add(CreateParameter("p2", StringOrDbNull(SecurityContext.WindowsUserName)));
				parameters.Add(CreateParameter("p3", StringOrDbNull(SecurityContext.CurrentDataSourceName)));
				parameters.Add(CreateParameter("p4", ToDbValue(connection.ID)));
				parameters.Add(CreateParameter("p5", DataTableConverter.GetHost(connection)));
				
				int res2 = ExecuteNonQuery(sqlQuery2, transaction, parameters.ToArray(), -1);
			}
			
			IDbDataParameter[] parameters2 = new IDbDataParameter[]{CreateParameter("p4", ToDbValue(connection.ID))};
			// The row is not deleted: its status is set to 262143, the value that HasConnection
			// and the load query exclude.
			int result2 = ExecuteNonQuery(string.Format("UPDATE " + SQLTablePrefix + "Connection SET status = 262143 WHERE id = ?"), transaction, parameters2, -1);
		}
		
		/// <summary>
		/// The base version ignores the timeout and returns ConnectionString; subclasses override
		/// it to place the timeout in the string.
		/// </summary>
		protected virtual string GetConnectionString( int timeout )
		{
			return ConnectionString;
		}
		
		/// <summary>
		/// The base key is empty, so IsConnectionStringChanged reports a change whenever a key has
		/// been stored.
		/// </summary>
		protected virtual string GetCurrentKey()
		{
			return "";
		}

		protected virtual string TransformConnectionString( string connectionString )
		{
			return connectionString;
		}

		/// <summary>
		/// An empty result stands for no connection password, in which case nothing is encrypted.
		/// </summary>
		private static string EncryptWithConnectionPassword( string value )
		{
			if (string.IsNullOrEmpty(SecurityContext.CurrentConnectionPassword))
			{
				return string.Empty;
			}
			
			return EncryptionUtils.Encrypt(value, SecurityContext.CurrentConnectionPassword);
		}

		/// <summary>
		/// The base key is the empty cache ID; subclasses override it to report a real session key.
		/// </summary>
		protected virtual byte[] GetSessionCacheKey()
		{
			return EmptyCacheID;
		}

		protected virtual string FilterConnectionStringParts( string connectionString )
		{
			// Splits the decoded NormalizedConnectionString on (bs); with no parts the input is
			// returned unchanged.
			string[] parts = NormalizedConnectionString.Split(new string[] { @"(bs)" }, StringSplitOptions.RemoveEmptyEntries);
			
			if (parts.Length == 0)
			{
				return connectionString;
			}

			connectionString = StringUtils.EnsureTraillingString(connectionString, "&");

			// Parts whose trimmed text ends with the fixed marker are dropped, and each remaining
			// part is appended to the connection string through StringUtils.EnsureTraillingString
			// with "&".
			return parts.Where(part => !part.Trim().EndsWith("6050_6_29-98a4c621-1be3-41f2-9e19-8307e4215f321")).Aggregate(connectionString, (result, part) => result + StringUtils.EnsureTraillingString(part, "&"));
		}

		protected void InsertConnection( Connection connection, IDbTransaction transaction, IConnectionSerializer serializer )
		{
			// The mode is set on the connection before serializing, so the same object afterwards
			// carries ExcludeFlatRdmProperties.
			connection.SerializationMode = SerializationMode.ExcludeFlatRdmProperties;
			string data = serializer.Serialize(this, connection);

			// A connection that serializes to nothing is skipped without writing a row.
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			// The simple form stores only ID and data; parameter order below follows the
			// placeholder order because binding is positional.
			string query = @"INSERT INTO " + SQLTablePrefix + "Connection([id], data) VALUES(?, ?)";

			List<IDbDataParameter> parameters = new List<IDbDataParameter>();
			parameters.Add(CreateParameter("p1", ToDbValue(connection.ID)));
			parameters.Add(CreateParameter("p2", data));

			if (IsAdvancedDataSource)
			{
				// Thirteen columns for advanced sources; parameters are added in column order (p1,
				// p2, p9, p3 ... p13, p12, p17), so their names do not match their positions by
				// design of positional binding.
				query = "INSERT INTO " + SQLTablePrefix + "Connection([id], data, SecurityGroup, name, connectionType, connectionSubType, [groupName], internet, [CreationDate], created_by, created_from, passwordHash, guid) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

				object securityGroupValue = connection.SecurityGroup;
				// An empty security group is stored as NULL rather than an empty GUID.
				if (StringUtils.ToGuid(securityGroupValue) == Guid.Empty)
				{
					securityGroupValue = DBNull.Value;
				}

				parameters.Add(CreateParameter("p9", securityGroupValue));
				parameters.Add(CreateParameter("p3", connection.Name));
				parameters.Add(CreateParameter("p4", connection.ConnectionType));
				parameters.Add(CreateParameter("p5", connection.ConnectionSubType));
				parameters.Add(CreateParameter("p6", connection.Group));
				parameters.Add(CreateParameter("p7", DataTableConverter.GetHost(connection)));
				parameters.Add(CreateParameter("p8", DateTime.Now.ToUniversalTime()));
				parameters.Add(CreateParameter("p11", StringOrDbNull(SecurityContext.WindowsUserName)));
				parameters.Add(CreateParameter("p13", StringOrDbNull(SecurityContext.CurrentDataSourceName)));
				
				// Adds the passwordHash value, which is NULL when no connection password is set.
				AddPasswordHashParameter(connection, parameters);

				if (Security != null && Security.CanManageRepositoryAccess)
				{
					// The guid column becomes repositoryInfoID, and the final ? is wrapped in a
					// subselect, e.g. "..., ?)" becomes "..., (SELECT ID FROM RepositoryInfo WHERE
					// ID = ?))" with an empty prefix, so a missing repository row stores NULL.
					query = query.Replace(", guid", ", repositoryInfoID");
					query = query.Replace(", ?)", ", (SELECT ID FROM " + SQLTablePrefix + "RepositoryInfo WHERE ID = ?))");

					parameters.Add(CreateParameter("p17", EmptyToDbNull(RepositoryID, true)));
				}
				else
				{
					// Without repository management the column and its final ? are removed,
					// leaving twelve columns and twelve placeholders.
					query = query.Replace(", guid", string.Empty);
					query = query.Replace(", ?)", ")");
				}
			}

			// Any [Sheet3] token is replaced by the table prefix just before execution.
			query = query.Replace("[Sheet3]", SQLTablePrefix);

			int res = ExecuteNonQuery(query, transaction, parameters.ToArray(), -1);
		}

		protected virtual DataSourceSettings ReadDataSourceSettings( DataTable table )
		{
			// An empty table yields default settings that are not applied.
			if (table.Rows.Count == 0)
			{
				return AppSettings.CreateDefaultSettings();
			}

			// The ConnectionType column of the first row is stored as LastConnectionKey, which
			// IsConnectionStringChanged compares later.
			LastConnectionKey = table.Rows[0]["ConnectionType"].ToString();
			string xml = table.Rows[0][StringTable.ReadString(80024)].ToString();

			if (string.IsNullOrEmpty(xml))
			{
				// Empty settings text yields defaults that are also applied.
				DataSourceSettings defaultSettings = AppSettings.CreateDefaultSettings();
				ApplySettings(defaultSettings);
				return defaultSettings;
			}

			try
			{
				DataSourceSettings settings = Serializer.Deserialize<DataSourceSettings>(xml, false);

				// Settings without a DBID get a new uppercase GUID and are applied, so the ID is
				// assigned once and reused after that.
				if (string.IsNullOrEmpty(settings.DBID))
				{
					settings.DBID = Guid.NewGuid().ToString().ToUpperInvariant();
					ApplySettings(settings);
				}

				return settings;
			}
			catch (Exception ex)
			{
				// Unreadable settings are logged, shown when the debug level is above 0, and
				// replaced by defaults that are not applied.
				ConnectionLogHelper.LogException(ex.ToString());

				if (AppConfig.ActionQueueSettings.DebugLevel > 0)
				{
					bool shown = AppServices.Dialogs.ShowWarning(xml, false);
				}

				return AppSettings.CreateDefaultSettings();
			}
		}

		protected virtual void AddUpgradeStep( string statement, bool allowTransaction = true, string token = null )
		{
			// VersionNumber is the list position plus one; e.g. three AddUpgradeStep calls and one
			// AddDisabledUpgradeStep call give versions 1 to 4 while the counter stays at 3.
			UpgradeScript script = new UpgradeScript(statement, upgradeSteps.Count + 1);
			script.AllowTransaction = allowTransaction;
			script.Token = token;
			UpgradeStepCount++;
			upgradeSteps.Add(script);
		}

		protected virtual void AddDisabledUpgradeStep( string statement, bool allowTransaction = true, string token = null )
		{
			// Disabled steps take a list position but not a count, so RunUpgrade stops there
			// unless beta upgrades are allowed.
			UpgradeScript script = new UpgradeScript(statement, upgradeSteps.Count + 1);
			script.AllowTransaction = allowTransaction;
			script.Token = token;
			script.Enabled = false;
			upgradeSteps.Add(script);
		}

		protected void UpdateConnection( Connection connection, IDbTransaction transaction, IConnectionSerializer serializer )
		{
			connection.SerializationMode = SerializationMode.ExcludeFlatRdmProperties;
			string data = serializer.Serialize(this, connection);

			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			// The base update text comes from the string table; the advanced form replaces it
			// below.
			string query = StringTable.ReadString(80041);

			List<IDbDataParameter> parameters = new List<IDbDataParameter>();
			parameters.Add(CreateParameter("p2", data));

			if (IsAdvancedDataSource)
			{
				query = StringTable.ReadString(80154);

				object securityGroupValue = connection.SecurityGroup;
				if (StringUtils.ToGuid(securityGroupValue) == Guid.Empty)
				{
					securityGroupValue = DBNull.Value;
				}

				parameters.Add(CreateParameter("p9", securityGroupValue));
				parameters.Add(CreateParameter("p3", connection.Name));
				parameters.Add(CreateParameter("p4", connection.ConnectionType));
				parameters.Add(CreateParameter("p5", connection.ConnectionSubType));
				parameters.Add(CreateParameter("p6", connection.Group));
				parameters.Add(CreateParameter("p7", DataTableConverter.GetHost(connection)));
				parameters.Add(CreateParameter("p8", DateTime.Now.ToUniversalTime()));
				parameters.Add(CreateParameter("p11", StringOrDbNull(SecurityContext.WindowsUserName)));
				parameters.Add(CreateParameter("p13", StringOrDbNull(SecurityContext.CurrentDataSourceName)));

				AddPasswordHashParameter(connection, parameters);

				if (Security != null && Security.CanManageRepositoryAccess)
				{
					// With repository management the guid fragment is replaced by string-table
					// text and the repository ID is added; otherwise the fragment is removed.
					query = query.Replace(", guid", string.Format(StringTable.ReadString(80676), StringTable.ReadString(80695)));

					parameters.Add(CreateParameter("p17", EmptyToDbNull(RepositoryID, true)));
				}
				else
				{
					query = query.Replace(", guid", string.Empty);
				}
			}

			// The ID is appended last, so under positional binding it must match the statement's
			// final placeholder.
			parameters.Add(CreateParameter("p1", ToDbValue(connection.ID)));
			query = query.Replace("[Sheet3]", SQLTablePrefix);

			int res = ExecuteNonQuery(query, transaction, parameters.ToArray(), -1);
		}
		
		static string GetProfileName( string sql )
		{
			// Profiler scopes are named by the SQL text itself.
			return "SQL: " + sql;
		}

		/// <summary>
		/// One key serves both directions of EncryptedLoginPassword; values stored under another
		/// key would no longer decrypt with it.
		/// </summary>
		static string GetPasswordKey()
		{
			return "PASSWORD_ENCRYPTION_KEY_PLACEHOLDER";
		}
		
		static void LogDeserializeFailure( CacheRecord di )
		{
			// Logs only with multi-thread loading and development debugging enabled, and only for
			// records whose Connection is still null.
			if (!IsMultiThreadLoadingEnabled)
			{
				return;
			}
			
			if (!AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Development))
			{
				return;
			}
			
			if (di.Connection != null)
			{
				return;
			}
			
			// The logged text prefers Data, then Value, then "(null)"; "Cached" reports whether
			// Data was set.
			string data = di.Data;
			
			if (string.IsNullOrEmpty(data))
			{
				data = di.Value;
				if (string.IsNullOrEmpty(data))
				{
					data = "(null)";
				}
			}
			
			ConnectionLogHelper.WriteDebugLog(string.Format("SQL: Unable to Deserialize Connection ({0}): {1}. Cached: {2}", di.ConnectionID, data, string.IsNullOrEmpty(di.Data) ? "No" : "Yes"), DebugLevel.Development, false);
		}

		static void ReadFrozenConnections( IDataReader reader, List<Connection> result )
		{
			if (reader == null)
			{
				return;
			}
			
			if (result == null)
			{
				return;
			}
			
			// Frozen rows are the next result set after the connection rows; without one, nothing
			// is added.
			if (!reader.NextResult())
			{
				return;
			}
			
			int securityGroupIndex = reader.GetOrdinal("SecurityGroup");
			int connectionIdIndex = reader.GetOrdinal("connectionid");
			int connectionTypeIndex = reader.GetOrdinal(StringTable.ReadString(56577));
			int groupIndex = reader.GetOrdinal(StringTable.ReadString(31081));
			while (reader.Read())
			{
				Guid? securityGroupValue = ReadNullableGuid(reader, securityGroupIndex);

				// Frozen entries are stubs carrying only ID, type, group and security group,
				// marked Frozen instead of being deserialized.
				Connection connection = new Connection();
				connection.ID = ReadGuid(reader, connectionIdIndex);
				connection.IntelligentCacheAction = IntelligentCacheAction.Frozen;
				connection.ConnectionType = (ConnectionType)ReadInt(reader, connectionTypeIndex);
				connection.Group = ReadString(reader, groupIndex);

				if (securityGroupValue != null)
				{
					connection.SecurityGroup = securityGroupValue.Value;
				}
				
				result.Add(connection);
			}
		}

		/// <summary>
		/// Only null becomes DBNull.Value; an empty string is kept, unlike EmptyToDbNull.
		/// </summary>
		static object StringOrDbNull(string value )
		{
			if (value == null)
			{
				return DBNull.Value;
			}
			
			return value;
		}

		static string TrimStatement( string item )
		{
			// Null or empty statements are returned as they are.
			if (string.IsNullOrEmpty(item))
			{
				return item;
			}

			return item.Trim();
		}

		IDbCommand CreateLoadCommand(IDbConnection networkConnection)
		{
			if (networkConnection == null)
			{
				return null;
			}

			// The connection is opened here, so the caller only disposes it.
			networkConnection.Open();

			// The base query is used as is for non-advanced sources; ApplyAttachmentColumns
			// replaces it for advanced ones.
			IDbCommand cmd = CreateCommand("SELECT ID AS connectionid, data FROM [Sheet3]Connection WHERE status <> 262143", networkConnection);

			// This text is passed by reference to the filters and may be rewritten before
			// ApplySessionCaching uses it.
			string idSelect = @"SELECT nextConnectionID FROM " + SQLTablePrefix + "RepositoryInfo;";

			// Order matters: the attachment step replaces the whole text, so it must run before
			// the steps that edit fragments of it; the security filter resets the keyword that
			// session caching then inserts.
			ApplyAttachmentColumns(cmd);
			ApplySecurityGroupFilter(cmd, ref idSelect);
			ApplySessionCaching(cmd, ref idSelect);
			ApplyRepositoryFilter(cmd);

			// The [Sheet3] token is resolved last, after every fragment edit that searches for it.
			cmd.CommandText = cmd.CommandText.Replace("[Sheet3]", SQLTablePrefix);

			PrepareCommand(cmd);

			return cmd;
		}

		void DeserializeConnections( List<CacheRecord> cdis, List<Connection> cons )
		{
			// Records are deserialized in bulk first; each one is then checked and, if still
			// empty, loaded and deserialized individually.
			Connection[] conns = CacheRecord.DeserializeAll(this, cdis);
			
			foreach (CacheRecord di in cdis)
			{
				LogDeserializeFailure(di);
				
				if (!EnsureDeserialized(di))
				{
					continue;
				}

				if (di.Connection != null)
				{
					// Only records holding a connection after that check are added to the list.
					cons.Add(di.Connection);
				}
			}
		}
		
		void ApplyAttachmentColumns( IDbCommand cmd )
		{
			if (cmd == null)
			{
				return;
			}
			
			// Non-advanced sources keep the base query; advanced ones get the string-table query
			// with attachment-count fragments kept or blanked by SupportAttachmentCount.
			if (!IsAdvancedDataSource)
			{
				return;
			}

			string query = StringTable.ReadString(80953);

			query = query.Replace(StringTable.ReadString(81303), SupportAttachmentCount ? StringTable.ReadString(81340) : string.Empty);

			query = query.Replace(StringTable.ReadString(81431), SupportAttachmentCount ? StringTable.ReadString(81466) : string.Empty);

			cmd.CommandText = query;
		}

		void ApplySessionCaching( IDbCommand cmd, ref string userIdKeyword )
		{
			if (cmd == null)
			{
				return;
			}

			if (!IsAdvancedDataSource)
			{
				return;
			}

			// Intelligent caching with user sessions binds the cache ID as p1 and ip1 and rewrites
			// column fragments; every other case removes the same fragments.
			if (SupportIntelligentCaching)
			{
				if (SessionCachingType == Daldevel.RemoteDesktopManager.SessionCachingType.UserSessions)
				{
					object intelligentCacheID = ToCacheParameter(IntelligentCacheID);
					AddCommandParameter(cmd, "p1", intelligentCacheID);

					// ip1 gets FrozenCacheID whenever IsEmptyCacheID reports EmptyCacheID as
					// empty; otherwise it gets the same value as p1.
					AddCommandParameter(cmd, "ip1", (IsEmptyCacheID(EmptyCacheID) ? ToCacheParameter(FrozenCacheID) : intelligentCacheID));

					string query = cmd.CommandText.Replace(@"trii, ", userIdKeyword + @", ");
					query = query.Replace(@"pcw.modified_by, pcw.created_by, ", SQLMaxVersion);
					query = query.Replace(@"Connection.UType AS ConnectionType, ", @"Connection.ConnectionType");

					cmd.CommandText = query;

					// Later steps see pcw.UserID as the keyword.
					userIdKeyword = "pcw.UserID";
				}
				else
				{
					// String.Replace leaves text unchanged when a fragment is absent, so each
					// removal applies only if earlier steps left that fragment in place.
					string query = cmd.CommandText.Replace(@"trii, ", string.Empty);
					query = query.Replace(@"Connection.UType AS ConnectionType, ", string.Empty);
					query = query.Replace(@"pcw.modified_by, pcw.created_by, ", string.Empty);
					cmd.CommandText = query;
				}
			}
			else
			{
				string query = cmd.CommandText.Replace(@"trii, ", string.Empty);
				query = query.Replace(@"Connection.UType AS ConnectionType, ", string.Empty);
				query = query.Replace(@"pcw.modified_by, pcw.created_by, ", string.Empty);

				cmd.CommandText = query;
			}
		}
		
		void ApplyRepositoryFilter( IDbCommand cmd )
		{
			if (cmd == null)
			{
				return;
			}

			if (!IsAdvancedDataSource)
			{
				return;
			}

			// Without repository management the repository condition is removed; otherwise it is
			// rewritten and the group is bound as a parameter.
			if ((Security == null) || !Security.CanManageRepositoryAccess)
			{
				cmd.CommandText = cmd.CommandText.Replace(" Sheet3.SecurityGroup = @repositorySecurityGroup AND ", string.Empty);
			}
			else
			{
				if (!string.IsNullOrEmpty(RepositoryID))
				{
					// new Guid throws FormatException when RepositoryID is not GUID text. A
					// non-empty GUID keeps rows in that group or with no group; an empty GUID or
					// missing ID switches to the SelectPublicAndDownloaded and SelectDeleted
					// functions.
					if (new Guid(RepositoryID) != Guid.Empty)
					{
						cmd.CommandText = cmd.CommandText.Replace(" Sheet3.SecurityGroup = @repositorySecurityGroup", " (Sheet3.SecurityGroup = @repositorySecurityGroup OR Sheet3.SecurityGroup is null)");
						AddCommandParameter(cmd, "repositorySecurityGroup", RepositoryID);

					}
					else
					{
						cmd.CommandText = cmd.CommandText.Replace(" Sheet3.SecurityGroup = @repositorySecurityGroup", " (" + SQLTablePrefix + "SelectPublicAndDownloaded(null) = 1 and " + SQLTablePrefix + "SelectDeleted(null) = 0)");
						AddCommandParameter(cmd, "repositorySecurityGroup", Guid.Empty);
					}
				}
				else
				{
					cmd.CommandText = cmd.CommandText.Replace(" Sheet3.SecurityGroup = @repositorySecurityGroup", " (" + SQLTablePrefix + "SelectPublicAndDownloaded(null) = 1 and " + SQLTablePrefix + "SelectDeleted(null) = 0)");
					AddCommandParameter(cmd, "repositorySecurityGroup", Guid.Empty);
				}
			}
		}

		void ApplySecurityGroupFilter( IDbCommand cmd, ref string userIdKeyword )
		{
			if (cmd == null)
			{
				return;
			}

			if (!IsAdvancedDataSource)
			{
				return;
			}

			// Runs before ApplyRepositoryFilter and edits the same fragment, so whichever matches
			// first consumes it.
			if ((Security == null) || !Security.CanManageRepositoryAccess)
			{
				cmd.CommandText = cmd.CommandText.Replace(" " + SQLTablePrefix + "Sheet3.SecurityGroup = @repositorySecurityGroup AND ", string.Empty);
			}
			else
			{
				if (!string.IsNullOrEmpty(RepositoryID))
				{
					// The incoming keyword text is placed in front of the rewritten condition, and
					// afterwards the keyword is set to pcw.UserID for ApplySessionCaching.
					cmd.CommandText = cmd.CommandText.Replace(" Sheet3.SecurityGroup = @repositorySecurityGroup", userIdKeyword + " (Sheet3.SecurityGroup = @repositorySecurityGroup OR Sheet3.SecurityGroup is null)");
					AddCommandParameter(cmd, "repositorySecurityGroup", RepositoryID);
				}
				else
				{
					cmd.CommandText = cmd.CommandText.Replace(" Sheet3.SecurityGroup = @repositorySecurityGroup", userIdKeyword + " (" + SQLTablePrefix + "SelectPublicAndDownloaded(null) = 1 and " + SQLTablePrefix + "SelectDeleted(null) = 0)");
				}

				userIdKeyword = "pcw.UserID";
			}
		}

		void LogIntelligentCacheStats( int intelligentRowCount, List<Connection> result )
		{
			if (IsMultiThreadLoadingEnabled)
			{
				if (SessionCachingType == Daldevel.RemoteDesktopManager.SessionCachingType.UserSessions)
				{
					ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter("SQL: Frozen ID: {0}", IntelligentCacheID), DebugLevel.Info, false);
				}
			}
			
			// The total counts only deserialized connections because frozen stubs are subtracted;
			// e.g. 4 frozen and 10 deserialized give 14 in the list and a logged total of 10.
			ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter("SQL: Intelligent List Total: {0}", result.Count - intelligentRowCount), DebugLevel.Info, false);

			if (IsMultiThreadLoadingEnabled)
			{
				if (SessionCachingType == Daldevel.RemoteDesktopManager.SessionCachingType.UserSessions)
				{
					ConnectionLogHelper.WriteDebugLog(Profiler.LogFormatter("SQL: Intelligent Versionned Rows Affected: {0}", intelligentRowCount), DebugLevel.Info, false);
				}
			}
		}

		void Initialize()
		{
			// Called only from the constructor, so steps are registered once per instance.
			RegisterUpgradeSteps();
		}

		void RunUpgrade( bool silent, IUpgradeLogger logger )
		{
			OnUpgradeStarting(silent);

			int targetVersion;

			// StopAtStep limits the target only in developer mode.
			if (StopAtStep != 0 && ProcessProvider.IsDeveloperMode)
			{
				targetVersion = StopAtStep;
			}
			else
			{
				targetVersion = UpgradeStepCount;
			}

			// Starts at the current version, so steps run from that index; e.g. version 2 with 5
			// steps runs indexes 2, 3 and 4 (logged as steps 3 to 5) and ends at version 5.
			for (int i = DatabaseVersion; i < targetVersion; i++)
			{
				UpgradeScript step = upgradeSteps[i];

				// A disabled step ends the run without error unless beta upgrades are allowed,
				// leaving the version below the target.
				if (!step.Enabled && !AllowBetaDatabaseUpgrade)
				{
					break;
				}

				string message = string.Format(StringTable.ReadString(593244), i + 1, Name);
				ConnectionLogHelper.InvokeCallback(message, logger);
				ConnectionLogHelper.LogMessage(message);

				if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Normal))
				{
					ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(593359) + step.Statement, DebugLevel.Normal, false);
				}

				try
				{
					OnUpgradeStepExecuting(step);
				}
				catch (Exception ex)
				{
					ConnectionLogHelper.LogError(StringTable.ReadString(593384));
					ConnectionLogHelper.LogError(ex, true);
					ConnectionLogHelper.InvokeCallback(StringTable.ReadString(78493) + ex, logger);
				}

				// An exception from Execute is not caught here; it stops the loop with
				// DatabaseVersion at the last completed step, so a later run resumes from the
				// failed step.
				step.Execute(this);
				ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(593463), DebugLevel.Normal, false);

				try
				{
					OnUpgradeStepStarted(step);
				}
				catch (Exception ex)
				{
					ConnectionLogHelper.LogError(StringTable.ReadString(593486));
					ConnectionLogHelper.LogError(ex, true);
					ConnectionLogHelper.InvokeCallback(StringTable.ReadString(78493) + ex, logger);
				}

				// The version is recorded after each step, not once at the end, so partial
				// progress is kept.
				DatabaseVersion = i + 1;
			}

			OnUpgradeFinished(silent);
		}

		byte[] ReadIntelligentCacheID( IDataReader reader )
		{
			// A cache ID is read only for intelligent caching with user sessions; otherwise the
			// empty ID is returned without advancing the reader, which changes which result set
			// ReadRepositoryID sees next.
			if (reader == null)
			{
				return EmptyCacheID;
			}
			
			if (!SupportIntelligentCaching)
			{
				return EmptyCacheID;
			}

			if (SessionCachingType != Daldevel.RemoteDesktopManager.SessionCachingType.UserSessions)
			{
				return EmptyCacheID;
			}

			if (reader.NextResult())
			{
				if (reader.Read())
				{
					// A NULL cache ID counts as empty; other values go through ToCacheID.
					if (reader[0] == DBNull.Value)
					{
						return EmptyCacheID;
					}
					else
					{
						return ToCacheID(reader[0]);
					}
				}
			}

			return EmptyCacheID;
		}

		List<CacheRecord> ReadConnectionData( IDbCommand cmd, out List<Connection> connections, out byte[] intelligentCacheID, out int intelligentRowCount, out Guid? repositoryID )
		{
			// Outputs are initialized first so they hold defined values even when cmd is null.
			intelligentRowCount = 0;
			connections = new List<Connection>();
			intelligentCacheID = EmptyCacheID;
			repositoryID = null;

			List<CacheRecord> result = new List<CacheRecord>();
			
			if (cmd == null)
			{
				return result;
			}
			
			// Result sets are consumed in a fixed order: connection rows, frozen rows when
			// user-session caching applies, the cache ID, then the repository ID; the load query
			// must emit them in that order.
			using (IDataReader reader = cmd.ExecuteReader())
			{
				ReadCacheRecords(reader, result);

				if (SupportIntelligentCaching)
				{
					if (SessionCachingType == Daldevel.RemoteDesktopManager.SessionCachingType.UserSessions)
					{
						ReadFrozenConnections(reader, connections);
						intelligentRowCount = connections.Count;
					}
				}

				intelligentCacheID = ReadIntelligentCacheID(reader);

				repositoryID = ReadRepositoryID(reader);
			}
			return result;
		}

		void ReadCacheRecords( IDataReader reader, List<CacheRecord> result )
		{
			if (reader == null)
			{
				return;
			}
			
			if (result == null)
			{
				return;
			}
			
			using (Profiler.BeginProfile("cac2546f1fb857f42133efa7b3f9c6e1883", true, ProfilerLevel.Normal))
			{
				// Ordinals are resolved once; optional columns are looked up only when their
				// feature flag is on, because GetOrdinal throws for a column the query did not
				// select.
				int index_connectionid = reader.GetOrdinal("connectionid");
				int index_data = reader.GetOrdinal("data");
				int index_attachmentCount = SupportAttachmentCount ? reader.GetOrdinal("attachmentCount") : -1;
				int index_attachemntPrivateCount = SupportAttachmentCount ? reader.GetOrdinal("attachmentPrivateCount") : -1;
				int index_todoOpenCount = SupportTodoOpenCount ? reader.GetOrdinal("todoOpenCount") : -1;
				int index_securityGroup = IsAdvancedDataSource ? reader.GetOrdinal("SecurityGroup") : -1;

				while (reader.Read())
				{
					CacheRecord di = new CacheRecord();
					
					di.ConnectionID = ReadGuid(reader, index_connectionid);
					// The data column is decoded here but deserialized later in
					// DeserializeConnections.
					di.Value = Serializer.DecodeData(reader.GetString(index_data));
					
					if (SupportAttachmentCount)
					{
						di.AttachmentCount = ReadInt(reader, index_attachmentCount);
						di.AttachmentPrivateCount = ReadInt(reader, index_attachemntPrivateCount);
					}

					if (SupportTodoOpenCount)
					{
						di.TodoOpenCount = ReadInt(reader, index_todoOpenCount);
					}

					if (IsAdvancedDataSource)
					{
						di.SecurityGroup = ReadNullableGuid(reader, index_securityGroup);
					}
					
					result.Add(di);
				}
			}
		}

		Guid? ReadRepositoryID( IDataReader reader )
		{
			if (reader == null)
			{
				return Guid.Empty;
			}

			// Without repository management, or when no further result set exists, Guid.Empty is
			// returned, which GetConnections accepts.
			if (Security.CanManageRepositoryAccess == false)
			{
				return Guid.Empty;
			}

			if (reader.NextResult())
			{
				if (reader.Read())
				{
					// An empty or NULL result gives null, which makes GetConnections cancel; a
					// value is unboxed and must be a Guid.
					if (reader[0] == DBNull.Value)
					{
						return null;
					}
					else
					{
						return (Guid?)reader[0];
					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				return Guid.Empty;
			}
		}

		void AddPasswordHashParameter( Connection connection, List<IDbDataParameter> parameters )
		{
			string hash = null;

			// The hash parameter stays null, stored as NULL, when there is no connection password.
			if (!string.IsNullOrEmpty(SecurityContext.CurrentConnectionPassword))
			{
				hash = EncryptWithConnectionPassword(ConnectionLabels.GetPasswordFingerprint(connection, false));
			}

			parameters.Add(CreateParameter("p12", hash));
		}

		/// <summary>
		/// Null always becomes DBNull.Value, and an empty string does too when valueAsNull is true;
		/// e.g. ("", false) returns "".
		/// </summary>
		object EmptyToDbNull(string value, bool valueAsNull = true)
		{
			if (value == null)
			{
				return DBNull.Value;
			}
			
			if (valueAsNull)
			{
				if (value == string.Empty)
				{
					return DBNull.Value;
				}
			}
			
			return value;
		}

		void SavePrivateNote(string privateNote)
		{
			using (IDbConnection conn = OpenConnection())
			{
				conn.Open();

				IDbTransaction transaction = conn.BeginTransaction();

				try
				{
					// The format placeholders receive the table prefix, a string-table fragment
					// chosen by CanManageTemplates, and the modified_by fragment when templates
					// can be managed.
					string sql = @"update {0}Connection set privateNote = {1}, privateNoteHash = {2}  where id = ?";
					string modifier = string.Empty;

					if (Security.CanManageTemplates)
					{
						modifier = ", modified_by = ?";
					}

					sql = string.Format(sql, SQLTablePrefix, Security.CanManageTemplates ? StringTable.ReadString(82686) : StringTable.ReadString(82709), modifier);

					string hash = privateNote;
					// The hash is the 32-bit hash code of the note, written as text, and is null
					// for an empty note.
					string hashCode = string.IsNullOrEmpty(hash) ? null : StringUtils.GetHashCode32(hash).ToString();

					List<IDbDataParameter> parameters = new List<IDbDataParameter>();
					parameters.Add(CreateParameter(@"p1", string.IsNullOrEmpty(hash) ? (object)DBNull.Value : hash));
					
					if (Security.CanManageTemplates)
					{
						parameters.Add(CreateParameter(@"p1", string.IsNullOrEmpty(hashCode) ? (object)DBNull.Value : hashCode));
					}
					
					// Parameters are added in placeholder order with the user ID last, because
					// binding is positional.
					parameters.Add(CreateParameter(@"p2", SecurityContext.UserInfoID));

					int res = ExecuteNonQuery(sql, transaction, parameters.ToArray(), -1);

					transaction.Commit();
				}
				catch (Exception ex)
				{
					// Failures are rolled back, logged and shown; nothing is rethrown.
					RollbackQuietly(transaction);
					bool flag = ConnectionLogHelper.LogException(ex);
					AppServices.Dialogs.ShowError(ErrorMessages.UnableToSaveConnectionOverridesCrLfCrLf + ex.Message);
				}
			}
		}

		bool EnsureDeserialized( CacheRecord di )
		{
			// With multi-thread loading, a record already holding a connection is accepted as is.
			if (IsMultiThreadLoadingEnabled)
			{
				if (di.Connection != null)
				{
					return true;
				}
			}
			
			bool showDebug = (di.Connection == null) && AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Development);
			
			// Otherwise the record's data is loaded before deserializing; a record with no data or
			// no resulting connection returns false and is skipped by DeserializeConnections.
			di.LoadData(this, true);
			
			if (showDebug)
			{
				ConnectionLogHelper.WriteDebugLog(string.Format("SQL: Forcing Deserialize Connection ({0})", string.IsNullOrEmpty(di.Data) ? "No" : "Yes"), DebugLevel.Development, false);
			}

			if (string.IsNullOrEmpty(di.Data))
			{
				return false;
			}

			di.Deserialize(false);
			
			if (showDebug)
			{
				ConnectionLogHelper.WriteDebugLog(string.Format("SQL: Force Deserialize Connection result: {0}", di.Connection == null ? "No" : "Yes"), DebugLevel.Development, false);
			}
			
			if (di.Connection == null)
			{
				return false;
			}

			return true;
		}
	}
}

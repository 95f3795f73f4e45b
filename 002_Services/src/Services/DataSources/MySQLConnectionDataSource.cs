/*
 * Connects the application's data-source layer to a MySQL server. It builds MySQL connection
 * strings from host, port, database and credentials, and prompts for credentials when asked to. It
 * also feeds the base class's settings, connection and schema-upgrade machinery with
 * MySQL-specific commands, parameters and dialect strings. Most database work starts from
 * ConnectionString, which resolves the session user and password, sometimes through a dialog loop,
 * and caches them in ConnectionUserName and ConnectionPassword. Upgrade steps are registered from
 * string-table entries in a fixed order, and the upgrade hooks react to the tokens attached to
 * some of those steps. The schema version is cached in dbVersion and cleared once an upgrade
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using MySql.Data.MySqlClient;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Properties marked XmlIgnore are not written by the XML serializer, so the plaintext
    /// Password, the session credentials and the cached DatabaseVersion stay in memory only, while
    /// SafePassword carries the encrypted password into storage.
    /// </summary>
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class MySQLConnectionDataSource : DatabaseDataSource
    {
        /// <summary>
        /// Each id is read from the string table and registered as one upgrade step, in array
        /// order. RegisterUpgradeSteps adds them after the four leading steps and before the
        /// VERSION_IF step.
        /// </summary>
        private static readonly int[] UpgradeScriptIds =
        {
            145979, 146585, 147901, 149183, 149801, 152703, 153721, 154239, 160881, 162439,
            163081, 163729, 165035, 165869, 166203, 166469, 166735, 167001, 167275, 167549,
            167823, 168081, 168339, 168597, 168851, 169105, 169359, 171163, 172695, 172857,
            173837, 175921, 177629, 179403, 179635, 179895, 180139, 180375, 180607, 180831,
            181059, 181287, 181519, 181751, 181959, 182203, 182427, 182663, 182776, 182891,
            162439, 163081, 160881, 183037, 183140, 183241, 181519, 181059, 181751, 183332,
            183736, 184150, 184302, 184466, 184708, 185118, 185654, 188146, 190770, 192592,
            195408, 195640, 196076, 196490, 196904, 197318, 197708, 198092, 198476, 198610,
            198768, 196076, 196490, 196904, 197318, 197708, 198092, 198960, 199003
        };

        /// <summary>
        /// These are registered after the VERSION_IF step, in array order, so they always run after
        /// the column-dropping work done for that token.
        /// </summary>
        private static readonly int[] LateUpgradeScriptIds =
        {
            199145, 199266, 199379, 199551, 199727, 119705, 119841, 119991, 199911, 200028,
            200137, 200248, 200369, 201475, 202579, 203259, 203370, 203592, 203760, 203944,
            204888, 205520, 205776, 205940, 206086, 211188, 211944, 212080
        };

        /// <summary>
        /// -1 means the version has not been read yet. SqlDatabaseVersion also returns -1 on
        /// failure, so a failed read is retried on the next DatabaseVersion access instead of being
        /// cached.
        /// </summary>
        private int dbVersion = -1;

        /// <summary>
        /// Timeout is the connection timeout given to MySqlConnectionStringBuilder, and
        /// CommandTimeout is applied per command by PrepareCommand.
        /// </summary>
        public MySQLConnectionDataSource()
        {
            Timeout = 30;
            CommandTimeout = 60;
            // Connection strings leave the port out when it is 3306 or 0, so the driver's default
            // port is used in both cases.
            Port = 3306;
        }

        /// <summary>
        /// Locking applies only to user/password logins. Under integrated security there is no
        /// password to ask for again, which is how AskPassword clears a lock.
        /// </summary>
        public override bool AllowLock => !IntegratedSecurity && !DisableLock;

        /// <summary>
        /// Applied only when positive and only when PrepareCommand runs with UseSQLConnection
        /// enabled.
        /// </summary>
        public int CommandTimeout { get; set; }

		/// <summary>
		/// This is the password for the current session. It is filled by a credentials dialog or
		/// copied from the stored Password on the first ConnectionString read.
		/// </summary>
		[XmlIgnore]
		public SecureString ConnectionPassword { get; set; }

        /// <summary>
        /// Reading this property has side effects. It may open a modal credentials loop, and it
        /// fills ConnectionUserName and ConnectionPassword from the stored User and Password when
        /// they are empty, so later reads reuse the session values.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                var cnx = new MySqlConnectionStringBuilder
                {
                    Server = Host,
                    Database = Database,
                    ConnectionTimeout = (uint)Timeout
                };

                // Port 0 is treated like the default. For example, Port 3307 adds "port=3307",
                // while 3306 and 0 add nothing.
                if (Port != 3306 && Port != 0)
                {
                    cnx.Port = Convert.ToUInt32(Port);
                }

                if (!IntegratedSecurity)
                {
                    // A prompt appears only when AlwaysAskForPassword is set and a session value
                    // is missing. The loop repeats until the credentials are accepted or the
                    // dialog is cancelled, and it is prefilled with the stored User.
                    if (AlwaysAskForPassword && (ConnectionPassword.IsNullOrEmpty() || string.IsNullOrEmpty(ConnectionUserName)))
                    {
                        while (true)
                        {
                            var param = AppServices.Dialogs.ShowCredentialsDialog(User, UserNameEditable, Database);

                            if (!param.Cancel)
                            {
                                // Credentials count as accepted when the test connection opens, or
                                // when its error text contains the DbCreateNoAccess message.
                                if (CheckConnection(param.UserName, param.Password.FromSecureString(), out var error) || error.Contains(ErrorMessages.DbCreateNoAccess))
                                {
                                    ConnectionUserName = param.UserName;
                                    ConnectionPassword = param.Password;
                                    break;
                                }
                                else
                                {
                                    AppServices.Dialogs.ShowMessage(ErrorMessages.TheDatabaseUserOrPasswordIsInvalid, false);
                                }
                            }
                            else
                            {
                                // Cancelling aborts the whole read. GetDataSourceSettings rethrows
                                // CancelledException instead of falling back to its second query.
                                throw new CancelledException();
                            }
                        }
                    }
                   

                    // Stored values fill any session value still empty after the prompt.
                    if (ConnectionPassword.IsNullOrEmpty())
                    {
                        ConnectionPassword = Password.ToSecureString();
                    }

                    if (string.IsNullOrEmpty(ConnectionUserName))
                    {
                        ConnectionUserName = User;
                    }

                    // Empty values are not set, so the builder leaves those keys out of the string
                    // entirely.
                    if (!ConnectionPassword.IsNullOrEmpty())
                    {
                        cnx.Password = ConnectionPassword.FromSecureString();
                    }
                    if (!string.IsNullOrEmpty(ConnectionUserName))
                    {
                        cnx.UserID = ConnectionUserName;
                    }
                }

                var connectionString = cnx.ToString();
                // Under integrated security no user or password is set. Instead, the suffix
                // ExtractKeySuffix takes from the machine key is appended as an extra segment
                // after the builder's output.
                if (IntegratedSecurity)
                {
                    var winCred = ExtractKeySuffix(AppServices.Crypto.MachineKey);
                    connectionString = $@"{connectionString};{winCred}";
                }
                // FilterConnectionStringParts runs last, so it sees the appended suffix as well.
                connectionString = FilterConnectionStringParts(connectionString);
                return connectionString;
            }
        }

		[XmlIgnore]
		public string ConnectionUserName { get; set; }

        public override App.Connections.ImageResource DashboardImageLarge => ImageLoader.LoadImage(ImageKeys.DashboardMySQLLarge);

        public string Database { get; set; }

        /// <summary>
        /// The version is read lazily and cached. A missing version table yields 0, any other MySQL
        /// error yields -1, and a write here replaces the cached value directly.
        /// </summary>
        [XmlIgnore]
        public override int DatabaseVersion
        {
            get
            {
                if (dbVersion < 0)
                {
                    dbVersion = SqlDatabaseVersion();
                }
                return dbVersion;
            }
            set => dbVersion = value;
        }

        public override DataSourceCategory DataSourceCategory => DataSourceCategory.Server;
        public override DataSourceCategoryDetail DataSourceCategoryDetail => DataSourceCategoryDetail.Sql;
        public override DataSourceType DataSourceType => DataSourceType.MySQL;
        public override DataSourceUsage DataSourceUsage => DataSourceUsage.Partial;

        /// <summary>
        /// Prefixing the separator makes the script begin with the MySqlScript delimiter used in
        /// ExecuteScript.
        /// </summary>
        public override string DBScriptFullUpgrade => $"{UpgradeScriptSeparator}{base.DBScriptFullUpgrade}{Environment.NewLine}";

        /// <summary>
        /// Foreign-key checks are turned off so the tables can be dropped in this order despite
        /// references between them, then turned back on for the session.
        /// </summary>
        public override string DBScriptInit => @"
            SET foreign_key_checks = 0;
            DROP TABLE IF EXISTS CREDENTIALENTRYSECURITY;
            DROP TABLE IF EXISTS ENTRYSECURITYGROUP;
            DROP TABLE IF EXISTS SECURITYGROUP;
            DROP TABLE IF EXISTS CONNECTIONSETTINGS;
            DROP TABLE IF EXISTS CONNECTIONS;
            DROP TABLE IF EXISTS VAULT;
            DROP TABLE IF EXISTS GENERALSETTINGS;
            DROP TABLE IF EXISTS VERSIONTABLE;
            SET foreign_key_checks = 1;
";

        /// <summary>
        /// The user part is chosen in priority order: the integrated-security label, then the
        /// session user, then the stored User.
        /// </summary>
        public override string Description
        {
            get
            {
                string userInfo;

                if (IntegratedSecurity)
                {
                    userInfo = Labels.chkIntegratedSecurity;
                }
                else if (!string.IsNullOrEmpty(ConnectionUserName))
                {
                    userInfo = ConnectionUserName;
                }
                else
                {
                    userInfo = User;
                }

                return string.Format(ErrorMessages.MySQLConnectionDataSourceDescriptionFormat, base.Description, Database, userInfo);
            }
        }

        public string Host { get; set; }

        public override App.Connections.ImageResource ImageLarge => ImageLoader.LoadImage(ImageKeys.DataSourceMySQLLarge);

        public override App.Connections.ImageResource ImageSmall => ImageLoader.LoadImage(ImageKeys.DataSourceMySQLSmall);

        public bool IntegratedSecurity { get; set; }
        public override bool IsAdvancedDataSource => true;
        public override int MaxUpgradeRetry => 1;

        /// <summary>
        /// Unlike ConnectionString, this getter never prompts and never reads or writes the session
        /// credentials. It uses the stored User and Password directly and clears both under
        /// integrated security.
        /// </summary>
        public string MySqlConnectionString
        {
            get
            {
                var cnx = new MySqlConnectionStringBuilder
                {
                    Server = Host,
                    UserID = User,
                    Password = Password,
                    Database = Database,
                    ConnectionTimeout = (uint)Timeout
                };

                if (IntegratedSecurity)
                {
                    cnx.Password = null;
                    cnx.UserID = null;
                }

                if (Port != 3306 && Port != 0)
                {
                    cnx.Port = Convert.ToUInt32(Port);
                }

                var connectionString = cnx.ToString();
                if (IntegratedSecurity)
                {
                    var winCred = ExtractKeySuffix(AppServices.Crypto.MachineKey);
                    connectionString = $@"{connectionString};{winCred}";
                }
                connectionString = FilterConnectionStringParts(connectionString);
                return connectionString;
            }
        }

        /// <summary>
        /// Reads decrypt SafePassword and writes encrypt into it, both using GenerateExtraSecret.
        /// An empty SafePassword reads as an empty string, and an empty value is stored as empty
        /// without encryption.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                if (string.IsNullOrEmpty(SafePassword))
                {
                    return string.Empty;
                }

                return AppServices.Crypto.Decrypt(SafePassword, GenerateExtraSecret());
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafePassword = string.Empty;
                    return;
                }

                SafePassword = AppServices.Crypto.Encrypt(value, GenerateExtraSecret());
            }
        }

        [DefaultValue(3306)]
        public int Port { get; set; }

        /// <summary>
        /// This is the serialized, encrypted form. CopySettingsTo and ResetLogin work on it rather
        /// than on the plaintext Password.
        /// </summary>
        public string SafePassword { get; set; }

        public override bool SupportDataSourceInfoHtml => true;
        public override bool SupportIntelligentCaching => true;
        public override bool SupportPingOnline => true;
        public int Timeout { get; set; }

        public override string TypeName => @"MySQL";

        public string User { get; set; }
        public bool UserNameEditable { get; set; }

		/// <summary>
		/// The backtick quotes identifiers, and PrepareCommand turns square brackets into it.
		/// </summary>
		protected override string SQLBackslash => @"`";
		protected override string SQLConcatPrefix => @"CONCAT(";
		protected override string SQLConcatSeperator => @",";
		protected override string SQLLikeEscape => @"'|'";
		/// <summary>
		/// Returns the Unix time of the latest TIMESTAMP in the version history. GetSessionCacheKey
		/// and the VERSION_START upgrade hook both use it.
		/// </summary>
		protected override string SQLMaxVersion => $"SELECT UNIX_TIMESTAMP(MAX(TIMESTAMP)) FROM {VersionhistoryTable}";

		/// <summary>
		/// Used as the MySqlScript delimiter in ExecuteScript, and substituted for {0} in every
		/// upgrade script by AddUpgradeStep.
		/// </summary>
		protected override string UpgradeScriptSeparator => @"// ";

		/// <summary>
		/// Opens the given connection, converts the driver's databases schema collection with
		/// WebExtensions.ToTable, and disposes the connection when done.
		/// </summary>
		public static SchemaDataTable ReadSchema(string connection)
        {
            using (var cnx = new MySqlConnection(connection))
            {
                cnx.Open();
                return WebExtensions.ToTable(cnx.GetSchema(MySqlConstants.DatabasesCollection));
            }
        }

		/// <summary>
		/// Removes every occurrence of a string-table entry and every NUL character, then keeps at
		/// most the last 16 characters. For example, a 20-character remainder keeps the characters
		/// from index 4 to the end. Null or empty input is returned as is.
		/// </summary>
		public static string ExtractKeySuffix(string credential)
		{
			if (string.IsNullOrEmpty(credential))
			{
				return credential;
			}

			var result = credential.Replace(StringTable.ReadString(6228), string.Empty).Replace(Encoding.UTF8.GetString(new byte[] { 0 }), string.Empty);
			if (result.Length > 16)
			{
				result = result.Substring(result.Length - 16, 16);
			}

			return result;
		}

		/// <summary>
		/// Returns an empty string when the connection opens, and otherwise the exception message.
		/// No exception escapes.
		/// </summary>
		public static string GetConnectionError(string connection)
        {
            try
            {
                using (var cnx = new MySqlConnection(connection))
                {
                    cnx.Open();
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// After the base copy, MySQL fields are copied only when the target has this same type.
        /// The session credentials are copied too, so the copy needs no new prompt.
        /// </summary>
        public override void CopySettingsTo(DataSource2 o)
        {
            base.CopySettingsTo(o);
            var dsc = o as MySQLConnectionDataSource;
            if (dsc == null)
                return;
            dsc.Database = Database;
            dsc.IntegratedSecurity = IntegratedSecurity;
            dsc.SafePassword = SafePassword;
            dsc.Host = Host;
            dsc.User = User;
            dsc.AlwaysAskForPassword = AlwaysAskForPassword;
            dsc.ConnectionPassword = ConnectionPassword;
            dsc.ConnectionUserName = ConnectionUserName;
            dsc.Timeout = Timeout;
            dsc.CommandTimeout = CommandTimeout;
            dsc.UserNameEditable = UserNameEditable;
            dsc.NormalizedConnectionString = NormalizedConnectionString;
            dsc.Port = Port;
        }

        /// <summary>
        /// Reverses the bytes before BitConverter reads them, so on a little-endian machine the
        /// input is read as big-endian. For example, seven zero bytes followed by 1 give 1. At
        /// least 8 bytes are needed.
        /// </summary>
        public override object DeserializeUInt64(byte[] value)
        {
            var byteArray = Enumerable.Reverse(value).ToArray();
            var ulongValue = BitConverter.ToUInt64(byteArray, 0);
            return ulongValue;
        }

        /// <summary>
        /// This mirrors DeserializeUInt64: 1UL becomes seven zero bytes followed by 1. Values that
        /// are not ulong go to the base method.
        /// </summary>
        public override byte[] SerializeUInt64(object value)
        {
            if (value is ulong v)
            {
                var bytes = BitConverter.GetBytes(v);
                return Enumerable.Reverse(bytes).ToArray();
            }

            return base.SerializeUInt64(value);
        }

        /// <summary>
        /// With UseSQLConnection on, this returns a new, unopened MySqlConnection, so callers must
        /// call Open themselves, as GetConnections2 and SaveConnections do.
        /// </summary>
        public override IDbConnection OpenConnection(string connectionString)
        {
            if (AppConfig.ActionQueueSettings.UseSQLConnection)
            {
                return new MySqlConnection(connectionString);
            }

            return base.OpenConnection(connectionString);
        }

        /// <summary>
        /// Clears the stored password and forces the credentials loop on the next ConnectionString
        /// read. ClearCredentials, by contrast, keeps SafePassword.
        /// </summary>
        public override void ResetLogin()
        {
            base.ResetLogin();

            SafePassword = string.Empty;
            AlwaysAskForPassword = true;
        }

        /// <summary>
        /// MySqlScript splits the query on the "// " delimiter and runs each statement. The cast
        /// requires the connection to be a MySqlConnection.
        /// </summary>
        public override int ExecuteScript(string query, IDbConnection cnx)
        {
            var script = new MySqlScript();
            script.Query = query;
            script.Delimiter = UpgradeScriptSeparator;
            script.Connection = (MySqlConnection)cnx;
            return script.Execute();
        }

        /// <summary>
        /// Runs the script on the connection that owns the transaction.
        /// </summary>
        public override int ExecuteScript(string query, IDbTransaction trx)
        {
            var cnx = trx.Connection;

            return ExecuteScript(query, cnx);
        }

        /// <summary>
        /// First reads only the row for SessionCacheTag. On any failure other than a cancelled
        /// credentials prompt, it reads the whole settings table instead.
        /// </summary>
        public override DataSourceSettings GetDataSourceSettings()
        {
            DataTable dt;
            try
            {
                dt = ExecuteDataTable($"SELECT * FROM {ConnectionsettingsTable} WHERE ID='{SessionCacheTag}'", null);
            }
            catch (CancelledException)
            {
                throw;
            }
            catch
            {
                dt = ExecuteDataTable($"SELECT * FROM {ConnectionsettingsTable}", null);
            }
            

            return ReadDataSourceSettings(dt);
        }

        /// <summary>
        /// Reads inside the caller's transaction, with no fallback query.
        /// </summary>
        public DataSourceSettings LoadSettings(IDbTransaction tr)
        {
            var cmd = $"SELECT * FROM {ConnectionsettingsTable} WHERE ID='{SessionCacheTag}'";
            var dt = base.ExecuteDataTable(cmd, null, tr);

            return ReadDataSourceSettings(dt);
        }

        public override string GetSchemaDump()
        {
            return SchemaExporter.ExportSchema(ConnectionString);
        }

        /// <summary>
        /// Joins each connection to its settings rows and keeps only rows typed as a Wake-on-LAN
        /// MAC address, reading the ID, Value and SecurityGroupID columns. A null connection gives
        /// an empty array.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Connection[] GetConnections2()
        {
            using (var cnx = OpenConnection(-1, false))
            {
                if (cnx == null)
                    return new Connection[0];

                var result = new List<CacheRecord>();

                cnx.Open();
                using (var cmd = CreateCommand($"SELECT {ConnectionsTable}.{DatabaseColumns.ID} AS ID, {ConnectionsettingsTable}.{DatabaseColumns.Value}, {ConnectionsettingsTable}.{DatabaseColumns.SecurityGroupID} FROM {ConnectionsettingsTable}, {ConnectionsTable} WHERE ( ({ConnectionsTable}.{DatabaseColumns.ID} = {ConnectionsettingsTable}.{DatabaseColumns.ID}) AND {ConnectionsettingsTable}.{DatabaseColumns.Type} = {(int)ConnectionSetting.EntryType.WakeonLanMacAddress})", cnx))
                {
                    PrepareCommand(cmd);
                    using (IDataReader rd = cmd.ExecuteReader())
                    {
                        // Column ordinals are looked up once, before the loop, rather than per
                        // row.
                        int ID_FIELD_INDEX = rd.GetOrdinal(DatabaseColumns.ID);
                        int VALUE_FIELD_INDEX = rd.GetOrdinal(DatabaseColumns.Value);
                        int SECURITY_GROUP_ID_FIELD_INDEX = rd.GetOrdinal(DatabaseColumns.SecurityGroupID);

                        while (rd.Read())
                        {

                            try
                            {
                                CacheRecord cn = new CacheRecord()
                                {
                                    ConnectionID = ReadGuid(rd, ID_FIELD_INDEX),
                                    Value = rd.GetString(VALUE_FIELD_INDEX),
                                    SecurityGroup = ReadNullableGuid(rd, SECURITY_GROUP_ID_FIELD_INDEX)
                                };

                                result.Add(cn);

                            }
                            catch (Exception ex)
                            {
                                // A row that fails to read is skipped after HandleThreadAbort, so
                                // one bad row does not stop the rest.
                                ConnectionLogHelper.HandleThreadAbort(ex);
                            }

                        }
                    }
                }

                return CacheRecord.DeserializeAll(this, result);
            }
        }

        /// <summary>
        /// Sets IsLocked only when AllowLock holds. AskPassword clears it after a successful login.
        /// </summary>
        public override void LockIfAllowed()
        {
            base.LockIfAllowed();
            if (AllowLock)
            {
                IsLocked = true;
            }
        }

        public override bool PingServer()
        {
            try
            {
                if (string.IsNullOrEmpty(Host))
                {
                    return false;
                }
                // With pinging disabled, or a host containing "amazonaws" in any letter case, the
                // server is reported online without any probe.
                if (PingOnlineMethod == PingOnlineMethod.None || Host.ToLower().Contains(@"amazonaws"))
                {
                    return true;
                }

                // Probes a TCP port given as "host:port", for example "db1:3306". Any exception is
                // logged and reported as offline.
                var tcp = Host + ":" + Port;
                return HostUtilities.IsPortOpen(tcp);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return false;
            }
        }

        public override void PrepareCommand(IDbCommand cmd)
        {
            if (!AppConfig.ActionQueueSettings.UseSQLConnection)
                return;

            var commandText = cmd.CommandText;
            foreach (var item in cmd.Parameters)
            {
                var param = (IDbDataParameter)item;
                commandText = commandText.ReplaceFirst("?", "@" + param.ParameterName.TrimStart('@'));
            }
            cmd.CommandText = commandText.Replace("[", SQLBackslash).Replace("]", SQLBackslash);

            if (CommandTimeout > 0)
            {
                cmd.CommandTimeout = CommandTimeout;
            }
        }

        /// <summary>
        /// Deletes the given connections and, when settings are supplied, saves them, all in one
        /// transaction. Any exception rolls the transaction back, shows the full exception text and
        /// returns false.
        /// </summary>
        public bool SaveConnections(Daldevel.RemoteDesktopManager.Business.Connection[] connections, DataSourceSettings dsc)
        {
            using(var cnx = OpenConnection(-1, false))
            {
                if (cnx == null)
                    return false;

                cnx.Open();
                using (var tr = cnx.BeginTransaction())
                {
                    try
                    {
                        var ret = DeleteConnections(connections, tr, AppServices.Providers.ActiveProvider);

                        if (dsc != null)
                        {
                            SaveSettings(dsc, tr);
                        }

                        tr.Commit();
                        return true;

                    }
                    catch (Exception ex)
                    {
                        RollbackQuietly(tr);
                        AppServices.Dialogs.ShowMessage(ex.ToString(), false);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears only the in-memory credentials and the cached password, leaving SafePassword and
        /// AlwaysAskForPassword unchanged.
        /// </summary>
        public override void ClearCredentials()
        {
            ConnectionPassword = StringUtils.EmptySecureString;
            ConnectionUserName = string.Empty;
            CachedPassword = string.Empty;
        }

        /// <summary>
        /// Errors are shown as an error dialog after a rollback and are not rethrown, so callers
        /// cannot tell whether the save succeeded.
        /// </summary>
        public override void SaveDataSourceSettings(DataSourceSettings dsc)
        {
            using (var cnx = OpenConnection(-1, false))
            {
                if (cnx == null)
                    return;

                cnx.Open();
                using (var tr = cnx.BeginTransaction())
                {
                    try
                    {
                        SaveSettings(dsc, tr);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        RollbackQuietly(tr);
                        AppServices.Dialogs.ShowError(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// REPLACE INTO inserts the row and replaces any existing row that clashes on a primary or
        /// unique key. The serialized settings are stored under SessionCacheTag.
        /// </summary>
        public void SaveSettings(DataSourceSettings dsc, IDbTransaction tr)
        {
            var param = new List<IDbDataParameter>();
            param.Add(CreateParameter("@ID", SessionCacheTag));
            param.Add(CreateParameter("@Value", Serializer.Serialize(dsc)));

            var rowCount = ExecuteNonQuery($"REPLACE INTO {ConnectionsettingsTable}(ID,Value) Values (@ID,@Value)", tr, param.ToArray(), -1);
        }

        /// <summary>
        /// Unlike the loop in ConnectionString, this makes a single attempt, keeps the user name
        /// read-only, and does not accept a DbCreateNoAccess error. On success it stores the
        /// credentials and unlocks.
        /// </summary>
        public override bool AskPassword()
        {
            ConnectionLogHelper.WriteDebugLog("MySQLConnectionDataSource.ShowDbPasswordDialog: " + new System.Diagnostics.StackTrace(), DebugLevel.Trace, false);

            var param = AppServices.Dialogs.ShowCredentialsDialog(ConnectionUserName, false, Database);

            if (param.Cancel)
            {
                return false;
            }

            if (CheckConnection(param.UserName, param.Password.FromSecureString(), out var error))
            {
                ConnectionUserName = param.UserName;
                ConnectionPassword = param.Password;
                IsLocked = false;
                return true;
            }

            AppServices.Dialogs.ShowMessage(ErrorMessages.InvalidPasswordEntered + ' ' + error, false);
            return false;
        }

        /// <summary>
        /// Deletes every settings row except the one for the current SessionCacheTag, inside the
        /// caller's transaction. Without a transaction it does nothing.
        /// </summary>
        internal override void AfterConnectionsSaved(IEnumerable<Daldevel.RemoteDesktopManager.Business.Connection> connections, IDbTransaction tr)
        {
            if (tr == null)
                return;
			var rowCount = ExecuteNonQuery($"DELETE FROM {ConnectionsettingsTable} WHERE ID <> '{SessionCacheTag}'", tr);
        }

        protected internal IDbDataParameter CreateParameter(string parameterName, MySqlDbType type)
        {
            return new MySqlParameter(parameterName, type);
        }

        protected internal IDbDataParameter CreateParameter(string parameterName, MySqlDbType type, int iLen)
        {
            return new MySqlParameter(parameterName, type, iLen);
        }

        /// <summary>
        /// For steps tagged Select, and only for non-administrators, the temporary security table
        /// is dropped before the step runs. Administrators skip this.
        /// </summary>
        protected override void OnUpgradeStepStarted(UpgradeScript cmdParsing)
        {
            var token = cmdParsing.Token;
            if (token != null)
            {
                switch (token)
                {
                    case Token.Select:
                    {
                            if (Security.AdministratorAccess)
                                return;
                            IDbDataParameter[] param = new IDbDataParameter[3];
                            param[0] = CreateParameter("@UserID", Security.ActiveUserID);
                            param[1] = CreateParameter("@UserID1", Security.ActiveUserID);
                            param[2] = CreateParameter("@UserID2", StringTable.ReadString(140050));
                            var ret = ExecuteNonQuery($"DROP TEMPORARY TABLE IF EXISTS {SQLSecurityTable};", param);

                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Clearing the cache makes the next DatabaseVersion read query the upgraded schema instead
        /// of returning the version read before the upgrade.
        /// </summary>
        protected override void OnUpgradeFinished(bool success)
        {
            dbVersion = -1;
            base.OnUpgradeFinished(success);
        }

        protected override void OnUpgradeStepExecuting(UpgradeScript cmdParsing)
        {
            string token = cmdParsing.Token;
            if (token != null)
            {
                switch (token)
                {
                    // When the version history holds a positive latest timestamp, this sets the
                    // session variable @VAR. A null or zero result skips it.
                    case Token.VERSION_START:
                        {
                            var maxVersion = ExecuteScalar<long?>($"{SQLMaxVersion};");

                            if (maxVersion != null)
                            {
                                if (maxVersion > 0)
                                {
                                    var ret = ExecuteNonQuery("SET @VAR = 'Placebo'");
                                }
                            }
                            break;
                        }
                    // SkipExecute stops the step's own script from running. Instead, every column
                    // of the settings table is listed, and a DROP COLUMN is tried for each one on
                    // a separate connection.
                    case Token.VERSION_IF:
                        {
                            cmdParsing.SkipExecute = true;
                            var lstQuery = ExecuteDataTable($"SHOW COLUMNS FROM {Database}.{ConnectionsettingsTable}", null);
                            using (var cnx = OpenConnection(-1, false))
                            {
                                cnx.Open();
                                foreach (DataRow dr in lstQuery.Rows)
                                {
                                    var value = dr[0].ToString();
                                    // Column names containing the string-table entry are first
                                    // reduced with ExtractKeySuffix.
                                    if (value.Contains(StringTable.ReadString(6228)))
                                    {
                                        value = ExtractKeySuffix(value);
                                    }
                                    try
                                    {
                                        var cmdText = $"ALTER TABLE {Database}.{ConnectionsettingsTable}  DROP COLUMN {value};";
                                        var ret = base.ExecuteNonQuery(cmdText, cnx, null, -1);
                                    }
                                    catch (Exception)
                                    {
                                        // A failed drop is ignored, and the loop moves on to the
                                        // next column.
                                        continue;
                                    }
                                }
                            }

                            break;
                        }
                }
            }
        }

        protected override AttachmentDataSourceBase CreateSchemaBuilder()
        {
            return new MySQLAttachmentStore();
        }

        protected override IDbDataAdapter CreateDataAdapter(IDbCommand cmd)
        {
            IDbDataAdapter dta = new MySqlDataAdapter();
            dta.SelectCommand = cmd;
            return dta;
        }

        protected override CommandBuilder CreateCommandBuilder()
        {
            return new MySqlSourceOptions();
        }

        protected override DataSourceBase2 CreateDialectProvider()
        {
            return new DefaultDialectProvider();
        }

        protected override IDbDataParameter CreateParameter()
        {
            return new MySqlParameter();
        }

        protected override ConnectionDataSourceBase CreateLogger()
        {
            return new UserDataAccess();
        }

        protected override RepositoryBase CreateTypeMapper()
        {
            return new WebPage();
        }

        /// <summary>
        /// The timeout is raised to at least 15 and then multiplied by 1000, and the same value
        /// becomes the default command timeout. For example, 10 gives 15000 and 30 gives 30000.
        /// Negative values also fall under the 15 floor.
        /// </summary>
        protected override string GetConnectionString(int timeout)
        {
            var cnx = new MySqlConnectionStringBuilder(ConnectionString);
            cnx.ConnectionTimeout = ((timeout < 15) ? 15 : (uint)timeout) * 1000;
            cnx.DefaultCommandTimeout = cnx.ConnectionTimeout;
            return cnx.ToString();
        }

        /// <summary>
        /// Runs a string-table format string with SessionCacheTag substituted into it, and returns
        /// the scalar result.
        /// </summary>
        protected override string GetCurrentKey()
        {
            return ExecuteScalar<string>(string.Format(StringTable.ReadString(141803), SessionCacheTag), null);
        }

        /// <summary>
        /// The key is the latest version timestamp as 8 bytes in SerializeUInt64 order. When MAX
        /// returns NULL, for example on an empty history, the base key is used.
        /// </summary>
        protected override byte[] GetSessionCacheKey()
        {
            var value = ExecuteScalar<ulong?>(SQLMaxVersion, null);
            if (value == null)
            {
                return base.GetSessionCacheKey();
            }

            return SerializeUInt64(value.Value);
        }

        protected override void AddUpgradeStep(string scripts, bool cleanForSQLBackslash = true, string endToken = null)
        {
            // Literal "\r\n" escape text is first turned into real line breaks, then every real
            // CRLF is turned back into escape text, so both forms end up as the same escaped text.
            scripts = scripts.Replace("\\r\\n", "\r\n").Replace("\r\n", "\\r\\n");

            // string.Format puts the "// " separator in place of {0}. Any other braces in a script
            // must be doubled, or formatting throws.
            scripts = string.Format(scripts, UpgradeScriptSeparator);

            base.AddUpgradeStep(scripts, cleanForSQLBackslash, endToken);
        }

        /// <summary>
        /// The same secret must be used by Encrypt and Decrypt, or stored SafePassword values
        /// cannot be read back through Password.
        /// </summary>
        private static string GenerateExtraSecret()
        {
            return StringTable.ReadString(141920);
        }

        /// <summary>
        /// Builds a string for testing candidate credentials without touching the session state.
        /// Empty values are left out, and no integrated-security suffix is added.
        /// </summary>
        string CreateConnectionString(string user, string password)
        {
            var builder = new MySqlConnectionStringBuilder();
            if (!string.IsNullOrEmpty(Database))
            {
                builder.Database = Database;
            }
            if (!string.IsNullOrEmpty(Host))
            {
                builder.Server = Host;
            }
            if (!string.IsNullOrEmpty(user))
            {
                builder.UserID = user;
            }
            if (!string.IsNullOrEmpty(password))
            {
                builder.Password = password;
            }
            if (Port != 3306 && Port != 0)
            {
                builder.Port = (uint)Port;
            }

            builder.ConnectionTimeout = (uint)Timeout;

            return FilterConnectionStringParts(builder.ConnectionString);
        }

        /// <summary>
        /// Returns 0 when MySQL reports a table that "doesn't exist", which is the case before the
        /// version table is created. Other MySQL errors, or a null connection, give -1, while
        /// exceptions of other types propagate.
        /// </summary>
        int SqlDatabaseVersion()
        {
            try
            {
                using (var cnx = OpenConnection(-1, false))
                {
                    if (cnx == null)
                        return -1;

                    cnx.Open();
                    return ExecuteScalar<int>($"SELECT MAX({VersionColumn}) FROM {VersionhistoryTable}", cnx, null);
                }
            }
            catch (MySqlException ex)
            {
                if (ex.Message.ToLower().Contains("doesn't exist"))
                    return 0;

                return -1;
            }
        }

        /// <summary>
        /// Opens and disposes a throwaway connection. On failure, the message goes to error and
        /// thread aborts are handled before false is returned.
        /// </summary>
        bool CheckConnection(string user, string password, out string error)
        {
            error = string.Empty;
            try
            {
                using (var connection = OpenConnection(CreateConnectionString(user, password)))
                {
                    connection.Open();
                }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                ConnectionLogHelper.HandleThreadAbort(ex);
                return false;
            }
        }

        /// <summary>
        /// Steps are handed to AddUpgradeStep in this order: four fixed steps, the ids in
        /// UpgradeScriptIds, the VERSION_IF step, then the ids in LateUpgradeScriptIds. The second
        /// fixed step is tagged VERSION_START, the third skips backslash cleaning, and the fourth
        /// is tagged Select.
        /// </summary>
        protected override void RegisterUpgradeSteps()
        {
            AddUpgradeStep(StringTable.ReadString(142284));
            AddUpgradeStep(StringTable.ReadString(143244), true, Token.VERSION_START);
            AddUpgradeStep(StringTable.ReadString(143420), false);
            AddUpgradeStep(StringTable.ReadString(143511), true, Token.Select);

            foreach (var scriptId in UpgradeScriptIds)
            {
                AddUpgradeStep(StringTable.ReadString(scriptId));
            }

            // Tagged VERSION_IF, so OnUpgradeStepExecuting replaces this script with its
            // column-dropping loop. Backslash cleaning is off for it.
            AddUpgradeStep(StringTable.ReadString(199074), false, Token.VERSION_IF);

            foreach (var scriptId in LateUpgradeScriptIds)
            {
                AddUpgradeStep(StringTable.ReadString(scriptId));
            }
        }
    }
}

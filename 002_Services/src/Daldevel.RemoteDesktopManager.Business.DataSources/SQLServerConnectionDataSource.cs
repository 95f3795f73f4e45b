using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// A data source kept in a Microsoft SQL Server database (System.Data.SqlClient): the server and database
	/// are settings of the data source; its documents are kept in the database (SqlServerDataSource) and its
	/// "data source info" report names the server and database (SqlServerInfoReport).
	/// </summary>
	[Serializable]
	public class SQLServerConnectionDataSource : DatabaseDataSource
	{
		public string Server { get; set; }

		public string Database { get; set; }

		public bool IntegratedSecurity { get; set; }

		public string UserName { get; set; }

		/// <summary>
		/// The password of UserName, encrypted.
		/// </summary>
		public string SafePassword { get; set; }

		/// <summary>
		/// Seconds to wait for the server.
		/// </summary>
		public int Timeout { get; set; } = 15;

		/// <summary>
		/// The database is on Azure SQL (logins are user@server, no server roles).
		/// </summary>
		public bool SqlAzure { get; set; }

		/// <summary>
		/// The database of a Remote Desktop Manager Server instance, driven by its security manager.
		/// </summary>
		[XmlIgnore]
		public bool IsRDMSMode { get; set; }

		/// <summary>
		/// A connection string that replaces the one made from the settings (a server instance's own).
		/// </summary>
		[XmlIgnore]
		public string ForceConnectionString { get; set; }

		/// <summary>
		/// The password given for this session (when the data source always asks for it).
		/// </summary>
		[XmlIgnore]
		public System.Security.SecureString ConnectionPassword { get; set; }

		[XmlIgnore]
		public string ConnectionUserName
		{
			get { return UserName; }
		}

		/// <summary>
		/// The security manager of the server instance whose database this is; null for a plain SQL Server data source.
		/// </summary>
		[XmlIgnore]
		public ISecurityManager SecurityManagerOverride { get; private set; }

		public void SetSecurityManager(ISecurityManager securityManager)
		{
			SecurityManagerOverride = securityManager;
		}

		public override DataSourceType DataSourceType
		{
			get { return DataSourceType.SqlServer; }
		}

		public override DataSourceCategory DataSourceCategory
		{
			get { return DataSourceCategory.Server; }
		}

		public override DataSourceCategoryDetail DataSourceCategoryDetail
		{
			get { return DataSourceCategoryDetail.Sql; }
		}

		public override string TypeName
		{
			get { return "Microsoft SQL Server"; }
		}

		public override bool IsMultiUser
		{
			get { return true; }
		}

		public override string ConnectionString
		{
			get
			{
				if (!string.IsNullOrEmpty(ForceConnectionString))
				{
					return ForceConnectionString;
				}

				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
				builder.DataSource = Server ?? string.Empty;
				builder.InitialCatalog = Database ?? string.Empty;
				builder.IntegratedSecurity = IntegratedSecurity;
				builder.ConnectTimeout = Timeout > 0 ? Timeout : 15;
				if (!IntegratedSecurity)
				{
					builder.UserID = UserName ?? string.Empty;
					if (ConnectionPassword != null)
					{
						builder.Password = Daldevel.Utils.StringUtils.FromSecureString(ConnectionPassword);
					}
					else if (!string.IsNullOrEmpty(SafePassword))
					{
						builder.Password = SecurityContext.DecryptString(SafePassword, ID.ToString());
					}
				}

				return builder.ConnectionString;
			}
		}

		public override IDbConnection OpenConnection(string connectionString)
		{
			if (string.IsNullOrEmpty(connectionString))
			{
				return null;
			}

			return new SqlConnection(connectionString);
		}

		public override void CopySettingsTo(DataSource2 serv)
		{
			base.CopySettingsTo(serv);
			SQLServerConnectionDataSource target = serv as SQLServerConnectionDataSource;
			if (target == null)
			{
				return;
			}

			target.Server = Server;
			target.Database = Database;
			target.IntegratedSecurity = IntegratedSecurity;
			target.UserName = UserName;
			target.SafePassword = SafePassword;
			target.Timeout = Timeout;
			target.SqlAzure = SqlAzure;
		}

		protected override ConnectionDataSourceBase CreateLogger()
		{
			return new SqlServerSecurityProvider();
		}

		protected override IDbDataParameter CreateParameter()
		{
			return new SqlParameter();
		}

		protected override IDbDataAdapter CreateDataAdapter(IDbCommand cmd)
		{
			return new SqlDataAdapter((SqlCommand)cmd);
		}

		protected override AttachmentDataSourceBase CreateSchemaBuilder()
		{
			return new SqlServerDataSource();
		}

		protected override CommandBuilder CreateCommandBuilder()
		{
			return new SqlServerInfoReport();
		}

		/// <summary>
		/// The schema of a SQL Server data source is created on the server by its administrator: no steps here.
		/// </summary>
		protected override void RegisterUpgradeSteps()
		{
		}
	}
}

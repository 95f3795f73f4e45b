// Replacement for Microsoft.Data.ConnectionUI.DataSource (the connection dialog's library can't be had here):
// the known kinds of database, each with its display name and the data providers that reach it.
using System.Collections.Generic;

namespace Microsoft.Data.ConnectionUI
{
	public class DataSource
	{
		public static readonly DataSource SqlDataSource = new DataSource("MicrosoftSqlServer", "Microsoft SQL Server", DataProvider.SqlDataProvider, DataProvider.OleDBDataProvider, DataProvider.OdbcDataProvider);
		public static readonly DataSource SqlFileDataSource = new DataSource("MicrosoftSqlServerFile", "Microsoft SQL Server Database File", DataProvider.SqlDataProvider);
		public static readonly DataSource OracleDataSource = new DataSource("Oracle", "Oracle Database", DataProvider.OracleDataProvider, DataProvider.OleDBDataProvider, DataProvider.OdbcDataProvider);
		public static readonly DataSource AccessDataSource = new DataSource("MicrosoftAccess", "Microsoft Access Database File", DataProvider.OleDBDataProvider, DataProvider.OdbcDataProvider);
		public static readonly DataSource OdbcDataSource = new DataSource("OdbcDsn", "Microsoft ODBC Data Source", DataProvider.OdbcDataProvider);

		private readonly List<DataProvider> providers;

		public DataSource(string name, string displayName, params DataProvider[] providers)
		{
			Name = name;
			DisplayName = displayName;
			this.providers = new List<DataProvider>(providers);
		}

		public string Name { get; private set; }

		public string DisplayName { get; private set; }

		public ICollection<DataProvider> Providers
		{
			get { return providers; }
		}
	}
}

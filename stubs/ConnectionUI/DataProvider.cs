// Replacement for Microsoft.Data.ConnectionUI.DataProvider (the connection dialog's library can't be had here):
// the known data providers, each with its invariant name and display name.

namespace Microsoft.Data.ConnectionUI
{
	public class DataProvider
	{
		public static readonly DataProvider SqlDataProvider = new DataProvider("System.Data.SqlClient", ".NET Framework Data Provider for SQL Server");
		public static readonly DataProvider OracleDataProvider = new DataProvider("System.Data.OracleClient", ".NET Framework Data Provider for Oracle");
		public static readonly DataProvider OleDBDataProvider = new DataProvider("System.Data.OleDb", ".NET Framework Data Provider for OLE DB");
		public static readonly DataProvider OdbcDataProvider = new DataProvider("System.Data.Odbc", ".NET Framework Data Provider for ODBC");

		public DataProvider(string name, string displayName)
		{
			Name = name;
			DisplayName = displayName;
		}

		public string Name { get; private set; }

		public string DisplayName { get; private set; }

		public override string ToString()
		{
			return DisplayName;
		}
	}
}

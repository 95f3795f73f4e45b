using System.Data;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A table of rows with named text columns (schema dumps, lists shown in a grid).
	/// </summary>
	public class SchemaDataTable : DataTable
	{
		public SchemaDataTable()
		{
		}

		/// <summary>
		/// The table this one was copied from, when the copy keeps it.
		/// </summary>
		public DataTable OriginalDataTable { get; set; }
	}
}

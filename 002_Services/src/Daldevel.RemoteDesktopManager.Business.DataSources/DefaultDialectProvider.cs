using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Log of a SQL data source (MySQL): deleted entries are kept in its History table.
	/// </summary>
	public class DefaultDialectProvider : DataSourceBase2
	{
		public override bool IsHistoryEnabled
		{
			get { return true; }
		}
	}
}

using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The data source whose offline entries are being loaded.
	/// </summary>
	public class ConnectionScope
	{
		public DataSource2 session;

		/// <summary>
		/// Marks an entry loaded from the offline cache as belonging to the data source.
		/// </summary>
		public void AddSession(Connection connection)
		{
			if (connection != null && session != null)
			{
				connection.DataSourceID = session.ID;
			}
		}
	}
}

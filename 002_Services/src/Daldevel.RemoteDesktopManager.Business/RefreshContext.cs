using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// State of a refresh of the entries of a data source.
	/// </summary>
	public class RefreshContext
	{
		/// <summary>
		/// The data source being refreshed.
		/// </summary>
		public DataSource2 session;
	}
}

using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the ConnectionType of the entries.
	/// </summary>
	public class SearchItemHandler05 : SearchItemHandler
	{
		public SearchItemHandler05()
			: base(SearchItemType.ConnectionType, c => c.ConnectionTypeName)
		{
		}
	}
}

using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the MachineName of the entries.
	/// </summary>
	public class SearchItemHandler11 : SearchItemHandler
	{
		public SearchItemHandler11()
			: base(SearchItemType.MachineName, c => c.MetaInformation.MachineName)
		{
		}
	}
}

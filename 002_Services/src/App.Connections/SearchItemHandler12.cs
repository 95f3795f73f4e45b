using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the IP of the entries.
	/// </summary>
	public class SearchItemHandler12 : SearchItemHandler
	{
		public SearchItemHandler12()
			: base(SearchItemType.IP, c => c.MetaInformation.IP)
		{
		}
	}
}

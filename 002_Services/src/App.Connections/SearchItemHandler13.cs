using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the MAC of the entries.
	/// </summary>
	public class SearchItemHandler13 : SearchItemHandler
	{
		public SearchItemHandler13()
			: base(SearchItemType.MAC, c => c.MetaInformation.MAC)
		{
		}
	}
}

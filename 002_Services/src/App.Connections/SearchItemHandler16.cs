using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Site of the entries.
	/// </summary>
	public class SearchItemHandler16 : SearchItemHandler
	{
		public SearchItemHandler16()
			: base(SearchItemType.Site, c => c.MetaInformation.Site)
		{
		}
	}
}

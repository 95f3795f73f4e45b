using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the ServiceTag of the entries.
	/// </summary>
	public class SearchItemHandler15 : SearchItemHandler
	{
		public SearchItemHandler15()
			: base(SearchItemType.ServiceTag, c => c.MetaInformation.ServiceTag)
		{
		}
	}
}

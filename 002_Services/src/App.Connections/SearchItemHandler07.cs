using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Domain of the entries.
	/// </summary>
	public class SearchItemHandler07 : SearchItemHandler
	{
		public SearchItemHandler07()
			: base(SearchItemType.Domain, c => ConnectionLabels.GetDomain(c, false))
		{
		}
	}
}

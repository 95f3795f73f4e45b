using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Host of the entries.
	/// </summary>
	public class SearchItemHandler03 : SearchItemHandler
	{
		public SearchItemHandler03()
			: base(SearchItemType.Host, c => ConnectionLabels.GetHostName(c))
		{
		}
	}
}

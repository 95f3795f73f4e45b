using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Status of the entries.
	/// </summary>
	public class SearchItemHandler08 : SearchItemHandler
	{
		public SearchItemHandler08()
			: base(SearchItemType.Status, c => c.Status)
		{
		}
	}
}

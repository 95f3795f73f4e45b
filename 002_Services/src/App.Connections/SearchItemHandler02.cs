using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Group of the entries.
	/// </summary>
	public class SearchItemHandler02 : SearchItemHandler
	{
		public SearchItemHandler02()
			: base(SearchItemType.Group, c => c.Group)
		{
		}
	}
}

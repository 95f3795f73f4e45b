using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Name of the entries.
	/// </summary>
	public class SearchItemHandler01 : SearchItemHandler
	{
		public SearchItemHandler01()
			: base(SearchItemType.Name, c => c.Name)
		{
		}
	}
}

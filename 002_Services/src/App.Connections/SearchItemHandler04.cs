using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Description of the entries.
	/// </summary>
	public class SearchItemHandler04 : SearchItemHandler
	{
		public SearchItemHandler04()
			: base(SearchItemType.Description, c => c.Description)
		{
		}
	}
}

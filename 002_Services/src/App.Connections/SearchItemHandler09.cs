using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the CreatedBy of the entries.
	/// </summary>
	public class SearchItemHandler09 : SearchItemHandler
	{
		public SearchItemHandler09()
			: base(SearchItemType.CreatedBy, c => c.CreatedBy)
		{
		}
	}
}

using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the UpdatedBy of the entries.
	/// </summary>
	public class SearchItemHandler10 : SearchItemHandler
	{
		public SearchItemHandler10()
			: base(SearchItemType.UpdatedBy, c => c.UpdatedBy)
		{
		}
	}
}

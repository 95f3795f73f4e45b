using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Email of the entries.
	/// </summary>
	public class SearchItemHandler18 : SearchItemHandler
	{
		public SearchItemHandler18()
			: base(SearchItemType.Email, c => c.MetaInformation.Email)
		{
		}
	}
}

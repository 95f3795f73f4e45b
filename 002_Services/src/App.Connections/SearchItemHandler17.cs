using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the Department of the entries.
	/// </summary>
	public class SearchItemHandler17 : SearchItemHandler
	{
		public SearchItemHandler17()
			: base(SearchItemType.Department, c => c.MetaInformation.Department)
		{
		}
	}
}

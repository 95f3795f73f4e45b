using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the UserName of the entries.
	/// </summary>
	public class SearchItemHandler06 : SearchItemHandler
	{
		public SearchItemHandler06()
			: base(SearchItemType.UserName, c => ConnectionLabels.GetUserName(c, false))
		{
		}
	}
}

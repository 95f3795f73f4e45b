using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Smart search criterion on the SerialNumber of the entries.
	/// </summary>
	public class SearchItemHandler14 : SearchItemHandler
	{
		public SearchItemHandler14()
			: base(SearchItemType.SerialNumber, c => c.MetaInformation.SerialNumber)
		{
		}
	}
}

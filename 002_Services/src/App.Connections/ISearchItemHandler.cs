using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Checks the criteria of one field of the smart searches.
	/// </summary>
	public interface ISearchItemHandler
	{
		SearchItemType SearchItemType { get; }

		bool IsMatch(Connection connection, string value);
	}
}

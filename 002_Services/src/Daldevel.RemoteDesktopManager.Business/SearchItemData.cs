using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One criterion of a smart search: the field and the text it must contain.
	/// </summary>
	[Serializable]
	public class SearchItemData
	{
		public SearchItemType SearchItemType { get; set; }

		public string Value { get; set; }

		public bool IsMatch(Connection connection)
		{
			ISearchItemHandler handler = SavedSearchManager.GetHandler(SearchItemType);
			return handler != null && handler.IsMatch(connection, Value);
		}
	}
}

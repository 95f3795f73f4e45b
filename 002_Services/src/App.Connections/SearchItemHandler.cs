using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A smart search criterion on one text field of the entries: the field contains the value (case ignored).
	/// </summary>
	public abstract class SearchItemHandler : ISearchItemHandler
	{
		private readonly Func<Connection, string> field;

		protected SearchItemHandler(SearchItemType searchItemType, Func<Connection, string> field)
		{
			SearchItemType = searchItemType;
			this.field = field;
		}

		public SearchItemType SearchItemType { get; private set; }

		public bool IsMatch(Connection connection, string value)
		{
			string text = connection == null ? null : field(connection);
			return text != null && text.IndexOf(value ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}

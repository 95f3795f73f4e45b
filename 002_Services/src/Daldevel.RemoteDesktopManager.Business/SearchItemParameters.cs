using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A smart search: its name and the criteria an entry must all meet.
	/// </summary>
	[Serializable]
	public class SearchItemParameters
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public SearchItemSubConnectionMode SubConnectionMode { get; set; }

		public List<SearchItemData> Data { get; set; } = new List<SearchItemData>();
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One entry of a play list.
	/// </summary>
	[Serializable]
	public class ConnectionPlayListItem
	{
		public ConnectionPlayListItem()
		{
		}

		public ConnectionPlayListItem(Guid dataSourceId, Guid connectionId, OpenConnectionMode openConnectionMode, string group, int index)
		{
			DataSourceID = dataSourceId;
			ConnectionID = connectionId;
			OpenConnectionMode = openConnectionMode;
			Group = group ?? string.Empty;
			Index = index;
		}

		public Guid DataSourceID { get; set; }

		public Guid ConnectionID { get; set; }

		public OpenConnectionMode OpenConnectionMode { get; set; }

		/// <summary>Folder the entry stood in.</summary>
		public string Group { get; set; } = string.Empty;

		/// <summary>Position of the entry in the play list.</summary>
		public int Index { get; set; }

		public ConnectionPlayListItem Copy()
		{
			return (ConnectionPlayListItem)MemberwiseClone();
		}
	}
}

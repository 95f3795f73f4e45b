using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A named list of entries opened together.
	/// </summary>
	[Serializable]
	public class ConnectionPlayList
	{
		public ConnectionPlayList()
		{
		}

		/// <summary>A play list holding copies of the items given.</summary>
		public ConnectionPlayList(string name, ConnectionPlayListItem[] items)
		{
			Name = name ?? string.Empty;
			List<ConnectionPlayListItem> copies = new List<ConnectionPlayListItem>();
			if (items != null)
			{
				foreach (ConnectionPlayListItem item in items)
				{
					if (item != null)
					{
						copies.Add(item.Copy());
					}
				}
			}
			List = copies.ToArray();
		}

		/// <summary>A play list opening the entries given, in that order.</summary>
		public ConnectionPlayList(string name, Connection[] connections)
		{
			Name = name ?? string.Empty;
			List<ConnectionPlayListItem> items = new List<ConnectionPlayListItem>();
			if (connections != null)
			{
				foreach (Connection connection in connections)
				{
					if (connection != null)
					{
						items.Add(new ConnectionPlayListItem(connection.DataSourceID, connection.ID, OpenConnectionMode.Default, connection.GroupMain, items.Count));
					}
				}
			}
			List = items.ToArray();
		}

		public string Name { get; set; } = string.Empty;

		public string Description { get; set; } = string.Empty;

		/// <summary>Pause between two entries, in milliseconds.</summary>
		public int WaitTime { get; set; }

		public byte[] Image { get; set; }

		public string ImageMD5 { get; set; } = string.Empty;

		public ConnectionPlayListItem[] List { get; set; } = new ConnectionPlayListItem[0];
	}
}

using System;
using System.Collections.Generic;

namespace App.Connections
{
	/// <summary>
	/// The map of the remote applications opened per entry, shown in the main window.
	/// </summary>
	public class FeatureMapView
	{
		private readonly Dictionary<Guid, string> entries = new Dictionary<Guid, string>();

		public void AddEntryAsync(Guid id, string group, string program)
		{
			lock (entries)
			{
				entries[id] = string.IsNullOrEmpty(group) ? program : group + "\\" + program;
			}
		}

		public void RemoveEntryAsync(Guid id, string group, string program)
		{
			lock (entries)
			{
				entries.Remove(id);
			}
		}

		public void UpdateListViewAsync()
		{
		}
	}
}

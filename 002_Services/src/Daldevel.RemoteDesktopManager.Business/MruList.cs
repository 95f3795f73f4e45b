using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The recently opened entries of one data source.
	/// </summary>
	[Serializable]
	public class MruList
	{
		/// <summary>Id of the data source the list belongs to.</summary>
		public Guid SourceID { get; set; }

		/// <summary>The recently opened entries, the newest first.</summary>
		public List<MruRecord> MRUConnection { get; set; } = new List<MruRecord>();

		/// <summary>Puts an entry at the top of the list, opened now.</summary>
		public void Add(Guid connectionId)
		{
			Remove(connectionId);
			MRUConnection.Insert(0, new MruRecord { ID = connectionId, Date = DateTime.Now });
		}

		public void Remove(Guid connectionId)
		{
			MRUConnection.RemoveAll(record => record == null || record.ID == connectionId);
		}

		public void Clear()
		{
			MRUConnection.Clear();
		}
	}
}

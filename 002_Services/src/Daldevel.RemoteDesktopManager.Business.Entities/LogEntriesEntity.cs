using System;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Connection log entries as the server returns them: an XML document of the records.
	/// </summary>
	[Serializable]
	public class LogEntriesEntity
	{
		public string Data { get; set; }

		public int Count { get; set; }

		public RDMOLogEntries ToRDMOLogEntries()
		{
			return new RDMOLogEntries { Data = Data, Count = Count };
		}
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Connection log records read from a server: an XML document of the records (a DataTable's XML) and their count.
	/// </summary>
	[Serializable]
	public class RDMOLogEntries
	{
		public string Data { get; set; }

		public int Count { get; set; }
	}
}

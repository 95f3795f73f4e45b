using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One recently opened entry with the entry itself, as shown in the recent list.
	/// </summary>
	[Serializable]
	public class MruEntry
	{
		[XmlIgnore]
		public Connection Connection { get; set; }

		public DateTime Date { get; set; }
	}
}

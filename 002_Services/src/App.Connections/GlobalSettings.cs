using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace App.Connections
{
	/// <summary>
	/// Settings shared by every instance and data source of the user (AppConfig.GlobalSettings): the server
	/// messages the user chose not to see again. Saved in the roaming settings file that AppPaths names.
	/// </summary>
	[Serializable]
	[XmlRoot("GlobalSettings")]
	public class GlobalSettings
	{
		public GlobalSettings()
		{
			IgnoredSystemMessageList = new List<IgnoredSystemMessageInfo>();
		}

		public List<IgnoredSystemMessageInfo> IgnoredSystemMessageList { get; set; }

		internal void Normalize()
		{
			IgnoredSystemMessageList = IgnoredSystemMessageList ?? new List<IgnoredSystemMessageInfo>();
		}
	}
}

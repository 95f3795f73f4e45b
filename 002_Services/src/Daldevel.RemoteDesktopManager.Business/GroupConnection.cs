using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Folder settings of a folder entry.
	/// </summary>
	[Serializable]
	public class GroupConnection
	{
		public GroupConnectionType GroupType { get; set; }

		public string ConnectionSubType { get; set; } = string.Empty;

		public string Host { get; set; } = string.Empty;

		public string IP { get; set; } = string.Empty;

		/// <summary>A folder made up on the fly for a path no folder entry holds.</summary>
		public bool IsVirtual { get; set; }
	}
}

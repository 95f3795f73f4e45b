using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A remote command the server can run on the hosts of the entries.
	/// </summary>
	[Serializable]
	public class RemoteCommandDefinition
	{
		public string CommandID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }
	}
}

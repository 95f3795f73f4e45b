using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A template a custom installer is built from.
	/// </summary>
	[Serializable]
	public class RDMOCustomInstallerTemplate
	{
		public string ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }
	}
}

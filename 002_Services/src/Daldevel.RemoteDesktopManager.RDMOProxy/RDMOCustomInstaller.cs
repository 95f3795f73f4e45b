using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A custom installer (an installer of the application with preset settings) kept online.
	/// </summary>
	[Serializable]
	public class RDMOCustomInstaller
	{
		public string ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string TemplateID { get; set; }

		public string Version { get; set; }

		public DateTime CreationDate { get; set; }
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The readable part of an entry sent to the server beside its (possibly encrypted) data: type, name, group, image.
	/// </summary>
	[Serializable]
	public class RDMOConnectionMetaData
	{
		public ConnectionType ConnectionType { get; set; }

		public string ConnectionSubType { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public string Description { get; set; }

		public string Image { get; set; }

		public bool SecurityGroupInherited { get; set; }

		public bool SharedTemplate { get; set; }
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// VNC settings of an entry.
	/// </summary>
	[Serializable]
	public class VNCConnection
	{
		public VNCType VNCType { get; set; }

		public VNCEmbeddedType VNCEmbeddedType { get; set; }
	}
}

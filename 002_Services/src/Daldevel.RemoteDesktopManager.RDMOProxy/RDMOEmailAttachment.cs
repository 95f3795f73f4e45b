using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A file attached to a support message.
	/// </summary>
	[Serializable]
	public class RDMOEmailAttachment
	{
		public string FileName { get; set; }

		public byte[] Content { get; set; }
	}
}

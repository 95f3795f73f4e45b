using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A file attached to a support message.
	/// </summary>
	[Serializable]
	public class RDMOEmailAttachment
	{
	}
}

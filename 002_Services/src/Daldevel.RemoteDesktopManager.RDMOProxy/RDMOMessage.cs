using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A message sent by Remote Desktop Manager Online with a login (release notes, warnings).
	/// </summary>
	[Serializable]
	public class RDMOMessage
	{
		public RDMOMessageCode Code { get; set; }

		public RDMOMessagePriority Priority { get; set; }

		public string Message { get; set; }
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOMessageCode
	{
		InfoOtherBETA,
		PressReleaseErrorWarning,
		PressReleaseVersionWarning
	}
}

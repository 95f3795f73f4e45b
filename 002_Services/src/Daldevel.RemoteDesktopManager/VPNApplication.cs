using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum VPNApplication
	{
		Cisco,
		Custom,
		Existing,
		ExistingSession,
		FortinetFortiClient,
		None,
		PaloAlto,
		RdmAgent,
		TheGreenBow
	}
}

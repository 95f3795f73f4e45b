using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDPGatewayUsageMethod
	{
		Bypass
	}
}

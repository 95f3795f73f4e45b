using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDPGatewayProfileUsageMethod
	{
		Explicit
	}
}

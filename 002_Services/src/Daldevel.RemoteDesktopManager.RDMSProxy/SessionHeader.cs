using System;

namespace Daldevel.RemoteDesktopManager.RDMSProxy
{
	public class SessionHeader
	{
	}
}

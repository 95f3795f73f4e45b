using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOMessagePriority
	{
		High
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDPType
	{
		HYPER_V
	}
}

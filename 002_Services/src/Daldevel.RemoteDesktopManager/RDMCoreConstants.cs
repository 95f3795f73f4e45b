using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDMCoreConstants
	{
		RDMOUrlEnd
	}
}

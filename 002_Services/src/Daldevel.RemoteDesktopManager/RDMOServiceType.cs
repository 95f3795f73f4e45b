using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDMOServiceType
	{
		Asmx,
		Web,
		WebApi,
		WebService
	}
}

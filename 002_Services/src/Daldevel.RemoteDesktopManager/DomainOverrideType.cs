using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DomainOverrideType
	{
		FromHost,
		FromMetaInformation,
		None
	}
}

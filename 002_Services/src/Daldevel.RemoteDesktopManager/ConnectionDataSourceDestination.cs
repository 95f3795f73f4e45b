using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionDataSourceDestination
	{
		Alternate,
		Automatic,
		Default,
		Local_RDP4_Online,
		None,
		Remote,
		Undefined
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum JumpType
	{
		Chain,
		Mapping,
		None,
		SSHTunnel
	}
}

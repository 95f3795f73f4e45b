using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SecurityRoleOverride
	{
		AllowAll,
		AllowAllNoInherited,
		Custom,
		DenyAll,
		None
	}
}

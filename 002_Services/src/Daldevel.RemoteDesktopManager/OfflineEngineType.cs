using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum OfflineEngineType
	{
		EntitlementCheck,
		Legacy,
		None,
		Standard
	}
}

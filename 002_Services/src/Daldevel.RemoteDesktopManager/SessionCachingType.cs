using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SessionCachingType
	{
		Deterministic,
		DoesNotWork,
		Intelligent
	}
}

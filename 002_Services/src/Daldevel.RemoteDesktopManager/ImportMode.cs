using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ImportMode
	{
		Fallback
	}
}

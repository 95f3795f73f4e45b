using System;

namespace Daldevel.RemoteDesktopManager
{
	public static class OfflineAction
	{
	}
}

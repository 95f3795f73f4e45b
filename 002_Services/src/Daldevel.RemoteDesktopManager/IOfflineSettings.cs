using System;

namespace Daldevel.RemoteDesktopManager
{
	public interface IOfflineSettings
	{
	}
}

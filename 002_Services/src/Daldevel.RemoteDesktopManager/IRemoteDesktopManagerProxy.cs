using System;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRemoteDesktopManagerProxy
	{
	}
}

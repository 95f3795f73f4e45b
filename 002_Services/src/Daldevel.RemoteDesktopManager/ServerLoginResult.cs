using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ServerLoginResult
	{
		Error,
		Ok,
		Success,
		Success_Internal,
		Success_PreRelease
	}
}

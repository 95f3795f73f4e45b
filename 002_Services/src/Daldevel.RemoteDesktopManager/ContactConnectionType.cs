using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ContactConnectionType
	{
		Generic
	}
}

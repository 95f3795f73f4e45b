using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum KeyboardHook
	{
		InLocalComputer,
		InLocalComputerWhileConnected,
		InRemoteComputer
	}
}

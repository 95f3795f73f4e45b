using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ApplicationType
	{
		Console,
		Windows,
		WindowsConsole
	}
}

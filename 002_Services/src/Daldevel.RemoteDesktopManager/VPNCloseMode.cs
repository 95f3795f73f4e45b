using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum VPNCloseMode
	{
		AskBeforeClosing,
		CloseAllSessions
	}
}

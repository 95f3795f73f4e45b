using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum PromptForOfflinePassword
	{
		Always
	}
}

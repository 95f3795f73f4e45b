using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionDisplayMode
	{
		Default,
		Embedded,
		ExternalBrowser,
		NewTabOrWindow
	}
}

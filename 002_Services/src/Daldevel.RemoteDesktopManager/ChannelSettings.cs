using System;

namespace Daldevel.RemoteDesktopManager
{
	public static class ChannelSettings
	{
	}
}

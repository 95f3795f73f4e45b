using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDPVideoPlaybackMode
	{
		Default
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SoundHook
	{
		BringToRemote,
		LeaveHere,
		LeaveHereIgnoreSound
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ScreenColor
	{
		color15bit,
		color16bit,
		color24bit,
		color32bit,
		color8bit
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DescriptionMode
	{
		NONE,
		RTF,
		URL
	}
}

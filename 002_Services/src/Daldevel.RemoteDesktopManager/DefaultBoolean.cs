using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DefaultBoolean
	{
		Default,
		Inherit,
		True
	}
}

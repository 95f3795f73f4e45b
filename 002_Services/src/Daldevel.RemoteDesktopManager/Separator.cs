using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum Separator
	{
		BACK_SLASH
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ExecuteMacroScriptMode
	{
		PreConnection
	}
}

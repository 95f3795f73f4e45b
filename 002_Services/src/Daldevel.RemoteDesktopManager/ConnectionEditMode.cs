using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionEditMode
	{
		Default,
		EditWindow,
		Normal
	}
}

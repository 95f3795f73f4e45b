using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DocumentConnectionType
	{
		KeePassItem,
		Other
	}
}

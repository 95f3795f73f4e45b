using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DocumentDataMode
	{
		Connection,
		Database,
		Link
	}
}

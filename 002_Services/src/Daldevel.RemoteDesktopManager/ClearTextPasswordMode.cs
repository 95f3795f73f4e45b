using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ClearTextPasswordMode
	{
		Connection,
		DataSource,
		None
	}
}

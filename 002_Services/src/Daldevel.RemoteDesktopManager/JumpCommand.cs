using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum JumpCommand
	{
		DataSourceID,
		IsJump,
		ParentConnection
	}
}

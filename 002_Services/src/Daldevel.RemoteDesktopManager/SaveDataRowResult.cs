using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SaveDataRowResult
	{
		Failed,
		SavedInDataSource,
		Success
	}
}

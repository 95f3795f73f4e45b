using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DebugLevel
	{
		All,
		Cache,
		Connections,
		DataSource,
		Debug,
		Development,
		Error,
		Info,
		Information,
		LibraryAdvanced,
		Minimum,
		MusicFile,
		Navigation,
		Normal,
		Offline,
		OfflineMode,
		Performance,
		Security,
		Trace,
		Verbose
	}
}

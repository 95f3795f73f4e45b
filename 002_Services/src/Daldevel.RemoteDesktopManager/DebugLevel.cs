namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a debug log message. The application settings hold a numeric debug level (0 = off);
	/// ApplicationSettings.IsDebugLevelEnabled says which kinds that level writes.
	/// </summary>
	public enum DebugLevel
	{
		Minimum = 1,
		Debug_1 = Minimum,
		Error = 2,
		Normal = 3,
		Info = 4,
		Information = 5,
		Warning = 6,
		Debug = 10,
		Cache = 11,
		Connections = 12,
		DataSource = 13,
		DataSources = 14,
		Loading = 15,
		Navigation = 16,
		Offline = 17,
		OfflineMode = 18,
		Security = 19,
		PassiveSec = 20,
		LibraryAdvanced = 21,
		Performance = 22,
		Development = 23,
		MusicFile = 24,
		Trace = 25,
		Verbose = 30,
		All = 31,
		Secure_Logging_Only = 32
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Detail level of a profiler measure: the lower the value, the more often it is recorded.
	/// </summary>
	public enum ProfilerLevel
	{
		Low = 0,
		Normal = 1,
		Info = 2,
		Performance = 3,
		Network = 4,
		RDMWebServiceMethod = 5,
		Method = 6,
		Advanced = 7,
		Detailed = 8,
		Verbose = 9,
		CODE_PROFILER = 10,
		All = 11
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ProfilerLevel
	{
		Advanced,
		All,
		CODE_PROFILER,
		Info,
		Low,
		Method,
		Network,
		Normal,
		Performance,
		RDMWebServiceMethod
	}
}

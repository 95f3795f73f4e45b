using System;

namespace App.Connections
{
	public enum NetworkReachabilityFlags
	{
		ConnectionRequired,
		Reachable
	}
}

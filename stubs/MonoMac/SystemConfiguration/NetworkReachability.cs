// Stand-in for MonoMac's SystemConfiguration.NetworkReachability: macOS Cocoa is the host and is not rebuilt.
// Reachability is worked out from this machine's network interfaces.
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace MonoMac.SystemConfiguration
{
	[Flags]
	public enum NetworkReachabilityFlags
	{
		Reachable = 2,
		ConnectionRequired = 4
	}

	public class NetworkReachability
	{
		readonly IPAddress address;

		public NetworkReachability(IPAddress address)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}

			this.address = address;
		}

		/// <summary>There is no run loop to schedule on: the flags are read when asked.</summary>
		public bool Schedule()
		{
			return true;
		}

		public bool TryGetFlags(out NetworkReachabilityFlags flags)
		{
			bool reachable = IPAddress.IsLoopback(address) || NetworkInterface.GetIsNetworkAvailable();
			flags = reachable ? NetworkReachabilityFlags.Reachable : 0;
			return true;
		}
	}
}

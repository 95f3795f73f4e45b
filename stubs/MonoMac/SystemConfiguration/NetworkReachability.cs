// Stand-in for MonoMac's SystemConfiguration.NetworkReachability: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.SystemConfiguration
{
	public class NetworkReachability
	{
	}
}

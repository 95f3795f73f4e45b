// Stand-in for MonoMac's CoreGraphics namespace: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.CoreGraphics
{
	public enum CGEventSourceStateID
	{
		Private = -1,
		CombinedSession = 0,
		HidSystem = 1
	}
}

namespace MonoMac.CoreGraphics
{
	public enum CGImageAlphaInfo
	{
		None
	}
}

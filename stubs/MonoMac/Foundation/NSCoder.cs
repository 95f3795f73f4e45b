// Stand-in for MonoMac's Foundation.NSCoder: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.Foundation
{
	public class NSCoder : NSObject
	{
	}
}

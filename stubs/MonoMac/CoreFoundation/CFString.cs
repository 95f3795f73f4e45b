// Stand-in for MonoMac's CoreFoundation.CFString: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.CoreFoundation
{
	public class CFString
	{
	}
}

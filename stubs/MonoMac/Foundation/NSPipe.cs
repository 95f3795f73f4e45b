// Stand-in for MonoMac's Foundation.NSPipe: macOS Cocoa is the host and is not rebuilt.
// Given to an NSTask as standard input, it gives the launched process a pipe of its own for input.
namespace MonoMac.Foundation
{
	public class NSPipe : NSObject
	{
		NSPipe()
		{
		}

		public static NSPipe Create()
		{
			return new NSPipe();
		}
	}
}

// Stand-in for MonoMac's Foundation.NSObjectFlag: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.Foundation
{
	public sealed class NSObjectFlag
	{
		public static readonly NSObjectFlag Empty;

		NSObjectFlag()
		{
		}
	}
}

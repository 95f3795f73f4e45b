// Stand-in for MonoMac's Foundation.NSError: macOS Cocoa is the host and is not rebuilt. It holds its message.
namespace MonoMac.Foundation
{
	public class NSError : NSObject
	{
		public NSError(string domain, int code, string localizedDescription)
		{
			LocalizedDescription = localizedDescription;
		}

		public string LocalizedDescription { get; private set; }

		public override string ToString()
		{
			return LocalizedDescription;
		}
	}
}

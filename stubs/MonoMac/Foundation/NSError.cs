// Stand-in for MonoMac's Foundation.NSError: macOS Cocoa is the host and is not rebuilt. It holds its message.
namespace MonoMac.Foundation
{
	public class NSError : NSObject
	{
		public NSError(string domain, int code, string localizedDescription)
		{
			Domain = domain;
			Code = code;
			LocalizedDescription = localizedDescription;
		}

		public string Domain { get; private set; }

		public int Code { get; private set; }

		public string LocalizedDescription { get; private set; }

		public override string ToString()
		{
			return LocalizedDescription;
		}
	}
}

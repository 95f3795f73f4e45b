// Stand-in for MonoMac Foundation enumerations: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.Foundation
{
	public enum NSSearchPathDirectory { ApplicationSupportDirectory = 14, CachesDirectory = 13, DocumentDirectory = 9, LibraryDirectory = 5 }
	public enum NSSearchPathDomain { User = 1, Local = 2, Network = 4, System = 8, All = 0xffff }
	public enum NSStringEncoding { ASCIIStringEncoding = 1, UTF8 = 4, Unicode = 10 }
	public enum NSDataBase64DecodingOptions { None = 0, IgnoreUnknownCharacters = 1 }
}

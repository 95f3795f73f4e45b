// Stand-in for MonoMac Foundation enumerations: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Foundation
{
	public enum NSSearchPathDirectory { CachesDirectory = 13, ApplicationSupportDirectory = 14 }

	[Flags]
	public enum NSSearchPathDomain { User = 1 }

	public enum NSRunLoopMode { Default, Common, ConnectionReply, ModalPanel, EventTracking }

	public enum NSStringEncoding { ASCIIStringEncoding = 1, UTF8 = 4, Unicode = 10 }

	[Flags]
	public enum NSDataBase64DecodingOptions { None = 0, IgnoreUnknownCharacters = 1 }
}

// Stand-in for MonoMac AppKit enumerations: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.AppKit
{
	[Flags]
	public enum NSApplicationActivationOptions { ActivateAllWindows = 1, ActivateIgnoringOtherApps = 2 }

	[Flags]
	public enum NSEventModifierMask : uint { ShiftKeyMask = 131072, ControlKeyMask = 262144, AlternateKeyMask = 524288, CommandKeyMask = 1048576 }
}

namespace MonoMac.AppKit
{
	[Flags]
	public enum NSBitmapImageFileType : uint { Tiff = 0, Bmp = 1, Gif = 2, Jpeg = 3, Png = 4 }

	[Flags]
	public enum NSDragOperation : uint { None = 0, Copy = 1, Link = 2, Generic = 4, Private = 8, Move = 16, Delete = 32 }
}

namespace MonoMac.AppKit
{
	[Flags]
	public enum NSWindowStyle : uint { Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8 }

	public enum NSBackingStore : uint { Retained = 0, Nonretained = 1, Buffered = 2 }

	public enum NSRunResponse { Stopped = -1000, Aborted = -1001, Continues = -1002 }
}

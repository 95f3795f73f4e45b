// Stand-in for MonoMac's AppKit.NSColor, NSImage, NSBitmapImageRep, NSMenu, NSMenuItem and NSBezierPath: macOS Cocoa is the host and is not rebuilt.
// A colour holds its components; an image, a menu and a path hold nothing (there are no pixels here).
using System;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSColor : NSObject
	{
		public NSColor(IntPtr handle)
			: base(handle)
		{
		}

		NSColor(float red, float green, float blue, float alpha)
		{
			Components = new[] { red, green, blue, alpha };
		}

		/// <summary>Red, green, blue and alpha.</summary>
		public float[] Components { get; private set; }

		public static NSColor FromCalibratedRgba(float red, float green, float blue, float alpha)
		{
			return new NSColor(red, green, blue, alpha);
		}
	}

	public class NSImage : NSObject
	{
		public NSImage(IntPtr handle)
			: base(handle)
		{
		}

		/// <summary>There are no pixels here: no TIFF data.</summary>
		public NSData AsTiff()
		{
			return null;
		}
	}

	public class NSImageRep : NSObject
	{
	}

	public class NSBitmapImageRep : NSImageRep
	{
		/// <summary>There is no image decoder here: no image is read (null, as Cocoa answers for data it cannot read).</summary>
		public static NSImageRep ImageRepFromData(NSData data)
		{
			return null;
		}

		public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType, NSDictionary properties)
		{
			return null;
		}
	}

	public class NSMenu : NSObject
	{
	}

	public class NSMenuItem : NSObject
	{
	}

	public class NSBezierPath : NSObject
	{
		public NSBezierPath(IntPtr handle)
			: base(handle)
		{
		}
	}
}

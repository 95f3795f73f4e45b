// Stand-in for MonoMac's AppKit views: macOS Cocoa is the host and is not rebuilt.
// There is no screen here: a view draws nothing.
using System;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSView : NSObject
	{
		public NSView()
		{
		}

		public NSView(NSObjectFlag t)
			: base(t)
		{
		}

		public NSView(IntPtr handle)
			: base(handle)
		{
		}
	}

	public class NSScrollView : NSView
	{
		public NSScrollView(NSObjectFlag t)
			: base(t)
		{
		}

		public NSScrollView(IntPtr handle)
			: base(handle)
		{
		}
	}

	public class NSClipView : NSView
	{
		public NSClipView(NSObjectFlag t)
			: base(t)
		{
		}

		public NSClipView(IntPtr handle)
			: base(handle)
		{
		}

		public NSView DocumentView { get; set; }
	}

	public class NSBox : NSView
	{
		public NSBox(NSObjectFlag t)
			: base(t)
		{
		}

		public NSBox(IntPtr handle)
			: base(handle)
		{
		}
	}

	public class NSTextView : NSView
	{
		public NSTextView(NSObjectFlag t)
			: base(t)
		{
		}

		public NSTextView(IntPtr handle)
			: base(handle)
		{
		}
	}

	public class NSButton : NSView
	{
	}

	public class NSViewController : NSObject
	{
		public NSViewController(NSObjectFlag t)
			: base(t)
		{
		}

		public NSViewController(IntPtr handle)
			: base(handle)
		{
		}
	}

	public class NSWindow : NSObject
	{
		public NSWindow(System.Drawing.RectangleF contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
		}

		public bool ReleasedWhenClosed { get; set; }

		public NSView ContentView { get; set; }

		public NSWindow(NSObjectFlag t)
			: base(t)
		{
		}

		public NSWindow(IntPtr handle)
			: base(handle)
		{
		}
	}

	public class NSPanel : NSWindow
	{
		public NSPanel(NSObjectFlag t)
			: base(t)
		{
		}

		public NSPanel(IntPtr handle)
			: base(handle)
		{
		}
	}

	public class NSPasteboardItem : NSObject
	{
		public NSPasteboardItem(NSObjectFlag t)
			: base(t)
		{
		}

		public NSPasteboardItem(IntPtr handle)
			: base(handle)
		{
		}
	}
}

using System.Collections.Generic;
using MonoMac.AppKit;
using MonoMac.Foundation;
using NativeBindings;

namespace App.Connections
{
	/// <summary>
	/// The windows on screen, as the native helper lists them (the window server's window information), for the typing
	/// macros that bring a window forward before typing; and the pause of a macro.
	/// </summary>
	public static class WindowManager
	{
		private static readonly List<VisibleWindow> windows = new List<VisibleWindow>();

		/// <summary>
		/// The windows read by the last <see cref="UpdateWindowList"/>.
		/// </summary>
		public static List<VisibleWindow> List
		{
			get { return windows; }
		}

		public static void UpdateWindowList()
		{
			windows.Clear();
			NSArray info = NativeHelper.GetWindowInfo();
			if (info == null)
			{
				return;
			}

			foreach (NSDictionary window in NSArray.ArrayFromHandle<NSDictionary>(info.Handle))
			{
				NSObject title = window.ObjectForKey(new NSString("kCGWindowName"));
				NSNumber owner = window.ObjectForKey(new NSString("kCGWindowOwnerPID")) as NSNumber;
				NSNumber onScreen = window.ObjectForKey(new NSString("kCGWindowIsOnscreen")) as NSNumber;
				windows.Add(new VisibleWindow(title == null ? string.Empty : title.ToString(), owner == null ? 0 : owner.IntValue, onScreen != null && onScreen.IntValue != 0));
			}
		}

		/// <summary>
		/// Brings the application that owns the window forward.
		/// </summary>
		public static void SwitchToWindow(VisibleWindow window)
		{
			NSRunningApplication application = NSRunningApplication.GetRunningApplication(window.ProcessIdentifier);
			if (application != null)
			{
				application.Activate(NSApplicationActivationOptions.ActivateIgnoringOtherApps);
			}
		}

		/// <summary>
		/// Pauses the macro until the user goes on; false when the user stops it.
		/// </summary>
		public static bool PauseVisible()
		{
			return AppServices.Dialogs.UserAlertOkCancel("The typing macro is paused. Continue?");
		}

		public sealed class VisibleWindow
		{
			public VisibleWindow(string title, int processIdentifier, bool isVisible)
			{
				Title = title;
				ProcessIdentifier = processIdentifier;
				IsVisible = isVisible;
			}

			public string Title { get; private set; }

			public int ProcessIdentifier { get; private set; }

			public bool IsVisible { get; private set; }
		}
	}
}

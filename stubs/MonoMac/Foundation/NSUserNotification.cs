// Stand-in for MonoMac's Foundation.NSUserNotification and NSUserNotificationCenter: macOS Cocoa is the host and is not rebuilt.
// A notification holds its values; the default center keeps the notifications delivered to it, and shows none (there is no screen).
using System.Collections.Generic;

namespace MonoMac.Foundation
{
	public class NSUserNotification : NSObject
	{
		public string Title { get; set; }

		public string InformativeText { get; set; }

		public bool HasActionButton { get; set; }

		public string ActionButtonTitle { get; set; }

		public NSDictionary UserInfo { get; set; }
	}

	public class NSUserNotificationCenter : NSObject
	{
		static readonly NSUserNotificationCenter defaultCenter = new NSUserNotificationCenter();

		readonly List<NSUserNotification> delivered = new List<NSUserNotification>();

		public static NSUserNotificationCenter DefaultUserNotificationCenter
		{
			get { return defaultCenter; }
		}

		public NSUserNotification[] DeliveredNotifications
		{
			get
			{
				lock (delivered)
				{
					return delivered.ToArray();
				}
			}
		}

		public void DeliverNotification(NSUserNotification notification)
		{
			lock (delivered)
			{
				delivered.Add(notification);
			}
		}
	}
}

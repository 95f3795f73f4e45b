/*
 * Shows a macOS user-notification reminder while the edition is a trial, and handles its button.
 * ShowTrialNotification is called directly or through Initialize, and it builds and delivers one
 * notification with a buy action button. OnNotificationAction is the handler side: it opens the
 * purchase link only when the action is Buy.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using MonoMac.AppKit;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;

namespace App.Connections
{
    public static class TrialNotifier
    {
        private static readonly NSObject ResponseSelectorObj = new MonoMac.Foundation.NSObject(System.IntPtr.Zero);

        /// <summary>
        /// Every action value other than Buy returns without doing anything.
        /// </summary>
        public static void OnNotificationAction(Daldevel.RemoteDesktopManager.NotificationAction notificationAction)
        {
            if (notificationAction != Daldevel.RemoteDesktopManager.NotificationAction.Buy)
            {
                return;
            }

            LinkOpener.OpenLink(AppServices.ErrorReporter.PurchaseUrl, LinkOpener.LocalizedText12);
        }

        public static void Initialize()
        {
            ShowTrialNotification();
        }

        public static void ShowTrialNotification()
        {
            // Full editions get no notification at all.
            if (Edition.IsTrial == false)
            {
                return;
            }

            NSUserNotification notification = new MonoMac.Foundation.NSUserNotification();
            notification.Title = AppServices.ErrorReporter.ProductTitle;
            // The body text is the trial-expiry message, formatted with the day count from
            // Edition.DaysBeforeTrialExpires.
            notification.InformativeText = string.Format(ErrorMessages.TrialExpireInXDaysTrayNotifier, Edition.DaysBeforeTrialExpires);
            notification.SetValueForKey(ResponseSelectorObj, new MonoMac.Foundation.NSString(StringTable.ReadString(66267)));
            notification.HasActionButton = true;
            notification.ActionButtonTitle = Labels.butBuy;
            // UserInfo carries a single entry: the number 1 under a string-table key.
            notification.UserInfo = NSDictionary.FromObjectAndKey(new MonoMac.Foundation.NSNumber(1), new MonoMac.Foundation.NSString(StringTable.ReadString(66286)));

            NSUserNotificationCenter.DefaultUserNotificationCenter.DeliverNotification(notification);
        }
    }
}

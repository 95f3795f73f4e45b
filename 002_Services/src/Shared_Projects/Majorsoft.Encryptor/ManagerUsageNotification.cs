/*
 * Connects notification calls to TrialNotifier: Notify forwards each action, ClearAll calls
 * ShowTrialNotification, and DisplayName is read from StringTable.
 */
using Daldevel.RemoteDesktopManager;


namespace App.Connections
{
	public class NotificationHandler : INotificationHandler, INamed
	{
		public string DisplayName
		{
			get
			{
				return StringTable.ReadString(592053);
			}
		}

		public void Notify(NotificationAction action)
		{
			TrialNotifier.OnNotificationAction(action);
		}

		public void ClearAll()
		{
			TrialNotifier.ShowTrialNotification();
		}
	}
}

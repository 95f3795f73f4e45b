namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The button a user clicked on one of the program's system notifications.
	/// </summary>
	public enum NotificationAction
	{
		None,
		Buy
	}
}

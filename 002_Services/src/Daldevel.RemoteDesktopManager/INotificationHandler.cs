namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Handles the actions of the program's system notifications.
	/// </summary>
	public interface INotificationHandler
	{
	}
}

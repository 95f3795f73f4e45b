namespace App.Connections
{
	/// <summary>
	/// Base of the notification providers (NotificationHub).
	/// </summary>
	public abstract class NotifierBase
	{
	}
}

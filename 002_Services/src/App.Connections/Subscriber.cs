namespace App.Connections
{
	/// <summary>
	/// Receives the notifications published by a notification provider (NotificationHub).
	/// </summary>
	public delegate void Subscriber(INotification notification);
}

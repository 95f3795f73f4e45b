namespace App.Connections
{
	/// <summary>
	/// A notification handed to the subscribers of a notification provider (NotificationHub).
	/// </summary>
	public interface INotification
	{
		string Title { get; }

		string Message { get; }

		ImageResource Image { get; }
	}
}

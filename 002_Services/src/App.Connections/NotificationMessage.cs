namespace App.Connections
{
	/// <summary>
	/// A notification with a title, a message and an image.
	/// </summary>
	public class NotificationMessage : INotification
	{
		public string Title { get; set; }

		public string Message { get; set; }

		public ImageResource Image { get; set; }
	}
}

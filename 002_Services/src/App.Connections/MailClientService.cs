namespace App.Connections
{
	/// <summary>
	/// Sends a message by e-mail (AppServices.MailClient). No mail client is configured for the program:
	/// the message is written out for the user to send, and reported as not sent.
	/// </summary>
	public class MailClientService
	{
		public bool Send(string content)
		{
			ConsoleInteraction.WriteMessage("No mail client is configured; the message was not sent:");
			ConsoleInteraction.WriteMessage(content);
			return false;
		}
	}
}

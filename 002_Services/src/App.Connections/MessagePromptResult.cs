namespace App.Connections
{
	/// <summary>
	/// Answer to a message that can be hidden from then on.
	/// </summary>
	public class MessagePromptResult
	{
		public bool DontShowMessageAgain { get; set; }
	}
}

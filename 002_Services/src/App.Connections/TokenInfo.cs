namespace App.Connections
{
	/// <summary>
	/// What the user answered to the token prompt (Dialogs.RequestToken).
	/// </summary>
	public class TokenInfo
	{
		public bool Canceled { get; set; }

		public string Token { get; set; }

		public string Secret { get; set; }
	}
}

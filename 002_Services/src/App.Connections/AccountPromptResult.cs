namespace App.Connections
{
	/// <summary>
	/// Answer to the prompt for the vault account of a credential entry: the account's id, or canceled.
	/// </summary>
	public class AccountPromptResult
	{
		public bool Canceled { get; set; }

		public string UuId { get; set; }
	}
}

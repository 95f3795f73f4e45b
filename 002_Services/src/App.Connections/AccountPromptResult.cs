namespace App.Connections
{
	/// <summary>
	/// Answer to the prompt for the vault account of a credential entry: the account's id (the item picked), or canceled.
	/// </summary>
	public class AccountPromptResult : ItemResult
	{
	}
}

namespace App.Connections
{
	/// <summary>
	/// Answer to the item picker of a 1Password keychain: the id of the chosen item.
	/// </summary>
	public class ItemResult
	{
		public bool Canceled { get; set; }

		public string UuId { get; set; }
	}
}

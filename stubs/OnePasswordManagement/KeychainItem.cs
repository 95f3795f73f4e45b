// Stand-in for OnePasswordManagement.KeychainItem (see Keychain.cs): an item of a 1Password data folder.
namespace OnePasswordManagement
{
	public class KeychainItem
	{
		public string Uuid { get; set; }

		public string Title { get; set; }

		/// <summary>The URL the item belongs to.</summary>
		public string Location { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }
	}
}

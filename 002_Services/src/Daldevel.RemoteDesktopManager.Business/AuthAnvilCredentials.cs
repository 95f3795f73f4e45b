namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What the user gives to sign in to the AuthAnvil Password Server: organization, user name and password,
	/// which vaults to list and the private vault key.
	/// </summary>
	public class AuthAnvilCredentials
	{
		public int OrganizationID { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		public AuthAnvilPasswordServerListMode ListMode { get; set; }

		public string PrivateVaultKey { get; set; }
	}
}

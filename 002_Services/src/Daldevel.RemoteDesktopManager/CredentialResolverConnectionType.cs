namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a credential entry (user name and password when None, or an outside password manager).
	/// </summary>
	public enum CredentialResolverConnectionType
	{
		None,
		KeePass = 1,
		LastPass = 2,
		RoboForm = 3,
		OnePassword = 4,
		PasswordSafe = 5,
		Dashlane = 6,
		StickyPassword = 7,
		TrueKey = 8,
		SshKey = 9,
		Database = 10,
		PasswordBox = 11,
		AuthAnvil = 12,
		PasswordManagerPro = 13,
		SecretServer = 14,
		CyberArk = 15,
		Passwordstate = 16,
		AppleKeychain = 17,
		ManageEngine = 18,
		Bitwarden = 19,
		Keeper = 20,
		Zoho = 21,
		Enpass = 22,
		PrivateVault = 23,
		RemoteDesktopManager = 24,
		VmwarePersonalAccount = 29
	}
}

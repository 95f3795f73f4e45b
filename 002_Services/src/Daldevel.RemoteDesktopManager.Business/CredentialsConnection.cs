using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of a credential entry.
	/// </summary>
	[Serializable]
	public class CredentialsConnection
	{
		/// <summary>Kind of the credential entry (None for a user name and password).</summary>
		public CredentialResolverConnectionType CredentialType { get; set; }

		public string ConnectionSubType { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public bool PromptForPassword { get; set; }

		/// <summary>The private key (PEM text) of an SSH key credential.</summary>
		public string PrivateKeyData { get; set; } = string.Empty;

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		/// <summary>The connection string of a connection string credential.</summary>
		public string ConnectionString { get; set; } = string.Empty;

		/// <summary>The 1Password data folder, its master password, and the name of the item the entry uses.</summary>
		public string OnePasswordDatabase { get; set; } = string.Empty;

		public string OnePasswordDatabasePassword { get; set; } = string.Empty;

		public bool OnePasswordAlwaysPromptForPassword { get; set; }

		public string OnePasswordName { get; set; } = string.Empty;

		/// <summary>Take the AuthAnvil settings from the user's account settings.</summary>
		public bool UseMyAccountSettings { get; set; }

		public string AuthAnvilPasswordServerWebUrl { get; set; } = string.Empty;

		public string AuthAnvilPasswordServerCertificatePathMac { get; set; } = string.Empty;

		public int AuthAnvilPasswordServerOrganizationID { get; set; }

		public string AuthAnvilPasswordServerUsername { get; set; } = string.Empty;

		public string AuthAnvilPasswordServerPassword { get; set; } = string.Empty;

		public AuthAnvilPasswordServerListMode AuthAnvilPasswordServerListMode { get; set; }

		public string AuthAnvilPasswordServerPrivateVaultKey { get; set; } = string.Empty;

		/// <summary>Id of the password record on the AuthAnvil password server.</summary>
		public string AuthAnvilPasswordServerPasswordGuid { get; set; } = string.Empty;

		/// <summary>The Password Manager Pro server (web URL and port), the auth token and the account the entry uses.</summary>
		public string PMProWebUrl { get; set; } = string.Empty;

		public int PMProPort { get; set; }

		public string PMProAuthToken { get; set; } = string.Empty;

		public string PMProResourceID { get; set; } = string.Empty;

		public string PMProAccountID { get; set; } = string.Empty;

		/// <summary>The PasswordBox account, its password, and the name of the vault item the entry uses.</summary>
		public string PasswordBoxAccountName { get; set; } = string.Empty;

		public string PasswordBoxPassword { get; set; } = string.Empty;

		public bool PasswordBoxAlwaysPromptForPassword { get; set; }

		public string PasswordBoxName { get; set; } = string.Empty;
	}
}

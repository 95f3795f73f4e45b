namespace App.Connections
{
	/// <summary>
	/// Values of the credential store API (same values as the Windows Credential Manager, CredWrite).
	/// </summary>
	public static class CredentialApi
	{
		/// <summary>
		/// How long a credential is kept.
		/// </summary>
		public enum CRED_PERSIST
		{
			SESSION = 1,
			LOCAL_MACHINE = 2,
			ENTERPRISE = 3
		}

		/// <summary>
		/// Kind of a credential.
		/// </summary>
		public enum CRED_TYPE
		{
			GENERIC = 1,
			DOMAIN_PASSWORD = 2,
			DOMAIN_CERTIFICATE = 3,
			DOMAIN_VISIBLE_PASSWORD = 4,
			GENERIC_CERTIFICATE = 5,
			DOMAIN_EXTENDED = 6,
			MAXIMUM = 7
		}
	}
}

// Stand-in for LastPassManagement.LastPassVault: the LastPass service is an outside service that can't be reached here.
// The vault is not available: it holds no account, finds none and keeps nothing that is saved to it.
using System.Collections.Generic;

namespace LastPassManagement
{
	public static class LastPassVault
	{
		public static bool IsAvailable
		{
			get { return false; }
		}

		public static IEnumerable<Account> GetAccounts()
		{
			return new Account[0];
		}

		/// <summary>Finds the account of a credential entry (the program's CredentialsConnection); there is none.</summary>
		public static Account FindAccount(object credentialsConnection)
		{
			return null;
		}

		public static bool TryGetAccount(string guid, out Account account)
		{
			account = null;
			return false;
		}

		/// <summary>Saves the credentials of a credential entry (the program's CredentialsConnection) to the vault; nothing is kept.</summary>
		public static void SaveCredentials(object credentialsConnection)
		{
		}
	}

	/// <summary>An account (site, user name and password) of the LastPass vault.</summary>
	public class Account
	{
	}
}

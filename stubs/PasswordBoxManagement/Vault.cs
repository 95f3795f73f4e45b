// Stand-in for Daldevel.PasswordBoxManagement: the PasswordBox service is an outside service that can't be reached here.
// Opening a vault is refused as the service gives no valid answer (LoginException, InvalidResponse); with no account
// name or password the credentials are refused (InvalidCredentials).
using System;
using System.Collections.Generic;

namespace Daldevel.PasswordBoxManagement
{
	public class Vault
	{
		private Vault()
		{
		}

		public IEnumerable<Account> Accounts
		{
			get { return new Account[0]; }
		}

		public static Vault Create(string accountName, string password)
		{
			if (string.IsNullOrEmpty(accountName) || string.IsNullOrEmpty(password))
			{
				throw new LoginException(LoginException.FailureReason.InvalidCredentials);
			}

			throw new LoginException(LoginException.FailureReason.InvalidResponse);
		}

		public Account GetAccount(string uuid)
		{
			return null;
		}
	}

	/// <summary>A signed-in session of the PasswordBox service.</summary>
	public class Session
	{
	}

	/// <summary>An account (site, user name and password) of a PasswordBox vault.</summary>
	public class Account
	{
	}

	public class LoginException : Exception
	{
		public enum FailureReason
		{
			InvalidCredentials,
			InvalidResponse,
			CustomError,
			UnknownError
		}

		public LoginException(FailureReason reason)
			: base("PasswordBox sign-in failed: " + reason)
		{
			Reason = reason;
		}

		public FailureReason Reason { get; private set; }
	}
}

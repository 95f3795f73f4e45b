using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The console form of the dialogs of the password managers and the web browser extension link.
	/// </summary>
	public partial class DialogService
	{
		/// <summary>
		/// Lets the user pick one of the entries; null when none is chosen (the end of the input).
		/// </summary>
		public Connection SelectConnection(Connection[] connections)
		{
			int? choice = ConsoleInteraction.Choose("Entry:", connections.Select(c => c.Name).ToArray());
			return choice.HasValue ? connections[choice.Value] : null;
		}

		/// <summary>
		/// Asks the PasswordBox passphrase of the account; canceled at the end of the input or on an empty answer.
		/// </summary>
		public PassphraseResult ShowLoginDialog(string accountName)
		{
			string passphrase = ConsoleInteraction.ReadValue("PasswordBox passphrase of " + accountName, null);
			return new PassphraseResult { Canceled = string.IsNullOrEmpty(passphrase), Passphrase = passphrase };
		}

		/// <summary>
		/// Asks the id of the PasswordBox item of the entry; canceled at the end of the input or on an empty answer.
		/// </summary>
		public AccountPromptResult GetVaultEntryFoundInPasswordBoxAccountsOrDeleted(CredentialsConnection connection)
		{
			string uuid = ConsoleInteraction.ReadValue("PasswordBox item of " + connection.PasswordBoxName, null);
			return new AccountPromptResult { Canceled = string.IsNullOrEmpty(uuid), UuId = uuid };
		}

		/// <summary>
		/// Asks the Password Manager Pro auth token of the user on this workstation; null at the end of the input or on an empty answer.
		/// </summary>
		public PMProToken ShowCreatePMProTokenDlg(Connection connection, PMProToken token, bool readOnly, bool isNew)
		{
			string value = ConsoleInteraction.ReadValue(string.Format("Password Manager Pro auth token of {0} on {1}", token.UserName, token.Workstation), token.Token);
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			token.Token = value;
			return token;
		}
	}
}

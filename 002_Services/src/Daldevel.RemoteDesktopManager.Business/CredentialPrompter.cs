using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Gets the credentials of a password server for a credential entry.
	/// </summary>
	public static class CredentialPrompter
	{
		/// <summary>
		/// The credentials saved in the entry; the user is asked for them (the organization id as the domain)
		/// when the entry says to prompt or when the user name or the password is missing. Null when the user cancels.
		/// </summary>
		public static AuthAnvilCredentials PromptCredentials(CredentialsConnection connection)
		{
			if (connection == null)
			{
				return null;
			}

			AuthAnvilCredentials credentials = new AuthAnvilCredentials();
			credentials.OrganizationID = connection.AuthAnvilPasswordServerOrganizationID;
			credentials.UserName = connection.AuthAnvilPasswordServerUsername;
			credentials.Password = connection.AuthAnvilPasswordServerPassword;
			credentials.ListMode = connection.AuthAnvilPasswordServerListMode;
			credentials.PrivateVaultKey = connection.AuthAnvilPasswordServerPrivateVaultKey;

			if (!connection.PromptForPassword && !string.IsNullOrEmpty(credentials.UserName) && !string.IsNullOrEmpty(credentials.Password))
			{
				return credentials;
			}

			string organization = credentials.OrganizationID == 0 ? string.Empty : credentials.OrganizationID.ToString();
			CredentialResult answer = AppServices.Dialogs.PromptCredentials(credentials.UserName, organization, string.Empty);
			if (answer == null || answer.Canceled)
			{
				return null;
			}

			credentials.UserName = answer.UserName;
			credentials.Password = answer.Password;
			int organizationId;
			if (int.TryParse(answer.Domain, out organizationId))
			{
				credentials.OrganizationID = organizationId;
			}

			return credentials;
		}
	}
}

using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A store of credentials (the keychain) entries can read their credentials from.
	/// </summary>
	public interface ICredentialProvider
	{
		IKeyChainItem[] GetItems();

		bool Exists(string name);

		bool TryGetCredential(string name, out string username, out string password);

		bool SaveCredential(string target, string username, string password, string comment, CredentialApi.CRED_PERSIST credPersist, CredentialApi.CRED_TYPE credType);

		void Delete(string entry);

		ICredentialResult GetConnectionCredential(CredentialsConnection connection);
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A store of credentials (the keychain) entries can read their credentials from.
	/// </summary>
	public interface ICredentialProvider
	{
	}
}

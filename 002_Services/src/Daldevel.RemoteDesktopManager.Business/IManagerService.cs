namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Encryption of entry data and the user's own stored data.
	/// </summary>
	public interface IManagerService
	{
		string EncryptString(string value, string key, string salt);

		string DecryptString(string value, string key, string salt);

		string EncryptWithKey(string value, string key);

		string DecryptWithKey(string value, string key);

		bool SaveUserData(string id, string category, object data, string ownerId);

		T LoadUserData<T>(string id, string category, string name) where T : class;
	}
}

using System.Security;

namespace App.Connections
{
	/// <summary>
	/// Credentials kept in memory for a data source during the session (key: the data source id).
	/// </summary>
	public class CredentialEntry
	{
		public CredentialEntry(string key, string userName, string domain, SecureString password)
		{
			Key = key;
			UserName = userName;
			Domain = domain;
			Password = password;
		}

		public string Key { get; private set; }

		public string UserName { get; private set; }

		public string Domain { get; private set; }

		public SecureString Password { get; private set; }
	}
}

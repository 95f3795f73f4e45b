namespace App.Connections
{
	/// <summary>
	/// A source of credentials for credential entries (user name, password, token).
	/// </summary>
	public interface ICredentialSource
	{
	}
}

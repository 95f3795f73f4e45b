namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the user name and the domain are joined (DOMAIN\user, user@domain or the user name alone).
	/// </summary>
	public enum ConnectionUserNameFormat
	{
		DomainBackSlashUsername,
		AtSignFormat,
		Username
	}
}

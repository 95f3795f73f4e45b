namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the user name and the domain are joined: the user name alone (the default, the domain kept apart), DOMAIN\user or user@domain.
	/// </summary>
	public enum ConnectionUserNameFormat
	{
		Username,
		DomainBackSlashUsername,
		AtSignFormat
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How an FTP or SFTP entry authenticates to its proxy.
	/// </summary>
	public enum ProxyAuthenticationType
	{
		Basic,
		Ntlm
	}
}

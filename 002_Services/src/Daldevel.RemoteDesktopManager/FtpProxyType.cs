namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Proxy through which an FTP or SFTP entry connects.
	/// </summary>
	public enum FtpProxyType
	{
		None,
		Socks4,
		Socks4a,
		Socks5,
		HttpConnect
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Proxy of a Daldevel Terminal entry.
	/// </summary>
	public enum TelnetTerminalProxyType
	{
		None,
		Http,
		Socks4,
		Socks5
	}
}

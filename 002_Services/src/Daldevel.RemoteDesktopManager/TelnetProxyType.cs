namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Proxy of a PuTTY entry.
	/// </summary>
	public enum TelnetProxyType
	{
		None,
		Http,
		Socks4,
		Socks5
	}
}

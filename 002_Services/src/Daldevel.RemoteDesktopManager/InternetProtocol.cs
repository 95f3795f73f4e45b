namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// IP version a terminal entry connects with.
	/// </summary>
	public enum InternetProtocol
	{
		Auto,
		IPv4,
		IPv6
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How an Intel AMT machine is reached: plain (port 16992) or over TLS (port 16993).
	/// </summary>
	public enum IntelAMTKVMRedirectionType
	{
		Tcp,
		Tls
	}
}

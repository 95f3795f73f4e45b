namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The engine that opens an RDP session on the Mac (Default: the built-in one).
	/// </summary>
	public enum RDPEngineMac
	{
		Default
	}
}

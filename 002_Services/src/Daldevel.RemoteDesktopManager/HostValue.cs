namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which value of an entry stands for its host (Default: the host field).
	/// </summary>
	public enum HostValue
	{
		Default
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the remote tools reach a host (Default: directly).
	/// </summary>
	public enum RemoteCommandMode
	{
		Default
	}
}

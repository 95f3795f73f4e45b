namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Program that opens a VNC entry (Default: the one the system chooses).
	/// </summary>
	public enum VNCType
	{
		Default
	}
}

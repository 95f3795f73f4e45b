namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a VNC session picks the display it shows (Default: the one the server gives).
	/// </summary>
	public enum VNCSelectDisplayMode
	{
		Default
	}
}

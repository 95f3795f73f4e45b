namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Remote Desktop video playback (the values of the "videoplaybackmode" setting).
	/// </summary>
	public enum RDPVideoPlaybackMode
	{
		Disabled = 0,
		Default = 1
	}
}

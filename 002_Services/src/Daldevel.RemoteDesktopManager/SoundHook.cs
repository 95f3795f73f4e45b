namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the sound of a remote desktop session plays; the values are those of the RDP "audiomode" setting.
	/// </summary>
	public enum SoundHook
	{
		LeaveHere = 0,
		LeaveHereIgnoreSound = 1,
		BringToRemote = 2
	}
}

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Kind of a message sent by Remote Desktop Manager Online with a login.
	/// </summary>
	public enum RDMOMessageCode
	{
		None = 0,
		PressReleaseErrorWarning = 1,
		PressReleaseVersionWarning = 2,
		InfoOtherBETA = 3
	}
}

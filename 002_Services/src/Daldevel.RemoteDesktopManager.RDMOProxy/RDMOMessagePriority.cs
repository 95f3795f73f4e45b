namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Priority of a message sent by Remote Desktop Manager Online.
	/// </summary>
	public enum RDMOMessagePriority
	{
		Low = 0,
		Normal = 1,
		High = 2
	}
}

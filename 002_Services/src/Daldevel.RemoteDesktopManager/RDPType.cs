namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a Remote Desktop entry.
	/// </summary>
	public enum RDPType
	{
		Normal,
		HYPER_V
	}
}

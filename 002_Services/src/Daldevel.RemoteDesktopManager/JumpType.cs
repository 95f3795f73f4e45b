namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How an entry is reached through a jump host.
	/// </summary>
	public enum JumpType
	{
		None,
		Chain,
		Mapping,
		SSHTunnel
	}
}

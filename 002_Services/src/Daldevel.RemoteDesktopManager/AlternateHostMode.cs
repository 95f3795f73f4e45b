namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// When the alternate hosts of an entry are tried.
	/// </summary>
	public enum AlternateHostMode
	{
		Default,
		Always
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// When the administrator overrides apply.
	/// </summary>
	public enum OverrideMode
	{
		Open
	}
}

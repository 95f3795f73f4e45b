namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Auto wrap of a PuTTY entry.
	/// </summary>
	public enum TelnetAutoWrapMode
	{
		Enabled,
		Disabled
	}
}

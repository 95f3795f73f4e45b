namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Home and End keys of a PuTTY entry.
	/// </summary>
	public enum TelnetHomeEndKeysMode
	{
		Standard,
		Rxvt
	}
}

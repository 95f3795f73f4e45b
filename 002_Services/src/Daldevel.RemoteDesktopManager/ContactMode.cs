namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the contact information of an entry comes from: its own fields (Custom) or a linked contact entry (Connection).
	/// </summary>
	public enum ContactMode
	{
		Custom,
		Connection
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a contact entry.
	/// </summary>
	public enum ContactConnectionType
	{
		Generic,
		Business,
		Customer,
		Employee,
		Family,
		Friend,
		Supplier
	}
}

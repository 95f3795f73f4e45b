namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Phone book of a VPN entry.
	/// </summary>
	public enum PhonebookTypeList
	{
		None,
		RASPhoneBook
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Kind of the items that a type list holds.
	/// </summary>
	public enum ItemTypeEnum
	{
		None,
		Connection = 1,
		Contact = 2,
		Credential = 3,
		Document = 4,
		Group = 5,
		DataEntry = 6,
		SessionTool = 8,
		Vpn = 11
	}
}

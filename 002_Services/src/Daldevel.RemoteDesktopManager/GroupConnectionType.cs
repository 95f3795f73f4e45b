namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a folder entry.
	/// </summary>
	public enum GroupConnectionType
	{
		Folder,
		Company = 1,
		Customer = 2,
		Database = 3,
		Device = 4,
		Domain = 5,
		Identity = 6,
		Network = 7,
		Server = 8,
		Site = 9,
		Software = 10,
		Workstation = 11
	}
}

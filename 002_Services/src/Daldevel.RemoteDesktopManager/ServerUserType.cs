namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a user account of a data source: how it logs in and what it is.
	/// The numeric value is stored in the user table (UserType column).
	/// </summary>
	public enum ServerUserType
	{
		None = 0,
		User = 1,
		UserRole = 2,
		Administrator = 3,
		Owner = 4,
		Contact = 5,
		DataSource = 6,
		Legacy = 7,
		Windows = 8,
		Standard = 9,
		Local = 10,
		ActiveDirectory = 11,
		NotSupported = 12
	}
}

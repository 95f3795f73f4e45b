namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The field of an entry a smart search criterion looks at.
	/// </summary>
	public enum SearchItemType
	{
		Name,
		Group,
		Host,
		Description,
		ConnectionType,
		UserName,
		Domain,
		Status,
		CreatedBy,
		UpdatedBy,
		MachineName,
		IP,
		MAC,
		SerialNumber,
		ServiceTag,
		Site,
		Department,
		Email
	}
}

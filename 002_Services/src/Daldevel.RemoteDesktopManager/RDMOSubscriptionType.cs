namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Subscription of a Remote Desktop Manager Online data source, as the client keeps it.
	/// </summary>
	public enum RDMOSubscriptionType
	{
		None = 0,
		Free = 1,
		Basic = 2,
		Full = 3,
		Platinum = 4,
		Enterprise = 5,
		Beta = 6,
		ProAttendee = 7,
		EnterpriseAttendee = 8
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Subscription product of a Remote Desktop Manager Online data source, as the server sends it.
	/// </summary>
	public enum SubscriptionProductType
	{
		Free = 0,
		Basic = 1,
		Full = 2,
		Professional = 3,
		Platinum = 4,
		Enterprise = 5
	}
}

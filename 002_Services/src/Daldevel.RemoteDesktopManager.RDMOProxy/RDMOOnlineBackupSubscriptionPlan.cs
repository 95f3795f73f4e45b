namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Online backup plan of a Remote Desktop Manager Online account.
	/// </summary>
	public enum RDMOOnlineBackupSubscriptionPlan
	{
		NoSubscription = 0,
		Standard = 1,
		Premium = 2
	}
}

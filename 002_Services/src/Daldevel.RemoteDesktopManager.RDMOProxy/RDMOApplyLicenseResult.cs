namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Result of applying a licence to a Remote Desktop Manager Online data source.
	/// </summary>
	public enum RDMOApplyLicenseResult
	{
		Failed = 0,
		Applied = 1,
		InvalidLicense = 2,
		AlreadyUsed = 3
	}
}

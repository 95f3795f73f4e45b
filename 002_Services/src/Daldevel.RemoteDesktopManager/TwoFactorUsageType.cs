namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Whether a server asks its users for a second factor.
	/// </summary>
	public enum TwoFactorUsageType
	{
		None,
		Optional,
		Required
	}
}

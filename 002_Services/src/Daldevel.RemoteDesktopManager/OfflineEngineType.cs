namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which offline cache is used (None: the standard one).
	/// </summary>
	public enum OfflineEngineType
	{
		None = 0,
		Standard,
		Legacy,
		EntitlementCheck
	}
}

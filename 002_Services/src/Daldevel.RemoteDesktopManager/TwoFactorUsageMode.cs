namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Why a second factor is asked for.
	/// </summary>
	public enum TwoFactorUsageMode
	{
		Login
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Information on the platform the program runs on (machine, user, data folder, system version).
	/// </summary>
	public interface IPlatformInfo
	{
	}
}

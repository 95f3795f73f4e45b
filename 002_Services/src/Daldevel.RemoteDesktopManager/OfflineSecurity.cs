namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the offline cache is protected.
	/// </summary>
	public enum OfflineSecurity
	{
		None,
		Password
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Whether entry activity is also written to the local connection log file.
	/// </summary>
	public enum LogConnectionType
	{
		Deactivated = 0,
		Activated = 1
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Category of activity-log rows (sent to the server as its number when reading the log).
	/// </summary>
	public enum LogMessageCategory
	{
		Connection = 0,
		Administration = 1
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Severity of activity-log rows (sent to the server as its number when reading the log).
	/// </summary>
	public enum LogMessageType
	{
		Information = 0,
		Warning = 1,
		Error = 2
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Where the local application log is recorded.
	/// </summary>
	public enum LocalLogRecordType
	{
		FileOnly,
		DatabaseOnly,
		Both
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of an entry of the local application log.
	/// </summary>
	public enum LocalLogType
	{
		Information = 0,
		Error = 1,
		Exception = 2
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How the program checks that the host of an entry answers (Default: a ping).
	/// </summary>
	public enum PingConnectionMethod
	{
		Default
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which tab takes the focus after a command line or protocol URL has been handled.
	/// </summary>
	public enum TabPageFocusType
	{
		Manager,
		RemoteConnection
	}
}

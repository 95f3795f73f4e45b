namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the services that move entries and text through the clipboard.
	/// </summary>
	public class ConnectionServiceBase
	{
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The offline settings of the application (App.Connections.OfflineSettings hands on to OfflineManager).
	/// </summary>
	public interface IOfflineSettings
	{
	}
}

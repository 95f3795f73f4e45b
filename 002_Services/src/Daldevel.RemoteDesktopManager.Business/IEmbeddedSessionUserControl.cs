namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The view of a session add-on shown inside the application window.
	/// </summary>
	public interface IEmbeddedSessionUserControl
	{
	}
}

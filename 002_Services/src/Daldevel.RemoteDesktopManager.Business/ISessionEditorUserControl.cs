namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The editor of the settings of a session add-on.
	/// </summary>
	public interface ISessionEditorUserControl
	{
	}
}

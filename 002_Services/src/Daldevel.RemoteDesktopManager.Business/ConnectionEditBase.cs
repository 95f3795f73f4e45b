namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the models of the entry editor.
	/// </summary>
	public abstract class ConnectionEditBase
	{
	}
}

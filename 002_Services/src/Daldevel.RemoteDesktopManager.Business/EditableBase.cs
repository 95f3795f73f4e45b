namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the objects an editor changes.
	/// </summary>
	public abstract class EditableBase
	{
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Manages the users, roles and audit log of a server instance.
	/// </summary>
	public interface ISecurityManager
	{
		ServerUserType[] GetServerUserTypes();
	}
}

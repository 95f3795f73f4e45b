namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Answers what the current user may do with an entry.
	/// </summary>
	public interface IConnectionRights
	{
	}
}

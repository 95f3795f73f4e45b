namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Marks the descriptions of an application.
	/// </summary>
	public interface IApplicationInfo
	{
	}
}

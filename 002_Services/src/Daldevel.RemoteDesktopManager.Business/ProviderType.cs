namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Marks the application descriptors that the remote application catalogue provides.
	/// </summary>
	public class ProviderType
	{
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Resolves host names to addresses.
	/// </summary>
	public interface IHostNameProvider
	{
	}
}

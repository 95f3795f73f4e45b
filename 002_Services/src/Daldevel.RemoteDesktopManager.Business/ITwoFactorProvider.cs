namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Checks second-factor codes and logs a user in with them.
	/// </summary>
	public interface ITwoFactorProvider
	{
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Gives the known kinds of second factor.
	/// </summary>
	public interface ITwoFactorAuthenticationProvider
	{
	}
}

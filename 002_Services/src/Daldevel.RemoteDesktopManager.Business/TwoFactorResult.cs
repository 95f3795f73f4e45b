namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Answer of a server asked to send a second-factor code.
	/// </summary>
	public class TwoFactorResult
	{
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Security data stored with a user record (XML), holding his second-factor settings.
	/// </summary>
	public class SecurityKeyInfo
	{
		public TwoFactorInfo TwoFactorInfo { get; set; }
	}
}

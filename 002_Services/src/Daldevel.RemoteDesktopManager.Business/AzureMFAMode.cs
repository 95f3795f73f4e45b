namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// How Azure Multi-Factor Authentication confirms a login.
	/// </summary>
	public enum AzureMFAMode
	{
		PhoneCall,
		Sms,
		MobileApp,
		OneTimePassword
	}
}

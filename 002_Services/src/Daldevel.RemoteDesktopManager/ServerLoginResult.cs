namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Result of a login on a Remote Desktop Manager Server (RDMS).
	/// </summary>
	public enum ServerLoginResult
	{
		Error = 0,
		Ok = 1,
		Success = Ok,
		Success_PreRelease = 2,
		Success_Internal = 3,
		NotAuthorized = 4,
		NotRepository = 5,
		Expired = 6,
		ExpiredInGracePeriod = 7,
		EmptyToken = 8,
		UserDisabled = 9,
		UserNotApproved = 10,
		UserLockedOut = 11,
		CouldNotContactService = 12,
		TwoFactorRequired = 13,
		TwoFactorRequiredByServer = 14,
		TwoFactorOptional = 15,
		OnlyTwilioCodeEnabled = 16,
		TwoFactorYouCantConfigureMail = 17,
		TwoFactorYouCantConfigureSms = 18,
		TwoFactorActivatedNotAllowedClientSide = 19
	}
}

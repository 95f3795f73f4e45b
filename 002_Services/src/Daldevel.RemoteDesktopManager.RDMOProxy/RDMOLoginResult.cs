namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Result of a login on Remote Desktop Manager Online. Some callers use the alias names.
	/// </summary>
	public enum RDMOLoginResult
	{
		Error = 0,
		Success = 1,
		Ok = Success,
		GracePeriod = 2,
		SuccessInGracePeriod = GracePeriod,
		LicenseWillExpired = 3,
		Disabled = 4,
		DataSourceDisabled = Disabled,
		ExpiredLicense = 5,
		DataSourceSubscriptionExpired = ExpiredLicense,
		InvalidLicense = 6,
		DataSourceSubscriptionInvalid = InvalidLicense,
		UserLimit = 7,
		DataSourceTooManyActiveUsers = UserLimit,
		UserDisabled = 8,
		UserLocked = 9,
		UserIsLocked = UserLocked,
		UserNotFound = 10,
		UserNotApproved = 11,
		InvalidDataSource = 12,
		DataSourceNoExist = InvalidDataSource
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOLoginResult
	{
		Disabled,
		Error,
		ExpiredLicense,
		GracePeriod,
		InvalidDataSource,
		InvalidLicense,
		LicenseWillExpired,
		Ok,
		Success,
		UserDisabled,
		UserLimit,
		UserLocked,
		UserNotApproved,
		UserNotFound
	}
}

using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RegistrationError
	{
		LicenseCountExceeded,
		RegistrationApiLicenseCountExceeded
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Outcome of a registration (serial) check.
	/// </summary>
	public enum RegistrationError
	{
		None,
		InvalidSerial,
		MissingName,
		Expired,
		LicenseCountExceeded,
		RegistrationApiLicenseCountExceeded
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a data entry.
	/// </summary>
	public enum DataEntryConnectionType
	{
		None,
		Web = 1,
		Credential = 2,
		SecureNote = 3,
		CreditCard = 4,
		MicrosoftDotNetFrameworkAssemblyExe = 5,
		MicrosoftDotNetSoftwareSerial = 6,
		AlarmCodes = 7,
		BankInformation = 8,
		Email = 9,
		Wifi = 10,
		Passport = 11,
		DriverLicense = 12,
		Membership = 13,
		Identity = 14,
		Direct = 15
	}
}

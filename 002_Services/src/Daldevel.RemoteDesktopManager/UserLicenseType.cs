namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of licence held by an online account.
	/// </summary>
	public enum UserLicenseType
	{
		ApplicationSerial
	}
}

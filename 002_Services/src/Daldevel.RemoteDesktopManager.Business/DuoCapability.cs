namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Ways a Duo device can confirm a login (the factors of the Duo Auth API).
	/// </summary>
	public enum DuoCapability
	{
		Auto,
		Push,
		Phone,
		Sms,
		Passcode
	}
}

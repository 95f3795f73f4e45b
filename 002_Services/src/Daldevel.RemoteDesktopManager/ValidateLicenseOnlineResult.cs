namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Answer of the online licence validation.
	/// </summary>
	public enum ValidateLicenseOnlineResult
	{
		NoResult = 0,
		True = 1,
		True_UnsupportedEdition = 2,
		False = 3
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The state of the program's licence.
	/// </summary>
	public interface ILicenseInfo
	{
	}
}

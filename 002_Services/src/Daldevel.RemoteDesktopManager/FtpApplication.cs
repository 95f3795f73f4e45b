namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Program that opens an FTP entry (Default: the one the system chooses).
	/// </summary>
	public enum FtpApplication
	{
		Default
	}
}

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Transfer mode of an FTP or SFTP entry.
	/// </summary>
	public enum FtpTransferType
	{
		Binary,
		Ascii
	}
}

using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// FTP settings of an entry.
	/// </summary>
	[Serializable]
	public class FtpConnection
	{
		public FtpApplication Application { get; set; }
	}
}

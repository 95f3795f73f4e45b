// Replacement for Rebex.Net.FtpException (Rebex is a paid library that can't be had): the error an FTP operation raises.
using System;

namespace Rebex.Net
{
	[Serializable]
	public class FtpException : Exception
	{
		public FtpException()
		{
		}

		public FtpException(string message)
			: base(message)
		{
		}

		public FtpException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Rebex.Net;

namespace App.Connections
{
	/// <summary>
	/// Opens the FTP session of an FTP setting (explicit TLS when asked, the server certificate checked by
	/// CertificateVerifier, a client certificate supplied by CertificateRequestHandler), uploads to it, and answers
	/// an SSH server's keyboard-interactive prompts.
	/// </summary>
	public static class FtpClientHelper
	{
		/// <summary>
		/// The given session when it is still logged in, else a new one logged in with the setting's account.
		/// A connection or login error is thrown as an FtpException.
		/// </summary>
		public static Ftp GetFtpConnectionFormUacIfNecessary(FtpConnection connection, Ftp ftp)
		{
			if (ftp != null && ftp.IsAuthenticated)
			{
				return ftp;
			}

			TlsParameters parameters = new TlsParameters
			{
				CertificateVerifier = new CertificateVerifier(),
				CertificateRequestHandler = new CertificateRequestHandler()
			};
			ftp = new Ftp();
			ftp.Connect(connection.Host, connection.Port, parameters, connection.UseTls ? FtpSecurity.Explicit : FtpSecurity.Unsecure);
			if (connection.Anonymous)
			{
				ftp.Login("anonymous", string.Empty);
			}
			else
			{
				ftp.Login(connection.UserName, connection.Password);
			}
			return ftp;
		}

		public static bool UploadFTPfileWithFTPhelper(Stream stream, string remotePath, Ftp ftp)
		{
			ftp.PutFile(stream, remotePath);
			return true;
		}

		/// <summary>
		/// Asks the user each prompt of the server that is not answered yet.
		/// </summary>
		public static void OnAuthenticationRequest(object sender, SshAuthenticationRequestEventArgs e)
		{
			foreach (SshAuthenticationRequestItem item in e.Prompts)
			{
				if (item.Response == null)
				{
					item.Response = ConsoleInteraction.ReadValue(item.Prompt.TrimEnd(':', ' '), string.Empty) ?? string.Empty;
				}
			}
		}
	}
}

// Replacement for Rebex.Net.Ftp (Rebex is a paid library that can't be had): an FTP client handing on to FluentFTP,
// in passive mode. With FtpSecurity.Explicit the session is secured by AUTH TLS; the server's certificate goes to
// the TlsParameters' verifier (or must be valid when none is set), and its request handler supplies the client
// certificate: a connection refused for want of one is tried once more with it.
using System;
using System.IO;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using FluentFTP;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	public enum FtpSecurity
	{
		Unsecure,
		Explicit
	}

	public class Ftp
	{
		private FtpClient client;

		public Ftp()
		{
			Timeout = 60000;
		}

		public int Timeout { get; set; }

		public bool IsAuthenticated
		{
			get { return client != null && client.IsConnected && client.IsAuthenticated; }
		}

		public void Connect(string serverName, int serverPort, TlsParameters parameters, FtpSecurity security)
		{
			client = new FtpClient(serverName) { Port = serverPort };
			client.Config.ConnectTimeout = Timeout;
			client.Config.ReadTimeout = Timeout;
			client.Config.DataConnectionConnectTimeout = Timeout;
			client.Config.DataConnectionReadTimeout = Timeout;
			if (security == FtpSecurity.Explicit)
			{
				client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
				client.Config.SslProtocols = SslProtocols.Tls12;
				client.ValidateCertificate += (control, e) => e.Accept = Verify(serverName, parameters, e.Certificate, e.Chain, e.PolicyErrors);
			}
		}

		public void Login(string userName, string password)
		{
			if (client == null)
			{
				throw new FtpException("Not connected.");
			}

			client.Credentials = new System.Net.NetworkCredential(userName, password);
			int clientCertificates = client.Config.ClientCertificates.Count;
			try
			{
				Run(() => client.Connect());
			}
			catch (FtpException)
			{
				if (client.Config.ClientCertificates.Count == clientCertificates)
				{
					throw;
				}
				Run(() => client.Connect());
			}
		}

		public bool FileExists(string remotePath)
		{
			bool exists = false;
			Run(() => exists = client.FileExists(remotePath));
			return exists;
		}

		public Stream GetDownloadStream(string remotePath)
		{
			byte[] data = null;
			Run(() =>
			{
				if (!client.DownloadBytes(out data, remotePath))
				{
					throw new FtpException(string.Format("Cannot download {0}.", remotePath));
				}
			});
			return new MemoryStream(data);
		}

		/// <summary>
		/// Uploads the rest of the stream to the remote file, replacing it; returns the number of bytes sent.
		/// </summary>
		public long PutFile(Stream sourceStream, string remotePath)
		{
			long start = sourceStream.Position;
			Run(() =>
			{
				if (client.UploadStream(sourceStream, remotePath, FtpRemoteExists.Overwrite, true) == FtpStatus.Failed)
				{
					throw new FtpException(string.Format("Cannot upload {0}.", remotePath));
				}
			});
			return sourceStream.Position - start;
		}

		private bool Verify(string serverName, TlsParameters parameters, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
		{
			X509Certificate2Collection others = new X509Certificate2Collection();
			foreach (X509ChainElement element in chain.ChainElements)
			{
				others.Add(element.Certificate);
			}
			CertificateChain serverChain = new CertificateChain(new X509Certificate2(certificate), others);
			TlsSocket socket = new TlsSocket(serverChain);

			if (parameters != null && parameters.CertificateRequestHandler != null)
			{
				CertificateChain clientChain = parameters.CertificateRequestHandler.Request(socket, new DistinguishedName[0]);
				if (clientChain != null && !client.Config.ClientCertificates.Contains(clientChain.LeafCertificate.X509))
				{
					client.Config.ClientCertificates.Add(clientChain.LeafCertificate.X509);
				}
			}

			if (parameters == null || parameters.CertificateVerifier == null)
			{
				return errors == System.Net.Security.SslPolicyErrors.None;
			}
			return parameters.CertificateVerifier.Verify(socket, serverName, serverChain) == TlsCertificateAcceptance.Accept;
		}

		private static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (FtpException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Exception inner = ex is AggregateException ? ex.InnerException : ex;
				throw new FtpException(inner.Message, inner);
			}
		}
	}
}
